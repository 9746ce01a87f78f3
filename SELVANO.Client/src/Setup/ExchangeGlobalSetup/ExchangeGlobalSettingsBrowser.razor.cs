/*
 * Edits the single global connection record served at /api/ExchangeGlobalSettings. The stored app
 * ID and secret are never put in the textboxes: after loading, and after a successful save, each
 * box holds a string of asterisks, while the tenant is bound straight to the record. Save sends
 * the typed values in AppIdEnter and AppSecretEnter by PUT, but only when neither box still starts
 * with "*" and the tenant is not empty. The Test Connection button appears once all three stored
 * values are non-empty, or after a successful save. Both status labels clear themselves two
 * seconds after a result is shown.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Text.Json;
using BlazorDialog;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ExchangeGlobalSetup;

/// <summary>
/// Access is limited to the roles listed in Roles, and the page is served at
/// /setup/exchangeglobalsettings.
/// </summary>
[Authorize(Roles = "Admin, Config")]
[Route("/setup/exchangeglobalsettings")]
public class ExchangeGlobalSettingsBrowser : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; } = default!;
        [Inject] private HttpClient Http { get; set; } = default!;
        /// <summary>
        /// Created up front so the tenant textbox binding has an object to read before the load
        /// finishes.
        /// </summary>
        private ExchangeGlobalSetting ExGlobalSetting = new();
        /// <summary>
        /// Rendered as the browser tab title through PageTitle.
        /// </summary>
        private string pageTitle = "Exchange Global Settings";
        /// <summary>
        /// Result text for Save, shown next to the buttons.
        /// </summary>
        private string Message = string.Empty;
        /// <summary>
        /// Result text for Test Connection, shown beside that button.
        /// </summary>
        private string TestMessage = string.Empty;
        /// <summary>
        /// Textbox buffer for the app ID: it holds either the asterisk mask or what the user typed,
        /// and the stored ID is never copied into it.
        /// </summary>
        private string TempAppID = string.Empty;
        private string TempAppSecret = string.Empty;
    /// <summary>
    /// When false, the test button and its label are left out of the render tree.
    /// </summary>
    private bool testbuttonvisible { get; set; }
    private bool IsInitialRender { get; set; }
    protected override async Task OnInitializedAsync()
    {
        ExGlobalSetting = await Http.GetFromJsonAsync<ExchangeGlobalSetting>("/api/ExchangeGlobalSettings");
        // The test button is shown only when the ID, secret and tenant all come back non-empty.
        if (ExGlobalSetting.AppId != "" && ExGlobalSetting.AppSecret != "" && ExGlobalSetting.Tenant != "")
            testbuttonvisible = true;

        if (ExGlobalSetting.AppId != "")
            TempAppID = "**************************************";

        if (ExGlobalSetting.AppSecret != "")
            TempAppSecret = "**************************************";

        IsInitialRender = true;
    }
    private void Back()
    {
        navigationManager.NavigateTo("setup");
    }
    /// <summary>
    /// async void, invoked through EventCallback, which re-renders only once at the first await, so
    /// later updates need explicit StateHasChanged calls. The response body is ignored: any
    /// exception, such as a non-success status, a network failure or bad JSON, counts as a failure.
    /// </summary>
    private async void TestConnection()
    {
        try
        {
            var res = await Http.GetFromJsonAsync<string>("/api/ExchangeGlobalSettings/test");
            TestMessage = "Connection passed ok";
        }
        catch (Exception)
        {
            TestMessage = "Connection failed";
        }
        StateHasChanged();
        // The result stays visible for two seconds and is then cleared.
        await Task.Delay(2000);
        TestMessage = "";
        StateHasChanged();
    }
    private async void OnValidSubmit()
    {
        // A box that still starts with "*" has not been retyped. For example, if only the tenant
        // is changed after a load, TempAppID is still the mask, so the save is refused with the
        // "All fields" message.
        if (!TempAppID.StartsWith("*") && !TempAppSecret.StartsWith("*") && ExGlobalSetting.Tenant != "")
        {
            // The typed values go into the Enter properties, and AppId and AppSecret keep their
            // loaded values.
            ExGlobalSetting.AppIdEnter = TempAppID;
            ExGlobalSetting.AppSecretEnter = TempAppSecret;
            // The id segment is always 0.
            var response = await Http.PutAsJsonAsync("/api/ExchangeGlobalSettings/0", ExGlobalSetting);
            if (response.IsSuccessStatusCode)
            {
                // After a successful save, both boxes are masked again, and retyping them is
                // required before the next save.
                TempAppID = "**************************************";
                TempAppSecret = "**************************************";
                Message = "Values Submitted Successfully!";
                testbuttonvisible = true;
            }
            else
            {
                Message = "Values could not be saved";
            }
        }
        else
        {
            Message = "All fields above should contain values";
        }

        // Same pattern as TestConnection: re-render now, then clear the message after two seconds.
        StateHasChanged();

        await Task.Delay(2000);
        Message = string.Empty;
        StateHasChanged();

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, pageTitle)));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "control-section main-padded");
        builder.AddMarkupContent(6, "<h3>Exchange Global Connection</h3>\n    <br>\n    ");
        builder.OpenElement(7, "div");
        // The localized text is cast to MarkupString, so it is rendered as raw HTML.
        builder.AddContent(8, (MarkupString)Loc["97F0628A-1CF6-4F62-B48A-DB0FC574617D"].ToString());
        builder.CloseElement();
        if (testbuttonvisible)
        {
            builder.AddMarkupContent(9, "<br>\n        ");
            builder.OpenComponent<SfButton>(10);
            builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TestConnection));
            builder.AddAttribute(12, "IsPrimary", true);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, "Test Connection")));
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\n        ");
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "for", "TestMessage");
            builder.AddAttribute(18, "class", "example-label");
            builder.AddContent(19, TestMessage);
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n        <br>");
        }
        builder.AddMarkupContent(21, "<br>\n    ");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "example-content");
        builder.AddMarkupContent(24, "<label class=\"example-label\">Enter AppId</label>\n        ");
        builder.OpenComponent<SfTextBox>(25);
        builder.AddAttribute(26, "Placeholder", "Enter the App Id");
        // Value, ValueChanged and ValueExpression together are the two-way binding on TempAppID
        // that @bind-Value would produce.
        builder.AddAttribute(27, "Value", TempAppID);
        builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { TempAppID = value; }));
        builder.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => TempAppID));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\n        ");
        builder.AddMarkupContent(31, "<label class=\"example-label\">Enter AppSecret</label>\n        ");
        builder.OpenComponent<SfTextBox>(32);
        builder.AddAttribute(33, "Placeholder", "Enter the App Secret");
        builder.AddAttribute(34, "Value", TempAppSecret);
        builder.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { TempAppSecret = value; }));
        builder.AddAttribute(36, "ValueExpression", (Expression<Func<string>>)(() => TempAppSecret));
        builder.CloseComponent();
        builder.AddMarkupContent(37, "\n        ");
        builder.AddMarkupContent(38, "<label class=\"example-label\">Enter Tenant name</label>\n        ");
        builder.OpenComponent<SfTextBox>(39);
        builder.AddAttribute(40, "Placeholder", "Enter the Tenant name");
        builder.AddAttribute(41, "Value", ExGlobalSetting.Tenant);
        // Edits to the tenant go straight into ExGlobalSetting, with no buffer.
        builder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { ExGlobalSetting.Tenant = value; }));
        builder.AddAttribute(43, "ValueExpression", (Expression<Func<string>>)(() => ExGlobalSetting.Tenant));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\n    <br>\n    ");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "submit-btn");
        builder.OpenComponent<SfButton>(47);
        builder.AddAttribute(48, "type", "submit");
        // The save runs from OnClick, and the checks inside OnValidSubmit are the only validation
        // applied.
        builder.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnValidSubmit));
        builder.AddAttribute(50, "IsPrimary", true);
        builder.AddAttribute(51, "ChildContent", (RenderFragment)(content => content.AddContent(52, "Save")));
        builder.CloseComponent();
        builder.AddMarkupContent(53, "\n        ");
        builder.OpenComponent<SfButton>(54);
        builder.AddAttribute(55, "type", "submit");
        builder.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
        builder.AddAttribute(57, "IsPrimary", true);
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddContent(59, "Back")));
        builder.CloseComponent();
        builder.AddMarkupContent(60, "\n        ");
        builder.OpenElement(61, "label");
        builder.AddAttribute(62, "for", "Message");
        builder.AddAttribute(63, "class", "example-label");
        builder.AddContent(64, Message);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(65, "\n\n");
        // Page-level style that sets the section font and narrows the side margins on screens
        // 768px wide or less.
        builder.AddMarkupContent(66, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n        font-size: 13px;\n        font-family: 'Roboto', sans-serif;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
    }
}
