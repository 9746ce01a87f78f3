/*
 * A Blazor page fetches one SettingsGlobal record from the API when it starts, lets the user edit
 * its fields, and writes the whole record back with a PUT when the user clicks Save. The markup is
 * built by hand in BuildRenderTree. Each setting goes through RenderRow, which pairs a localized
 * label with an editor fragment made by SwitchFor, ComboFor, TextBoxFor or TaxField. Every editor
 * gets the current value, a setter lambda that writes straight into globalsettings, and an
 * expression naming the same property, so globalsettings is the state all editors share. The toast
 * component reference is captured during rendering, and Save later uses it to report whether the
 * write worked.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;



namespace SELVANO.Client.Pages.Setup.GlobalSettingsSetup
{
    /// <summary>
    /// The page answers only on this route, and the Back button leaves it for the setup menu.
    /// </summary>
    [Route("/globalsettings/settings")]
    public class GlobalSettings : ComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// This starts as an empty object so the first render, which Blazor runs before the awaited
        /// fetch finishes, has something to bind every editor to. If the fetch fails with a caught
        /// exception, these defaults stay on screen and are what Save would send.
        /// </summary>
        private SettingsGlobal globalsettings { get; set; } = new();
        /// <summary>
        /// This is assigned by the reference capture at sequence 8 in BuildRenderTree, so it stays
        /// null until the first render has run. Save reaches it only through a button rendered in
        /// that same pass.
        /// </summary>
        private SfToast ToastObj { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Only network errors and timeouts are caught, and they are swallowed silently, so the
            // page shows default values. Any other exception, such as one from a malformed JSON
            // body, is not caught here.
            try
            {
                // The response body replaces the whole object. When this await completes, Blazor
                // renders again so the editors pick up the loaded values.
                var response = await Http.GetFromJsonAsync<SettingsGlobal>("/api/settingsglobal");
                globalsettings = response;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
            }

           
        }

        private void Back()
        {
            // A relative URI like this one is resolved against the app's base URI by
            // NavigationManager.
            navigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// The full globalsettings object is sent, not only the fields that changed, so any value
        /// the user did not touch is written back exactly as it was loaded.
        /// </summary>
        private async void Save()
        {
           
                // A null result stands for a transport failure, so the single check below handles
                // both a failed request and a non-success HTTP status.
                HttpResponseMessage result;
                try
                {
                    result = await Http.PutAsJsonAsync<SettingsGlobal>("/api/settingsglobal", globalsettings);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    result = null;
                }
                if (result == null || !result.IsSuccessStatusCode)
                {
                    // Content is set before ShowAsync so the toast shows this message rather than
                    // the one from an earlier save.
                    ToastObj.Content = "Values could not be saved.";
                    await this.ToastObj.ShowAsync();
                    return;
                }
                // On success the toast uses the same green e-toast-success style as the failure
                // message, because CssClass is fixed in BuildRenderTree.
                ToastObj.Content = "Values Submitted Successfully!";
                await this.ToastObj.ShowAsync();
                // The method waits one second, while the 2000 ms toast is still visible, and then
                // asks for a re-render of the page.
                await Task.Delay(1000);
                StateHasChanged();
            
        }


        /// <summary>
        /// These are culture names offered for the server-language combo box. Because ComboFor sets
        /// AllowCustom to false, only these entries can be picked.
        /// </summary>
        List<string> Languages = new() {"da-DK", "en-US","is-IS" };
        /// <summary>
        /// Durations are in minutes. A value of 0 is one of the choices, and the same nine steps
        /// are used for meetings below.
        /// </summary>
        List<int> DurationCall = new() { 0, 5, 10, 15, 20, 30, 45, 60, 120 };
        List<int> DurationMeetings = new() { 0, 5, 10, 15, 20, 30, 45, 60, 120 };
        /// <summary>
        /// The choice of business-year start years is fixed to 2022 through 2029.
        /// </summary>
        List<int> Years = new() { 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029 };
        List<int> Months = new() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

        private bool useNace = false;
        private void changeUserNace()
        {
            useNace = !useNace;
        }

        /// <summary>
        /// Sequence numbers here are literal and increase in source order, which Blazor's diffing
        /// relies on. RenderRow and RenderLabel open regions, so the numbers inside them restart at
        /// 0 without clashing with the numbers used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Global Settings")));
            builder.CloseComponent();

            // The toast disappears after 2000 ms and sits at the bottom right, as set by the
            // nested ToastPosition.
            builder.OpenComponent<SfToast>(2);
            builder.AddAttribute(3, "Title", "Response");
            builder.AddAttribute(4, "Timeout", 2000);
            builder.AddAttribute(5, "ShowCloseButton", true);
            builder.AddAttribute(6, "CssClass", "e-toast-success");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(position =>
            {
                position.OpenComponent<ToastPosition>(0);
                position.AddAttribute(1, "X", "Right");
                position.AddAttribute(2, "Y", "Bottom");
                position.CloseComponent();
            }));
            // The capture stores the live SfToast instance so Save can set its text and show it.
            builder.AddComponentReferenceCapture(8, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();

            builder.OpenElement(9, "h3");
            builder.AddAttribute(10, "class", "section-heading");
            // The heading text comes from the localizer. With the default localizer, a missing
            // resource key comes back as the key text itself.
            builder.AddContent(11, Loc["Global Settings"].Value);
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex");
            builder.AddAttribute(14, "style", "padding: 5px;");
            // Save and Back are passed as plain Actions. ActionButton wraps them in EventCallbacks
            // tied to this component, so the page re-renders after each click.
            builder.AddContent(15, ActionButton("Save Global Settings", "Save", null, Save));
            builder.AddContent(16, ActionButton("Return back to setup menu", "Back", "background-color: orangered; margin-left: 5px;", Back));
            builder.CloseElement();

            // This opens the outer row, which holds three columns: mostly switches on the left,
            // mixed editors in the middle and more switches on the right.
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col");
            builder.AddAttribute(21, "style", "border-right: 1px solid black; width: 150px; margin-left: 30px; ");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "style", "width: 130px;");
            // Each RenderRow call gets its own outer sequence number, because the inner numbers
            // restart inside its region.
            RenderRow(builder, 24, "Lock editing of old closed activities",
                SwitchFor(globalsettings.DisallowEditingOldActivities, v => globalsettings.DisallowEditingOldActivities = v, () => globalsettings.DisallowEditingOldActivities));
            RenderRow(builder, 25, "Display user teams at company level",
                SwitchFor(globalsettings.UseTeamsOnCompany, v => globalsettings.UseTeamsOnCompany = v, () => globalsettings.UseTeamsOnCompany));
            RenderRow(builder, 26, "Display user teams at contact level",
                SwitchFor(globalsettings.UseTeamsOnContact, v => globalsettings.UseTeamsOnContact = v, () => globalsettings.UseTeamsOnContact));
            RenderRow(builder, 27, "Display user teams at project level",
                SwitchFor(globalsettings.UseTeamsOnProject, v => globalsettings.UseTeamsOnProject = v, () => globalsettings.UseTeamsOnProject));
            RenderRow(builder, 28, "Mark old incomplete activities in calendar",
                SwitchFor(globalsettings.MarkOverdueInCal, v => globalsettings.MarkOverdueInCal = v, () => globalsettings.MarkOverdueInCal));
            RenderRow(builder, 29, "Display overdue in ToDo list by default",
                SwitchFor(globalsettings.ShowOverdueInToDo, v => globalsettings.ShowOverdueInToDo = v, () => globalsettings.ShowOverdueInToDo));
            RenderRow(builder, 30, "Display overdue activities on home screen",
                SwitchFor(globalsettings.ShowOverdueOnHome, v => globalsettings.ShowOverdueOnHome = v, () => globalsettings.ShowOverdueOnHome));
            RenderRow(builder, 31, "Do not set owner on contact upon creation",
                SwitchFor(globalsettings.SetNoOwnerOnNewContact, v => globalsettings.SetNoOwnerOnNewContact = v, () => globalsettings.SetNoOwnerOnNewContact));
            RenderRow(builder, 32, "Send message to activity owner when times are changed",
                SwitchFor(globalsettings.NotifyOwnerOnActivityChange, v => globalsettings.NotifyOwnerOnActivityChange = v, () => globalsettings.NotifyOwnerOnActivityChange));
            RenderRow(builder, 33, "Do not set owner (KAM) on company upon creation",
                SwitchFor(globalsettings.SetNoOwnerOnNewCompany, v => globalsettings.SetNoOwnerOnNewCompany = v, () => globalsettings.SetNoOwnerOnNewCompany));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col");
            builder.AddAttribute(36, "style", "width: 350px; margin-left:10px; border-right: 1px solid black;");
            RenderRow(builder, 37, "Preferred language for server messages",
                ComboFor(Languages, globalsettings.BaseLanguageServerSide, v => globalsettings.BaseLanguageServerSide = v, () => globalsettings.BaseLanguageServerSide));
            RenderRow(builder, 38, "Your company's email domains. (If there are multiple, separate them with semicolon. E.g. dom1.com;dom1.dk;dom2.com)",
                TextBoxFor("Enter domains", InputType.Text, globalsettings.SelfMailDomain, v => globalsettings.SelfMailDomain = v, () => globalsettings.SelfMailDomain));
            RenderRow(builder, 39, "Internal sales support email address",
                TextBoxFor("Enter Sale support mail", InputType.Email, globalsettings.InternalSupport, v => globalsettings.InternalSupport = v, () => globalsettings.InternalSupport));
            RenderRow(builder, 40, "Check contact data before save",
                SwitchFor(globalsettings.CheckContactOnSave, v => globalsettings.CheckContactOnSave = v, () => globalsettings.CheckContactOnSave));
            RenderRow(builder, 41, "Check for category on activity before save",
                SwitchFor(globalsettings.CheckActivityCategoryOnSave, v => globalsettings.CheckActivityCategoryOnSave = v, () => globalsettings.CheckActivityCategoryOnSave));
            RenderRow(builder, 42, "Display location in calendar",
                SwitchFor(globalsettings.ShowLocationInCalendar, v => globalsettings.ShowLocationInCalendar = v, () => globalsettings.ShowLocationInCalendar));
            RenderRow(builder, 43, "Default duration for scheduled phone calls in minutes",
                ComboFor(DurationCall, globalsettings.DefaultDurationPhoneCall, v => globalsettings.DefaultDurationPhoneCall = v, () => globalsettings.DefaultDurationPhoneCall));
            RenderRow(builder, 44, "Default duration for scheduled meetings in minutes",
                ComboFor(DurationMeetings, globalsettings.DefaultDurationMeeting, v => globalsettings.DefaultDurationMeeting = v, () => globalsettings.DefaultDurationMeeting));
            // The tax field is built by a dedicated helper because it needs a decimal numeric box
            // with percent formatting rather than a generic editor.
            RenderRow(builder, 45, "Tax%", TaxField());
            RenderRow(builder, 46, "Display start and end date on sales lines",
                SwitchFor(globalsettings.ShowSalesLinePeriod, v => globalsettings.ShowSalesLinePeriod = v, () => globalsettings.ShowSalesLinePeriod));

            // The two business-year combo boxes share one nested row. They use RenderLabel
            // directly instead of RenderRow so that they sit side by side in two columns.
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "row");
            builder.AddAttribute(49, "style", "margin-top: 10px;");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col");
            RenderLabel(builder, 52, "Business year start");
            builder.AddContent(53, ComboFor(Years, globalsettings.BusinessYearStartYear, v => globalsettings.BusinessYearStartYear = v, () => globalsettings.BusinessYearStartYear));
            builder.CloseElement();
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col");
            builder.AddAttribute(56, "style", "margin-left: 10px;");
            RenderLabel(builder, 57, "Business year start month");
            builder.AddContent(58, ComboFor(Months, globalsettings.BusinessYearStartMonth, v => globalsettings.BusinessYearStartMonth = v, () => globalsettings.BusinessYearStartMonth));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "col");
            builder.AddAttribute(61, "style", "margin-left: 10px; width: 150px;");
            RenderRow(builder, 62, "Display InfoTags on company front page",
                SwitchFor(globalsettings.ShowInfoTagsOnCompanyFp, v => globalsettings.ShowInfoTagsOnCompanyFp = v, () => globalsettings.ShowInfoTagsOnCompanyFp));
            RenderRow(builder, 63, "Display InfoTags on contact front page",
                SwitchFor(globalsettings.ShowInfoTagsOnContactFp, v => globalsettings.ShowInfoTagsOnContactFp = v, () => globalsettings.ShowInfoTagsOnContactFp));
            RenderRow(builder, 64, "Display contact person responsibles on company front page",
                SwitchFor(globalsettings.ShowContactOwnersOnCompanyFp, v => globalsettings.ShowContactOwnersOnCompanyFp = v, () => globalsettings.ShowContactOwnersOnCompanyFp));
            RenderRow(builder, 65, "Check for duplicates when creating company",
                SwitchFor(globalsettings.CheckOnCreateCompany, v => globalsettings.CheckOnCreateCompany = v, () => globalsettings.CheckOnCreateCompany));
            RenderRow(builder, 66, "Check for duplicates when creating contact",
                SwitchFor(globalsettings.CheckOnCreateContact, v => globalsettings.CheckOnCreateContact = v, () => globalsettings.CheckOnCreateContact));
            RenderRow(builder, 67, "Allow creation of email activities without content",
                SwitchFor(globalsettings.AllowCreateMailActivity, v => globalsettings.AllowCreateMailActivity = v, () => globalsettings.AllowCreateMailActivity));
            // Passing null content renders this label with no editor under it, because AddContent
            // adds nothing for a null fragment.
            RenderRow(builder, 68, "Track received emails to open activities", null);
            RenderRow(builder, 69, "Handling of confidential documents",
                SwitchFor(globalsettings.ConfidentiaDocsOn, v => globalsettings.ConfidentiaDocsOn = v, () => globalsettings.ConfidentiaDocsOn));
            RenderRow(builder, 70, "Ask for closing notes on lost opportunity",
                SwitchFor(globalsettings.ForceCloseCommentsOnLostOpportunity, v => globalsettings.ForceCloseCommentsOnLostOpportunity = v, () => globalsettings.ForceCloseCommentsOnLostOpportunity));
            builder.CloseElement();

            builder.CloseElement();

            // The style block is emitted as raw markup after the page content. Its rules style the
            // switch-description, action-button and switch classes that the helper methods assign.
            builder.AddMarkupContent(71, PageStyle);
        }

        /// <summary>
        /// The row is wrapped in a region opened at the caller's sequence number. That keeps the
        /// fixed inner numbers 0 to 4 unique across the many rows rendered from one builder.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddAttribute(2, "style", "margin-top: 10px;");
            RenderLabel(builder, 3, label);
            builder.AddContent(4, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// This opens its own region as well, so it can be nested inside RenderRow or called
        /// directly from BuildRenderTree. The label key is looked up in the localizer, and a line
        /// break follows the label.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, int sequence, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "switch-description");
            builder.AddContent(2, Loc[label].Value);
            builder.CloseElement();
            builder.AddMarkupContent(3, "<br>");
            builder.CloseRegion();
        }

        /// <summary>
        /// The method returns a fragment of a tooltip wrapping an SfButton. The tooltip and caption
        /// texts are both localization keys.
        /// </summary>
        private RenderFragment ActionButton(string tooltip, string text, string style, Action onClick) => builder =>
        {
            builder.OpenComponent<SfTooltip>(0);
            builder.AddAttribute(1, "Content", Loc[tooltip].Value);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenComponent<SfButton>(0);
                button.AddAttribute(1, "class", "action-button");
                // When style is null the attribute is left out completely, so the button keeps
                // only the action-button class styling. Sequence 2 stays reserved either way.
                if (style != null)
                {
                    button.AddAttribute(2, "style", style);
                }
                button.AddAttribute(3, "type", "submit");
                // The receiver is this component, so the click handler is followed by a re-render
                // of the page.
                button.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
                button.AddAttribute(5, "ChildContent", (RenderFragment)(caption => caption.AddContent(0, Loc[text].Value)));
                button.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The value is read when the fragment is built, which happens on every render. The setter
        /// writes into globalsettings, and because the callback's receiver is this component, the
        /// next render passes the new value back in; together these act like a two-way binding.
        /// </summary>
        private RenderFragment SwitchFor<T>(T value, Action<T> setter, Expression<Func<T>> expression) => builder =>
        {
            builder.OpenComponent<SfSwitch<T>>(0);
            builder.AddAttribute(1, "CssClass", "switch");
            builder.AddAttribute(2, "OnLabel", Loc["YES"].Value);
            builder.AddAttribute(3, "OffLabel", Loc["NO"].Value);
            builder.AddAttribute(4, "Checked", value);
            builder.AddAttribute(5, "CheckedChanged", EventCallback.Factory.Create(this, setter));
            // The expression names the bound property, in the same way the @bind-Checked syntax
            // would supply it.
            builder.AddAttribute(6, "CheckedExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// The same type T is used for both the value and the items, so the selected value is the
        /// list element itself. For example, picking 15 from DurationCall stores 15.
        /// </summary>
        private RenderFragment ComboFor<T>(IEnumerable<T> dataSource, T value, Action<T> setter, Expression<Func<T>> expression) => builder =>
        {
            builder.OpenComponent<SfComboBox<T, T>>(0);
            builder.AddAttribute(1, "PopupHeight", "200px");
            builder.AddAttribute(2, "Autofill", true);
            // When custom values are off, the user can only choose entries from dataSource, even
            // while typing with autofill.
            builder.AddAttribute(3, "AllowCustom", false);
            builder.AddAttribute(4, "DataSource", dataSource);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(7, "ValueExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// The input type is passed through, so the support-address field is rendered as an email
        /// input and the domains field as plain text.
        /// </summary>
        private RenderFragment TextBoxFor(string placeholder, InputType type, string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddAttribute(1, "Placeholder", placeholder);
            builder.AddAttribute(2, "Type", type);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(5, "ValueExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// The tax field binds directly to DefaultTaxPercent instead of taking a setter and
        /// expression from its caller.
        /// </summary>
        private RenderFragment TaxField() => builder =>
        {
            builder.OpenComponent<SfNumericTextBox<decimal>>(0);
            // The standard numeric format P2 shows a fraction as a percentage with two decimals,
            // so a stored 0.25 appears as 25.00 %.
            builder.AddAttribute(1, "Format", "P2");
            builder.AddAttribute(2, "Placeholder", "Enter tax percentage");
            builder.AddAttribute(3, "ShowClearButton", true);
            builder.AddAttribute(4, "Value", globalsettings.DefaultTaxPercent);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<decimal>(this, v => globalsettings.DefaultTaxPercent = v));
            builder.AddAttribute(6, "ValueExpression", (Expression<Func<decimal>>)(() => globalsettings.DefaultTaxPercent));
            builder.CloseComponent();
        };

        /// <summary>
        /// These rules apply to the whole document while the page is shown, so the .row margin rule
        /// also affects any other rows on screen.
        /// </summary>
        private const string PageStyle = @"<style>
    .switch-description {
        font-size: 11px;
        color: grey;
        flex: 0 0 auto;
        padding-left: 0px;
        margin-top: 8px;
    }
    .row {
        margin-right: 0;
    }

    .action-button {
        height: 40px; /* Set a fixed height for the buttons */
        background-color: #007bff;
        color: #fff;
        border-color: #007bff;
        flex: 0 0 auto; /* Allow the button to maintain its size */
    }

        .action-button:hover {
            background-color: #0056b3;
            border-color: #0056b3;
        }
    .e-switch-wrapper.switch {
        width: 58px;
        height: 24px;
        border: 1px solid #ccc;
        overflow: hidden;
    }

        .e-switch-wrapper.switch .e-switch-inner,
        .e-switch-wrapper.switch .e-switch-handle {
            border-radius: 10px;
        }

        .e-switch-wrapper.switch .e-switch-handle,
        .e-switch-wrapper.switch:not(.e-switch-disabled):hover .e-switch-handle:not(.e-switch-active) {
            background-color: white; /* Set background color for the handle when switch is off */
        }

            .e-switch-wrapper.switch .e-switch-handle.e-switch-active,
            .e-switch-wrapper.switch:hover .e-switch-handle.e-switch-active {
                background-color: green; /* Set background color for the handle when switch is on */
            }

        .e-switch-wrapper.switch .e-switch-on,
        .e-switch-wrapper.switch:hover .e-switch-inner.e-switch-active .e-switch-on {
            background-color: darkgreen;
        }

        .e-switch-wrapper.switch .e-switch-off,
        .e-switch-wrapper.switch:hover .e-switch-inner:not(.e-switch-active) .e-switch-off {
            background-color: red;
        }
</style>";
    }
}
