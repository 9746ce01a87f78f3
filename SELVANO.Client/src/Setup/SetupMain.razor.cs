/*
 * Renders the setup page as a code-built Blazor component: a Syncfusion accordion whose items hold
 * role-gated link lists, connector links, subscription details and build information.
 * OnInitializedAsync waits until the shared app data holds license info, fetches version data from
 * the server, then copies the license and works out the time left until its end date.
 * BuildRenderTree lays out the page shell and hands the accordion's items to AccordionContent,
 * which composes the small fragment helpers. The fragments read linfo, daysleft and vupdate only
 * when they render, so they show default values until initialization finishes and the component
 * renders again.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup {
    /// <summary>
    /// Only users in the "User" role can open the page at /setup; finer checks for each item are
    /// made inside the page through ForRoles.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/setup")]

    public class SetupMain : ComponentBase {
        /// <summary>
        /// Starts as an empty instance so VersionContent has something to read during the render
        /// that happens before the server reply arrives.
        /// </summary>
        private VersionUpdate vupdate = new VersionUpdate();

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;

        [Inject] private AppData appData { get; set; } = default!;
        [Inject] private HttpClient Http { get; set; } = default!;

        [Inject] private NavigationManager NavigationManager { get; set; } = default!;

        /// <summary>
        /// Default instances keep SubscriptionContent renderable before OnInitializedAsync copies
        /// the real license; until then daysleft is a zero TimeSpan.
        /// </summary>
        private Licenseinfo linfo = new Licenseinfo();
        private TimeSpan daysleft;

        /// <summary>
        /// CSS written after the accordion markup; it sets the accordion section's side margins to
        /// 20%, or 10% on screens up to 768px wide.
        /// </summary>
        private const string Styles = "<style>\n\n    .e-accordion ul {\n        padding: 0;\n        margin-bottom: 0;\n    }\n\n    .e-accordion li {\n        line-height: 28px;\n        list-style-type: none;\n        text-indent: 16px;\n    }\n\n    .accordion-control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .accordion-control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>";

        protected override async Task OnInitializedAsync() {
            // Polls once a second for as long as Licenseinfo stays null; meanwhile the page has
            // already rendered with default license and version fields.
            while (appData.Licenseinfo == null) {

                Console.WriteLine("We wait for the licenseinfo in SetupMain");
                await Task.Delay(1000);
            }
            // The version request is sent only after the license wait ends, so the build info also
            // stays at defaults while the loop runs.
            vupdate = await Http.GetFromJsonAsync<VersionUpdate>("api/initialize/versionupdate")!;

            linfo = appData.Licenseinfo;
            // Example: an EndDate 10 days and 6 hours after now gives 10.25 days, shown as 10
            // through Days; an EndDate already passed gives a negative count.
            daysleft = linfo.EndDate.Subtract(DateTime.Now);
        }

        /// <summary>
        /// Builds main-padded, control-section and accordion-section divs around a localized
        /// heading and the accordion, then appends Styles after the outer div closes, using
        /// sequence 13.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-padded");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "control-section");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "control_wrapper accordion-control-section");
            builder.OpenElement(6, "h3");
            builder.AddContent(7, Loc["System setup"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfAccordion>(8);
            builder.AddAttribute(9, "ID", "SetupMain");
            // Single mode lets only one item be open at a time; opening another collapses the
            // current one.
            builder.AddAttribute(10, "ExpandMode", ExpandMode.Single);
            // Asks the accordion to keep its expanded state across page reloads.
            builder.AddAttribute(11, "EnablePersistence", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(accordion => {
                accordion.OpenComponent<AccordionItems>(0);
                accordion.AddAttribute(1, "ChildContent", AccordionContent());
                accordion.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, Styles);
        }

        /// <summary>
        /// Each item gets a fixed sequence number from 0 to 16 in display order. A role string
        /// passed to LinkList hides only the links, so the item header still shows to every user.
        /// ForRoles wrapped around the whole Item hides the header as well, as for Subscription and
        /// Customize.
        /// </summary>
        private RenderFragment AccordionContent() => items => {
            items.AddContent(0, Item("Modules", "e-icons e-level-4",
                LinkList("Admin", ("modules/browse", "Select Business Modules"))));
            items.AddContent(1, Item("User Access", "e-icons e-calculated-member",
                LinkList("Admin", ("accessusers/browse", "Login & Security Management"))));
            // Subscription is the only item given an explicit Expanded value; all the others leave
            // it unset.
            items.AddContent(2, ForRoles("Admin",
                Item("Subscription", "e-icons e-signature", SubscriptionContent(), expanded: false)));
            items.AddContent(3, Item("Employees and Teams", "e-icons e-people",
                LinkList("Admin",
                    ("employee/browse", "Employees"),
                    ("employeerole/browse", "EmployeesRoles"),
                    ("employee/changeowner", "EmployeesChangeOwner"),
                    ("businessunit/browse", "Business Units"),
                    ("team/browse", "Teams"))));
            items.AddContent(4, Item("Connectors", "e-icons e-link", ConnectorsContent()));
            items.AddContent(5, Item("Segmentation", "e-filter e-icons",
                LinkList("Admin",
                    ("relation/browse", "Company Relations"),
                    ("infopick/browse", "Infotags"),
                    ("projecttype/browse", "Project Types"),
                    ("projectpartrole/browse", "Projectpart Role"),
                    ("projectpartphase/browse", "Projectpart Phase"),
                    ("activitycategory/browse", "Activity Categories"))));
            items.AddContent(6, Item("Lead Handling", "e-icons e-table-merge",
                LinkList("Admin",
                    ("leadincoming/browse", "Lead Mail Import"),
                    ("leadsource/browse", "Lead Sources"))));
            items.AddContent(7, Item("Products, Prices and Currencies", "e-icons e-volume",
                LinkList("Admin",
                    ("productmgmt", "Products and Prices"),
                    ("currency/browse", "Currencies"))));
            items.AddContent(8, Item("Sales Model", "e-icons e-field-settings",
                LinkList("Admin,SalesMgr",
                    ("salesmodelstage/browse", "Sales Stages"),
                    ("salesmodelqq/browse", "Qualifying Questions"),
                    ("salesacceptreason/browse", "Sales Accept Causes"),
                    ("salesrejectreason/browse", "Sales Reject Causes"),
                    ("setup/editsalesbudget", "Sales Budgets"))));
            items.AddContent(9, Item("Campaignsetup", "e-icons e-field-settings",
                LinkList("Admin,CampaignMgr",
                    ("acceptreason/browse", "Campaign Accept Causes"),
                    ("rejectreason/browse", "Campaign Reject Causes"))));
            items.AddContent(10, Item("MergeTemplates", "e-icons e-table-merge",
                LinkList("Admin,SalesMgr",
                    ("/templatecategory/browse", "TemplateCategories"),
                    ("/mergetemplate/browse", "MergeTemplates"))));
            items.AddContent(11, Item("Global Defaults", "e-shapes e-icons",
                LinkList("Admin",
                    ("/globalsettings/settings", "Default settings"),
                    ("", "UI Settings"),
                    ("/globalsettings/sequenceformat", "Sequence Numbers"))));
            items.AddContent(12, Item("DataImport", "e-icons e-upload-1",
                LinkList("Admin,Config,CampaignMgr", ("/fileimport/browse", "ImportFromFile"))));
            items.AddContent(13, Item("Data Export", "e-export e-icons", DataExportContent()));
            items.AddContent(14, Item("Legal", "e-stamp e-icons", LegalContent()));
            items.AddContent(15, ForRoles("Admin, Config",
                Item("Customize", "e-icons e-field-settings",
                    LinkList(null,
                        ("/customsetup/tabs", "Add Custom Tabs"),
                        ("/customsetup/fields", "Add Custom Fields"),
                        ("/customsetup/lists", "Add Custom Lists"),
                        ("/customsetup/labels", "Adjust Labels Texts"),
                        ("/dashboard/dashboardeditor", "Dasboard Editor"),
                        ("/SidebarSetup", "Menu reset")))));
            items.AddContent(16, Item("Version Info", "e-stamp e-icons", VersionContent()));
        };

        /// <summary>
        /// The Expanded attribute is added only when a value is passed, so otherwise the
        /// accordion's own default applies. The header string doubles as the localization key, and
        /// the content goes in as the item's ContentTemplate.
        /// </summary>
        private RenderFragment Item(string header, string iconCss, RenderFragment content, bool? expanded = null) => builder => {
            builder.OpenComponent<AccordionItem>(0);
            if (expanded.HasValue) {
                builder.AddAttribute(1, "Expanded", expanded.Value);
            }
            builder.AddAttribute(2, "Header", Loc[header].Value);
            builder.AddAttribute(3, "IconCss", iconCss);
            builder.AddAttribute(4, "ContentTemplate", content);
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps content in an AuthorizeView that renders it only for users in one of the
        /// comma-separated roles; the authentication state passed to the child is ignored and the
        /// same content is returned.
        /// </summary>
        private static RenderFragment ForRoles(string roles, RenderFragment content) => builder => {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Roles", roles);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<AuthenticationState>)(context => content));
            builder.CloseComponent();
        };

        /// <summary>
        /// The ul element is always emitted; with a role string only its li children are gated, so
        /// users outside those roles get an empty list.
        /// </summary>
        private RenderFragment LinkList(string? roles, params (string Href, string Text)[] links) => builder => {
            builder.OpenElement(0, "ul");
            builder.AddContent(1, roles == null ? Links(links) : ForRoles(roles, Links(links)));
            builder.CloseElement();
        };

        /// <summary>
        /// Every iteration reuses sequence numbers 0 to 4, the usual Blazor pattern for loops. Each
        /// link text is a localization key, and the href is written exactly as given, relative or
        /// rooted.
        /// </summary>
        private RenderFragment Links((string Href, string Text)[] links) => builder => {
            foreach (var link in links) {
                builder.OpenElement(0, "li");
                builder.AddMarkupContent(1, "<span class=\"oi oi-wrench\"></span>");
                builder.OpenElement(2, "a");
                builder.AddAttribute(3, "href", link.Href);
                builder.AddContent(4, Loc[link.Text].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
        };

        /// <summary>
        /// The first Exchange link is shown to every user who can see the page, while the remaining
        /// connector links are admin-only. All texts here are literal markup, not localized.
        /// </summary>
        private RenderFragment ConnectorsContent() => builder => {
            builder.OpenElement(0, "ul");
            builder.AddMarkupContent(1, "<li><span class=\"oi oi-wrench\"></span><a href=\"setup/exchangesetup\"> Exchange 365 user Settings</a></li>\n");
            // The lambda becomes the RenderFragment that ForRoles places inside the AuthorizeView.
            builder.AddContent(2, ForRoles("Admin", admin => {
                admin.AddMarkupContent(0, "<li><span class=\"oi oi-wrench\"></span><a href=\"setup/exchangeglobalsettings\"> Exchange Global Connection</a></li>\n");
                admin.AddMarkupContent(1, "<li><span class=\"oi oi-wrench\"></span><a href=\"setup/exchangesyncstatus\"> Exchange Sync Status</a></li>\n");
                admin.AddMarkupContent(2, "<li><span class=\"oi oi-wrench\"></span><a href=\"setup/exchangeexclude\"> Exchange Excludes</a></li>\n");
                admin.AddMarkupContent(3, "<li><span class=\"oi oi-wrench\"></span><a href=\"setup/economic\"> E-conomic</a></li>\n");
                admin.AddMarkupContent(4, "<li><span class=\"oi oi-wrench\"></span> <a href=\"setup/uniconta\"> Uniconta</a></li>");
            }));
            builder.CloseElement();
        };

        /// <summary>
        /// Lays out two header rows and two value rows in a grid of three columns. The values come
        /// from linfo and daysleft at render time, so they show defaults until initialization
        /// completes.
        /// </summary>
        private RenderFragment SubscriptionContent() => builder => {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.AddContent(2, Row(Bold("Number of users"), Bold("Trial"), Bold("Status")));
            builder.AddContent(3, Row(Text(linfo.LicenseNumber), Text(linfo.Trial), Text(linfo.Description)));
            builder.AddMarkupContent(4, "<br>\n");
            builder.AddContent(5, Row(Bold("Start Date"), Bold("Renew Date"), Bold("Days left until renewal")));
            // ToShortDateString formats the dates in the current culture, and Days drops any part
            // of a day.
            builder.AddContent(6, Row(Text(linfo.StartDate.ToShortDateString()), Text(linfo.EndDate.ToShortDateString()), Text(daysleft.Days)));
            builder.CloseElement();
        };

        /// <summary>
        /// Wraps each cell in a col div inside one row div, so three cells give three equal-width
        /// columns.
        /// </summary>
        private static RenderFragment Row(params RenderFragment[] cells) => builder => {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            foreach (var cell in cells) {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col");
                builder.AddContent(4, cell);
                builder.CloseElement();
            }
            builder.CloseElement();
        };

        /// <summary>
        /// Renders a localized label in bold, using the key as the lookup text.
        /// </summary>
        private RenderFragment Bold(string key) => builder => {
            builder.OpenElement(0, "b");
            builder.AddContent(1, Loc[key].Value);
            builder.CloseElement();
        };

        /// <summary>
        /// Hands the value to AddContent as an object, which renders its string form without
        /// localizing it.
        /// </summary>
        private static RenderFragment Text(object? value) => builder => builder.AddContent(0, value);

        /// <summary>
        /// Admin-only entry that shows a localized text with a calendar icon and no link.
        /// </summary>
        private RenderFragment DataExportContent() => builder => {
            builder.OpenElement(0, "ul");
            builder.AddContent(1, ForRoles("Admin", admin => {
                admin.OpenElement(0, "li");
                admin.AddMarkupContent(1, "<span class=\"oi oi-calendar\"></span> ");
                admin.AddContent(2, Loc["Request Data Export"].Value);
                admin.CloseElement();
            }));
            builder.CloseElement();
        };

        /// <summary>
        /// The GDPR entry is a link with a literal label; the second entry is localized text with
        /// no link.
        /// </summary>
        private RenderFragment LegalContent() => builder => {
            builder.OpenElement(0, "ul");
            builder.AddMarkupContent(1, "<li><span class=\"oi oi-wrench\"></span><a href=\"/legal/browse\"> GDPR</a></li>\n");
            builder.OpenElement(2, "li");
            builder.AddMarkupContent(3, "<span class=\"oi oi-wrench\"></span> ");
            builder.AddContent(4, Loc["Ad Protection Act"].Value);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// The labels are fixed English text, and the values come from vupdate as fetched during
        /// initialization.
        /// </summary>
        private RenderFragment VersionContent() => builder => {
            builder.OpenElement(0, "p");
            builder.AddContent(1, "Build : ");
            builder.AddContent(2, vupdate.BuildNumber);
            builder.CloseElement();
            builder.OpenElement(3, "p");
            builder.AddContent(4, "Build ID: ");
            builder.AddContent(5, vupdate.BuildId);
            builder.CloseElement();
            builder.OpenElement(6, "p");
            builder.AddContent(7, "Build Date: ");
            builder.AddContent(8, vupdate.BuildDate);
            builder.CloseElement();
        };

    }
}
