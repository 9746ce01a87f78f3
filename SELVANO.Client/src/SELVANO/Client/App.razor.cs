/*
 * Builds the application's root component by hand on a RenderTreeBuilder and loads per-user
 * startup data into the shared AppData service. The render tree places a router, with its
 * authorization and not-found views, inside a cascading authentication state. Beside the router it
 * adds four page-independent dialogs (confirm, message, yes/no and alert). Each dialog receives a
 * "text;title" string, which GetTitle, GetText and GetTextSegment split apart, and each button
 * closes the dialog with a fixed result string. OnInitializedAsync first polls until the user is
 * authenticated. It then fills AppData from a series of HTTP calls and sets Startup to false as
 * its last step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using BlazorDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using SELVANO.Client.Services;
using static SELVANO.Client.Helpers.Utils;
using SELVANO.Client.Resources;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;

namespace SELVANO.Client
{
    /// <summary>
    /// Root component written directly in C#. Its injected services are used only in
    /// OnInitializedAsync, except Loc, which also localizes the spinner label and most dialog
    /// buttons.
    /// </summary>
    public class App : ComponentBase
    {
        /// <summary>
        /// Set only by the polling loop in OnInitializedAsync; once it becomes true, that loop
        /// exits and the rest of initialization runs.
        /// </summary>
        private bool isUserAuthenticated;

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Inject]
        private HttpClient http { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        /// <summary>
        /// Placeholder until OnInitializedAsync replaces it with the "configuration" response,
        /// whose tenant id, authority and client id are copied into appData.
        /// </summary>
        private Tenant tenant = new Tenant();

        /// <summary>
        /// Replaced in OnInitializedAsync by the fetched lists plus the employee list appended at
        /// the end; the same list instance is then handed to appData.CustomLists.
        /// </summary>
        private List<CustomLists> customlists { get; set; } = new List<CustomLists>();

        private CustomLists empcustomlists { get; set; } = new CustomLists();

        /// <summary>
        /// The integer passed to each Open/Add call is a Blazor sequence number used for
        /// render-tree diffing. They must be constants unique within their builder, so new elements
        /// need fresh numbers; gaps such as 20 or 25 are harmless.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades AuthenticationState so that AuthorizeRouteView and any nested AuthorizeView
            // can read the current user without injecting the provider.
            builder.OpenComponent<CascadingAuthenticationState>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(routerBuilder =>
            {
                routerBuilder.OpenComponent<Router>(2);
                // The router discovers routable components by scanning the assembly that contains
                // Program.
                routerBuilder.AddAttribute(3, "AppAssembly", typeof(Program).Assembly);
                routerBuilder.AddAttribute(4, "Found", new RenderFragment<RouteData>(routeData => viewBuilder =>
                {
                    viewBuilder.OpenComponent<AuthorizeRouteView>(5);
                    viewBuilder.AddAttribute(6, "RouteData", routeData);
                    viewBuilder.AddAttribute(7, "DefaultLayout", typeof(MainLayout));
                    // Shown only while the authentication state is still being resolved; the label
                    // comes from the localized resources.
                    viewBuilder.AddAttribute(8, "Authorizing", new RenderFragment(spinnerBuilder =>
                    {
                        spinnerBuilder.OpenComponent<SfSpinner>(9);
                        spinnerBuilder.AddAttribute(10, "Visible", true);
                        spinnerBuilder.AddAttribute(11, "Label", Loc["Authorizing..."].Value);
                        spinnerBuilder.AddAttribute(12, "Size", "55");
                        spinnerBuilder.CloseComponent();
                    }));
                    // A route whose authorization fails lands here. An unauthenticated user is
                    // sent to the login redirect. A signed-in user who lacks the required roles or
                    // policy sees InvalidRolesView instead.
                    viewBuilder.AddAttribute(13, "NotAuthorized", new RenderFragment<AuthenticationState>(context => deniedBuilder =>
                    {
                        if (!context.User.Identity.IsAuthenticated)
                        {
                            deniedBuilder.OpenComponent<RedirectToLogin>(14);
                            deniedBuilder.CloseComponent();
                        }
                        else
                        {
                            deniedBuilder.OpenComponent<InvalidRolesView>(15);
                            deniedBuilder.CloseComponent();
                        }
                    }));
                    viewBuilder.CloseComponent();
                }));
                // Rendered inside MainLayout for URLs with no matching route, with a fixed,
                // non-localized page title and message.
                routerBuilder.AddAttribute(16, "NotFound", new RenderFragment(notFoundBuilder =>
                {
                    notFoundBuilder.OpenComponent<PageTitle>(17);
                    notFoundBuilder.AddAttribute(18, "ChildContent", new RenderFragment(titleBuilder =>
                    {
                        titleBuilder.AddContent(19, "Not found");
                    }));
                    notFoundBuilder.CloseComponent();
                    notFoundBuilder.OpenComponent<LayoutView>(21);
                    notFoundBuilder.AddAttribute(22, "Layout", typeof(MainLayout));
                    notFoundBuilder.AddAttribute(23, "ChildContent", new RenderFragment(layoutBuilder =>
                    {
                        layoutBuilder.AddMarkupContent(24, "<p>Sorry, there's nothing at this address.</p>");
                    }));
                    notFoundBuilder.CloseComponent();
                }));
                routerBuilder.CloseComponent();

                // The dialogs are siblings of the Router inside the cascading state, so they are
                // rendered once and stay available on every page; each is told apart by its Id.
                // This one returns "ok" or "cancel".
                routerBuilder.OpenComponent<Dialog>(26);
                routerBuilder.AddAttribute(27, "Id", "confirm-dialog");
                routerBuilder.AddAttribute(28, "Size", DialogSize.Normal);
                routerBuilder.AddAttribute(29, "Centered", true);
                routerBuilder.AddAttribute(30, "Animation", DialogAnimation.Zoom);
                routerBuilder.AddAttribute(31, "ChildContent", new RenderFragment(providerBuilder =>
                {
                    // DialogInputProvider<string> supplies a DialogContext whose Input is the
                    // string passed when the dialog is shown. For example, "Delete this
                    // row?;Warning" gives the header "Warning" and the body "Delete this row?".
                    providerBuilder.OpenComponent<DialogInputProvider<string>>(32);
                    providerBuilder.AddAttribute(33, "ChildContent", new RenderFragment<DialogContext<string>>(context => dialogBuilder =>
                    {
                        dialogBuilder.OpenComponent<DialogHeader>(34);
                        dialogBuilder.AddAttribute(35, "ShowClose", true);
                        dialogBuilder.AddAttribute(36, "ChildContent", new RenderFragment(headerBuilder =>
                        {
                            headerBuilder.OpenElement(37, "h4");
                            headerBuilder.AddContent(38, GetTitle(context.Input));
                            headerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogBody>(40);
                        dialogBuilder.AddAttribute(41, "ChildContent", new RenderFragment(bodyBuilder =>
                        {
                            bodyBuilder.OpenElement(42, "p");
                            bodyBuilder.AddContent(43, GetText(context.Input));
                            bodyBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogFooter>(45);
                        dialogBuilder.AddAttribute(46, "ChildContent", new RenderFragment(footerBuilder =>
                        {
                            footerBuilder.OpenElement(47, "button");
                            footerBuilder.AddAttribute(48, "type", "button");
                            footerBuilder.AddAttribute(49, "class", "btn btn-primary");
                            // Hide<string>("ok") closes the dialog and makes "ok" its result; the
                            // secondary button below yields "cancel". Callers compare against
                            // these exact strings.
                            footerBuilder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("ok")));
                            footerBuilder.AddContent(51, Loc["OK"].Value);
                            footerBuilder.CloseElement();
                            footerBuilder.OpenElement(53, "button");
                            footerBuilder.AddAttribute(54, "type", "button");
                            footerBuilder.AddAttribute(55, "class", "btn btn-secondary");
                            footerBuilder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("cancel")));
                            footerBuilder.AddContent(57, Loc["Cancel"].Value);
                            footerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                    }));
                    providerBuilder.CloseComponent();
                }));
                routerBuilder.CloseComponent();

                // Same header and body handling as the confirm dialog, but with a single OK
                // button, so the only button result is "ok".
                routerBuilder.OpenComponent<Dialog>(59);
                routerBuilder.AddAttribute(60, "Id", "message-dialog");
                routerBuilder.AddAttribute(61, "Size", DialogSize.Normal);
                routerBuilder.AddAttribute(62, "Centered", true);
                routerBuilder.AddAttribute(63, "Animation", DialogAnimation.Zoom);
                routerBuilder.AddAttribute(64, "ChildContent", new RenderFragment(providerBuilder =>
                {
                    providerBuilder.OpenComponent<DialogInputProvider<string>>(65);
                    providerBuilder.AddAttribute(66, "ChildContent", new RenderFragment<DialogContext<string>>(context => dialogBuilder =>
                    {
                        dialogBuilder.OpenComponent<DialogHeader>(67);
                        dialogBuilder.AddAttribute(68, "ShowClose", true);
                        dialogBuilder.AddAttribute(69, "ChildContent", new RenderFragment(headerBuilder =>
                        {
                            headerBuilder.OpenElement(70, "h4");
                            headerBuilder.AddContent(71, GetTitle(context.Input));
                            headerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogBody>(73);
                        dialogBuilder.AddAttribute(74, "ChildContent", new RenderFragment(bodyBuilder =>
                        {
                            bodyBuilder.OpenElement(75, "p");
                            bodyBuilder.AddContent(76, GetText(context.Input));
                            bodyBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogFooter>(78);
                        dialogBuilder.AddAttribute(79, "ChildContent", new RenderFragment(footerBuilder =>
                        {
                            footerBuilder.OpenElement(80, "button");
                            footerBuilder.AddAttribute(81, "type", "button");
                            footerBuilder.AddAttribute(82, "class", "btn btn-primary");
                            footerBuilder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("ok")));
                            footerBuilder.AddContent(84, Loc["OK"].Value);
                            footerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                    }));
                    providerBuilder.CloseComponent();
                }));
                routerBuilder.CloseComponent();

                // Yes/no variant: the buttons close the dialog with "yes" or "no" instead of "ok"
                // or "cancel".
                routerBuilder.OpenComponent<Dialog>(86);
                routerBuilder.AddAttribute(87, "Id", "yesno-dialog");
                routerBuilder.AddAttribute(88, "Size", DialogSize.Normal);
                routerBuilder.AddAttribute(89, "Centered", true);
                routerBuilder.AddAttribute(90, "Animation", DialogAnimation.Zoom);
                routerBuilder.AddAttribute(91, "ChildContent", new RenderFragment(providerBuilder =>
                {
                    providerBuilder.OpenComponent<DialogInputProvider<string>>(92);
                    providerBuilder.AddAttribute(93, "ChildContent", new RenderFragment<DialogContext<string>>(context => dialogBuilder =>
                    {
                        dialogBuilder.OpenComponent<DialogHeader>(94);
                        dialogBuilder.AddAttribute(95, "ShowClose", true);
                        dialogBuilder.AddAttribute(96, "ChildContent", new RenderFragment(headerBuilder =>
                        {
                            headerBuilder.OpenElement(97, "h4");
                            headerBuilder.AddContent(98, GetTitle(context.Input));
                            headerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogBody>(100);
                        dialogBuilder.AddAttribute(101, "ChildContent", new RenderFragment(bodyBuilder =>
                        {
                            bodyBuilder.OpenElement(102, "p");
                            bodyBuilder.AddContent(103, GetText(context.Input));
                            bodyBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogFooter>(105);
                        dialogBuilder.AddAttribute(106, "ChildContent", new RenderFragment(footerBuilder =>
                        {
                            footerBuilder.OpenElement(107, "button");
                            footerBuilder.AddAttribute(108, "type", "button");
                            footerBuilder.AddAttribute(109, "class", "btn btn-primary");
                            footerBuilder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("yes")));
                            footerBuilder.AddContent(111, Loc["Yes"].Value);
                            footerBuilder.CloseElement();
                            footerBuilder.OpenElement(113, "button");
                            footerBuilder.AddAttribute(114, "type", "button");
                            footerBuilder.AddAttribute(115, "class", "btn btn-secondary");
                            footerBuilder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("no")));
                            footerBuilder.AddContent(117, Loc["No"].Value);
                            footerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                    }));
                    providerBuilder.CloseComponent();
                }));
                routerBuilder.CloseComponent();

                // Alert variant. Its body shows the first four sentences of the text part on
                // separate lines, and its single button returns "close".
                routerBuilder.OpenComponent<Dialog>(120);
                routerBuilder.AddAttribute(121, "Id", "alert-dialog");
                routerBuilder.AddAttribute(122, "Size", DialogSize.Normal);
                routerBuilder.AddAttribute(123, "Centered", true);
                routerBuilder.AddAttribute(124, "Animation", DialogAnimation.Zoom);
                routerBuilder.AddAttribute(125, "ChildContent", new RenderFragment(providerBuilder =>
                {
                    providerBuilder.OpenComponent<DialogInputProvider<string>>(126);
                    providerBuilder.AddAttribute(127, "ChildContent", new RenderFragment<DialogContext<string>>(context => dialogBuilder =>
                    {
                        dialogBuilder.OpenComponent<DialogHeader>(128);
                        dialogBuilder.AddAttribute(129, "ShowClose", true);
                        dialogBuilder.AddAttribute(130, "ChildContent", new RenderFragment(headerBuilder =>
                        {
                            headerBuilder.OpenElement(131, "h4");
                            headerBuilder.AddContent(132, GetTitle(context.Input));
                            headerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogBody>(134);
                        dialogBuilder.AddAttribute(135, "ChildContent", new RenderFragment(bodyBuilder =>
                        {
                            bodyBuilder.OpenElement(136, "p");
                            // The text part is cut at each '.'. For "Saved. Sync pending. Retry
                            // later;Notice", segment 0 is "Saved.", segment 1 " Sync pending." and
                            // segment 2 " Retry later.", while segment 3 is empty. Any fifth or
                            // later sentence is not displayed, and leading spaces are kept.
                            bodyBuilder.AddContent(137, GetTextSegment(context.Input, 0));
                            bodyBuilder.AddMarkupContent(138, "<br>");
                            bodyBuilder.AddContent(139, GetTextSegment(context.Input, 1));
                            bodyBuilder.AddMarkupContent(140, "<br>");
                            bodyBuilder.AddContent(141, GetTextSegment(context.Input, 2));
                            bodyBuilder.AddMarkupContent(142, "<br>");
                            bodyBuilder.AddContent(143, GetTextSegment(context.Input, 3));
                            bodyBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                        dialogBuilder.OpenComponent<DialogFooter>(145);
                        dialogBuilder.AddAttribute(146, "ChildContent", new RenderFragment(footerBuilder =>
                        {
                            footerBuilder.OpenElement(147, "button");
                            footerBuilder.AddAttribute(148, "type", "button");
                            footerBuilder.AddAttribute(149, "class", "btn btn-primary");
                            footerBuilder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => context.Dialog.Hide<string>("close")));
                            // Unlike the other dialog buttons, this label is a fixed literal
                            // rather than a Loc lookup.
                            footerBuilder.AddContent(151, "Close");
                            footerBuilder.CloseElement();
                        }));
                        dialogBuilder.CloseComponent();
                    }));
                    providerBuilder.CloseComponent();
                }));
                routerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once when the root component is created. Each step depends on the one before:
        /// authentication, then tenant configuration, then the user-specific data that needs the
        /// role claims read here.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Console.WriteLine("We start the initialization of the application...");
            // Re-queries the provider once per second with no timeout. Until the user signs in,
            // nothing below runs and appData.Startup keeps its earlier value.
            while (!isUserAuthenticated)
            {
                isUserAuthenticated = (await AuthenticationStateProvider.GetAuthenticationStateAsync()).User.Identity.IsAuthenticated;
                if (!isUserAuthenticated)
                {
                    Console.WriteLine("Waiting for the user to be authenticated");
                    await Task.Delay(1000);
                }
            }
            Console.WriteLine("Authentication ok");

            // The state is fetched again after the loop, because the loop keeps only the boolean
            // and the claims are needed below.
            AuthenticationState authstate = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            ClaimsPrincipal user = authstate.User;
            IEnumerable<Claim> claims = user.Claims;
            // This URI is the standard role claim type used by ClaimTypes.Role; the match is an
            // exact, case-sensitive string comparison.
            IEnumerable<Claim> roleClaims = claims.Where(c => c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role");

            // The relative path resolves against the HttpClient base address. Tenant values are
            // stored before any other API call in this method.
            tenant = await http.GetFromJsonAsync<Tenant>("configuration");
            appData.CurrentTenantId = tenant.tenant_id;
            appData.authority = tenant.authority;
            appData.clientid = tenant.clientid;

            // A match against this fixed value takes a separate branch. That branch loads the
            // owner account and its employee record by email, then skips the role check and all
            // the cache loading below.
            if (appData.SupportSessionID == "thisisthevalue")
            {
                AspNetUser owner = await http.GetFromJsonAsync<AspNetUser>("api/aspnetusers/getowner");
                Employee ownerEmployee = await http.GetFromJsonAsync<Employee>("api/employees/byemail/" + owner.Email);
                appData.CurrentEmployee = ownerEmployee;
            }
            else
            {
                // A null response leaves whatever employee appData already held.
                Employee currentEmployee = await http.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
                if (currentEmployee != null)
                {
                    appData.CurrentEmployee = currentEmployee;
                }

                Console.WriteLine("Checking for roles");
                // Only a role claim whose value is exactly "User" loads the rest of the data. Any
                // other authenticated user gets only the tenant and employee settings before
                // Startup is cleared.
                if (roleClaims.Any(r => r.Value == "User"))
                {
                    Console.WriteLine("Valid roles");
                    // Both the id and the display name take Identity.Name, which is also the key
                    // for the AspNetUsers lookup below.
                    appData.CurrentUserId = user.Identity.Name;
                    appData.CurrentUserName = user.Identity.Name;
                    // These three values come straight from the "sub", "org_name" and "org_id"
                    // claims in the token, not from an API call.
                    appData.CurrentAuthZeroUserId = authstate.User.Claims.FirstOrDefault(c => c.Type == "sub").Value.ToString();
                    appData.CurrentOrganisation = authstate.User.Claims.FirstOrDefault(c => c.Type == "org_name").Value.ToString();
                    appData.CurrentOrganisation_id = authstate.User.Claims.FirstOrDefault(c => c.Type == "org_id").Value.ToString();

                    AspNetUser currentAspNetUser = null;
                    // GetAsync is used instead of GetFromJsonAsync so that a non-success status
                    // leaves currentAspNetUser null rather than throwing.
                    HttpResponseMessage response = await http.GetAsync("api/AspNetUsers/byusername/" + user.Identity.Name);
                    if (response.IsSuccessStatusCode)
                    {
                        currentAspNetUser = await response.Content.ReadFromJsonAsync<AspNetUser>();
                    }
                    while (currentAspNetUser == null)
                    {
                        Console.WriteLine("Problems connecting to database. Contact Support. Close browser.");
                        await Task.Delay(10000);
                    }
                    appData.CurrentAspNetUserId = currentAspNetUser.Id;

                    // Copies the server's per-entity numbering flags (quote, project, opportunity)
                    // into appData; each flag is copied one-to-one.
                    SequenceFormat sequenceFormat = await http.GetFromJsonAsync<SequenceFormat>("api/SequenceFormatting/GetSequenceFormat");
                    appData.UseSequence.UseInQuote = sequenceFormat.UseQuoteNumber;
                    appData.UseSequence.UseInProject = sequenceFormat.UseProjectNumber;
                    appData.UseSequence.UseInOpportunity = sequenceFormat.UseOpportunityNumber;
                    appData.UseSequence.AllowEditProjectSeq = sequenceFormat.ProjectAllowEdit;
                    appData.UseSequence.AllowEditQuoteSeq = sequenceFormat.QuoteAllowEdit;
                    appData.UseSequence.AllowEditOpportunitySeq = sequenceFormat.OpportunityAllowEdit;

                    // Currencies are fetched only while the cache is empty. The global settings,
                    // modules and license info below are fetched again every time this runs.
                    if (appData.CurrencyCache == null)
                    {
                        appData.CurrencyCache = await http.GetFromJsonAsync<Currency[]>("api/currencies");
                    }
                    appData.SettingsGlobalCache = await http.GetFromJsonAsync<SettingsGlobal>("api/SettingsGlobal");
                    appData.crmmodules = await http.GetFromJsonAsync<CrmModule[]>("api/modules");
                    appData.Licenseinfo = await http.GetFromJsonAsync<Licenseinfo>("api/licenseinfo");

                    // The employee list is appended after the general lists, so it is always the
                    // last entry of appData.CustomLists.
                    customlists = await http.GetFromJsonAsync<List<CustomLists>>("/api/CustomLists");
                    empcustomlists = await http.GetFromJsonAsync<CustomLists>("/api/CustomLists/emplist");
                    customlists.Add(empcustomlists);
                    appData.CustomLists = customlists;
                    Console.WriteLine("Initialize appdata ok");
                }
                else
                {
                    Console.WriteLine("No valid roles");
                }
            }
            // Reached at the end of every branch, including the one with no valid roles. An
            // exception from any earlier awaited HTTP call skips this assignment.
            appData.Startup = false;
        }

        /// <summary>
        /// Returns the second ';'-separated part, or "Confirm" when there is none. "A;B;C" gives
        /// "B". Because empty entries are removed, ";Title" splits into just ["Title"], so the
        /// title falls back to "Confirm" and GetText returns "Title".
        /// </summary>
        private string GetTitle(string input)
        {
            string[] parts = input.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 1)
            {
                return parts[1];
            }
            return "Confirm";
        }

        /// <summary>
        /// Returns the first non-empty ';'-separated part, which the dialogs show as the body; an
        /// input of "" or ";;" yields "".
        /// </summary>
        private string GetText(string input)
        {
            string[] parts = input.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 0)
            {
                return parts[0];
            }
            return "";
        }

        /// <summary>
        /// Splits the first ';' part on '.' with empty entries removed and returns sentence n with
        /// a period appended. It returns "" when n is past the last sentence or when the input has
        /// no text part.
        /// </summary>
        private string GetTextSegment(string input, int n)
        {
            string[] parts = input.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 0)
            {
                string[] sentences = parts[0].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                if (sentences.Length > n)
                {
                    // The split removed the periods, so one is added back. A final sentence that
                    // had no period in the input, such as "Retry later", therefore comes out as
                    // "Retry later.".
                    return sentences[n] + ".";
                }
                return "";
            }
            return "";
        }
    }
}
