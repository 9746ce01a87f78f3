/*
 * Settings page for the signed-in user. It shows organisation, tenant and employee name, lets the
 * user toggle the stored doc-handler preference, and hosts the culture, language, time zone and
 * startup-screen switchers. OnInitializedAsync shows the spinner, then fills the fields from the
 * user's claims and AppData. It waits until AppData has an employee, reads the doc-handler flag,
 * and hides the spinner. Because Blazor renders at the first incomplete await, the page first
 * appears with the spinner and empty values, which are filled in as loading proceeds.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Spinner;
using System.Net.Http.Json;
using System.Security.Claims;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Setup
{
    [Authorize(Roles = "User")]

    [Route("/mysettings")]
    public class MySettings : ComponentBase
    {
        /// <summary>
        /// Source and store of the doc-handler preference, read through GetDocHandler and written
        /// through SetDocHandler.
        /// </summary>
        [Inject] private SELVANO.Client.Services.LocalDocHandler dochandler { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }

        [Inject] private HttpClient Http { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }


        /// <summary>
        /// These start as empty strings, so renders made before loading completes show blanks
        /// rather than null.
        /// </summary>
        private string currentuserpicture { get; set; } = "";
        private string Organisation { get; set; } = "";
        private string Employeename { get; set; } = "";
        private string Tenant_id { get; set; } = "";



        /// <summary>
        /// Local copy of the stored preference; it reads false until OnInitializedAsync has fetched
        /// the real value.
        /// </summary>
        private bool useDocHandler = false;



        private bool SpinnerVisible = false;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "control-section main-padded");

            __builder.OpenComponent<SfSpinner>(2);
            // IStringLocalizer falls back to the key text when no resource entry exists, so the
            // label always shows something.
            __builder.AddAttribute(3, "Label", (string)Loc["Loading My settings..."]);
            __builder.AddAttribute(4, "Visible", SpinnerVisible);
            // Two-way binding: if the spinner reports a visibility change, the field is updated to
            // match.
            __builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => SpinnerVisible = __value));
            __builder.CloseComponent();
            __builder.AddMarkupContent(6, "\n    <br>\n    ");

            __builder.OpenElement(7, "h3");
            __builder.AddContent(8, (string)Loc["My preferences"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n    <br>\n    ");

            __builder.OpenElement(10, "h6");
            __builder.AddContent(11, (string)Loc["Organization"]);
            __builder.AddContent(12, ": ");
            __builder.OpenElement(13, "b");
            __builder.AddContent(14, Organisation);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\n    ");

            __builder.OpenElement(16, "h6");
            __builder.AddContent(17, (string)Loc["Tenant ID"]);
            __builder.AddContent(18, ": ");
            __builder.OpenElement(19, "b");
            __builder.AddContent(20, Tenant_id);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\n    ");

            __builder.OpenElement(22, "h6");
            __builder.AddContent(23, (string)Loc["Employeename"]);
            __builder.AddContent(24, ": ");
            __builder.OpenElement(25, "b");
            __builder.AddContent(26, Employeename);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(27, "\n    <br>\n    ");

            __builder.OpenComponent<SfButton>(28);
            // Creating the callback with this as receiver makes the component re-render after the
            // handler runs.
            __builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadOffice));
            __builder.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, "Download Office Add-In")));
            __builder.CloseComponent();
            __builder.AddMarkupContent(32, "\n    <br>\n    <br>\n    ");

            __builder.OpenElement(33, "span");
            __builder.AddContent(34, "Use Doc Handler = ");
            // The bool renders as "True" or "False".
            __builder.AddContent(35, useDocHandler);
            __builder.AddContent(36, " ");
            __builder.OpenComponent<SfButton>(37);
            __builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeDocHandler));
            __builder.AddAttribute(39, "ChildContent", (RenderFragment)(content => content.AddContent(40, "Switch")));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(41, "\n    <br>\n    ");

            __builder.OpenElement(42, "span");
            __builder.AddContent(43, "Formats/Formater ");
            // Each switcher reloads the page when its value changes, so this page initialises
            // again afterwards.
            __builder.OpenComponent<CultureSwitcher>(44);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(45, "\n    <br>\n    ");

            __builder.OpenElement(46, "span");
            __builder.AddContent(47, "Language/Sprog ");
            __builder.OpenComponent<CultureUISwitcher>(48);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(49, "\n    <br>\n    ");

            __builder.OpenElement(50, "span");
            __builder.AddContent(51, "Time Zone ");
            __builder.OpenComponent<TimeZoneSwitcher>(52);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(53, "\n    <br>\n    ");

            __builder.OpenElement(54, "span");
            __builder.AddContent(55, "Startup Screen ");
            __builder.OpenComponent<StartupSwitcher>(56);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(57, "\n    <br>\n    ");

            __builder.OpenElement(58, "div");
            __builder.AddAttribute(59, "class", "avatar avatar-online");
            __builder.OpenElement(60, "img");
            // The picture claim supplies this value; without that claim it stays an empty string.
            __builder.AddAttribute(61, "src", currentuserpicture);
            __builder.AddAttribute(62, "class", "w-px-40 h-auto rounded-circle");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(63, "\n    ");

            __builder.OpenComponent<SfButton>(64);
            __builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangePicture));
            __builder.AddAttribute(66, "ChildContent", (RenderFragment)(content => content.AddContent(67, "Upload picture")));
            __builder.CloseComponent();

            __builder.CloseElement();
            __builder.AddMarkupContent(68, "\n\n\n\n");
            // Narrows the page to 60% width in the middle, or 80% on screens up to 768 px wide.
            __builder.AddMarkupContent(69, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }

        protected async override Task OnInitializedAsync()
        {


            // Set before the first await so that the first render already shows the spinner.
            SpinnerVisible = true;

            // Blazor renders the page while this await is pending, and again once
            // OnInitializedAsync completes.
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authState.User;

            // Retrieve the claims associated with the user
            currentuserpicture = authState.User.Claims
                .FirstOrDefault(c => c.Type == "picture")?.Value.ToString() ?? "";


            // These values are copied once; later changes in AppData are not shown until the page
            // initialises again.
            Organisation = AppData.CurrentOrganisation;
            Tenant_id = AppData.CurrentTenantId;

            // Wait for Employeedata to load
            while (AppData.CurrentEmployee == null)
            {
                // The loop checks once a second and has no upper limit on waiting. Employeename is
                // read only after CurrentEmployee is non-null, so the dereference below cannot hit
                // null.
                Console.WriteLine("we wait in mysettings for the Employeedata to load - oninitializedAsync.");
                await Task.Delay(1000);
            }
            Employeename = AppData.CurrentEmployee.FullName;


            // Get values
            useDocHandler = await dochandler.GetDocHandler();


            // Hidden only after both the employee name and the doc-handler flag are in place.
            SpinnerVisible = false;

        }

        private void ChangePicture()
        {

        }


        /// <summary>
        /// With forceLoad true, the browser performs a full navigation to the external address
        /// instead of client-side routing.
        /// </summary>
        private void DownloadOffice()
        {


            // The URL you want to navigate to
            var url = "https://downloads.example/download/office-addin.application";

            // Navigate to the specified URL
            NavigationManager.NavigateTo(url,true);

           
        }


        /// <summary>
        /// Flips the flag, persists it, and then re-renders. The event callback treats this method
        /// as synchronous, so its automatic re-render happens at the first await. StateHasChanged
        /// is what renders again once SetDocHandler has finished.
        /// </summary>
        private async void ChangeDocHandler()
        {
          
            // For example, false becomes true and is shown as "True" in the span.
            if (useDocHandler == false)
            {
                useDocHandler = true;
            } else { useDocHandler = false; };

            await dochandler.SetDocHandler(useDocHandler);

            StateHasChanged();
        }



    }

  

}
