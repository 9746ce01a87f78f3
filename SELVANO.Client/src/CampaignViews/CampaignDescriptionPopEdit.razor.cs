/*
 * Shows a modal dialog that prepends new text to a campaign's description and saves the campaign.
 * A parent calls ShowEditor with an ID, which loads the campaign from the API and opens the
 * dialog. Text typed in the upper box is put in front of the in-memory description when the box
 * reports a change. Submitting runs data-annotation validation. A valid submit PUTs the whole
 * campaign, notifies the parent through DataChanged and closes the dialog; an invalid submit
 * reveals the full description box so its validation message can be seen.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Models;
using System.Linq.Expressions;
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.CampaignViews
{
    public class CampaignDescriptionPopEdit : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Raised only after a successful PUT, so the parent reloads only data that was actually
        /// saved.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Starts as an empty Campaign so the EditForm has a model before the first load;
        /// ShowEditor replaces the whole object rather than updating its fields.
        /// </summary>
        private Campaign campaign = new Campaign();
        /// <summary>
        /// Keeps the full description row hidden; ShowEditor resets it to true on each load, and
        /// only an invalid submit sets it to false.
        /// </summary>
        private bool editHidden = true;
        /// <summary>
        /// Drives the dialog's Visible parameter and is written back through VisibleChanged, so the
        /// close icon also hides the dialog.
        /// </summary>
        private bool IsVisible;
        private string textToAdd;
        /// <summary>
        /// An empty id skips the reset and the fetch, so the dialog reopens on whatever campaign
        /// was last loaded, including unsaved edits. StateHasChanged is needed because a parent
        /// calls this method, not an event inside this component.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                editHidden = true;
                textToAdd = null;
                CampaignId = id;

                // Only the URL is upper-cased; CampaignId keeps the casing the caller passed in.
                Campaign temCampaign = await Http.GetFromJsonAsync<Campaign>("/api/campaigns/" + CampaignId.ToUpper());

                campaign = temCampaign;
            }

            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// An empty value makes ValidSubmit close the dialog without saving.
        /// </summary>
        public string CampaignId { get; set; }

        /// <summary>
        /// Passed as raw HTML attributes so the full description box shows 20 rows.
        /// </summary>
        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {
            { "rows", "20" }
        };

        /// <summary>
        /// Puts the pending text on its own line above the existing description, for example "Call
        /// back" and "Met client" give "Call back", a line break, then "Met client". Clearing
        /// textToAdd empties the box so the same text is not prepended again.
        /// </summary>
        protected void textChanged()
        {
            campaign.Description = textToAdd + Environment.NewLine + campaign.Description;
            textToAdd = null;
        }

        /// <summary>
        /// Shows the description row so the ValidationMessage for Description becomes visible.
        /// </summary>
        private void InvalidFormSubmitted(EditContext editContext)
        {
            editHidden = false;
        }

        /// <summary>
        /// The PUT targets campaign.ID from the loaded object, not CampaignId.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (CampaignId != "")
            {
                var response = await Http.PutAsJsonAsync($"/api/campaigns/{campaign.ID}", campaign);
                if (!response.IsSuccessStatusCode)
                {
                    // Not saved: the parent is not notified and the dialog stays open.
                    return;
                }
                // The parent is notified before the dialog hides.
                await DataChanged.InvokeAsync();
            }
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Edits stay in the campaign object and are dropped only when ShowEditor reloads with a
        /// non-empty id.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// The sequence numbers are fixed constants so Blazor's diffing can match each frame to the
        /// same frame across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", (object)"600px");
            builder.AddAttribute(2, "MinHeight", (object)"200px");
            builder.AddAttribute(3, "AllowDragging", (object)true);
            builder.AddAttribute(4, "IsModal", (object)true);
            builder.AddAttribute(5, "ShowCloseIcon", (object)true);
            builder.AddAttribute(6, "Visible", (object)IsVisible);
            // Keeps IsVisible in step when the dialog closes itself, for example through the close
            // icon.
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsVisible = value; }));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(9);
                dialog.AddAttribute(10, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(11, Loc["Description"].Value);
                }));
                dialog.AddAttribute(12, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditForm>(13);
                    content.AddAttribute(14, "Model", (object)campaign);
                    // Runs only after the DataAnnotationsValidator finds the model valid.
                    content.AddAttribute(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
                    content.AddAttribute(16, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidFormSubmitted));
                    content.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<DataAnnotationsValidator>(18);
                        form.CloseComponent();
                        form.AddMarkupContent(19, "\n                ");

                        form.OpenElement(20, "div");
                        form.AddAttribute(21, "class", "row");
                        form.OpenElement(22, "div");
                        form.AddAttribute(23, "class", "col-xl-12 col-lg-12");
                        form.OpenElement(24, "div");
                        form.AddAttribute(25, "class", "form-group form-group-narrow");
                        form.OpenElement(26, "label");
                        form.AddAttribute(27, "class", "control-label control-label-narrow");
                        form.AddContent(28, Loc["Text to add"].Value);
                        form.CloseElement();
                        form.AddMarkupContent(29, "\n                            ");
                        form.OpenComponent<SfTextBox>(30);
                        form.AddAttribute(31, "Multiline", (object)true);
                        // textChanged does the prepending; ValueChanged keeps textToAdd current so
                        // that textChanged reads what was typed.
                        form.AddAttribute(32, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, textChanged));
                        form.AddAttribute(33, "Value", (object)textToAdd);
                        form.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { textToAdd = value; }));
                        // Two-way binding needs this expression to identify the bound field for
                        // the edit context.
                        form.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => textToAdd));
                        form.CloseComponent();
                        form.CloseElement();
                        form.CloseElement();
                        form.CloseElement();
                        form.AddMarkupContent(36, "\n                ");

                        form.OpenElement(37, "div");
                        form.AddAttribute(38, "class", "row");
                        // When editHidden is false, Blazor leaves out the hidden attribute and the
                        // row is shown.
                        form.AddAttribute(39, "hidden", editHidden);
                        form.OpenElement(40, "div");
                        form.AddAttribute(41, "class", "col-xl-12 col-lg-12");
                        form.OpenElement(42, "div");
                        form.AddAttribute(43, "class", "form-group form-group-narrow");
                        form.OpenElement(44, "label");
                        form.AddAttribute(45, "class", "control-label control-label-narrow");
                        form.AddContent(46, Loc["All Descrition Text"].Value);
                        form.AddContent(47, "\"");
                        form.CloseElement();
                        form.AddMarkupContent(48, "\n                            ");
                        form.OpenComponent<SfTextBox>(49);
                        form.AddAttribute(50, "Multiline", (object)true);
                        form.AddAttribute(51, "HtmlAttributes", (object)htmlAttribute);
                        form.AddAttribute(52, "Value", (object)campaign.Description);
                        // Direct edits to the full description change the model that is saved.
                        form.AddAttribute(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { campaign.Description = value; }));
                        form.AddAttribute(54, "ValueExpression", (Expression<Func<string>>)(() => campaign.Description));
                        form.CloseComponent();
                        form.AddMarkupContent(55, "\n                            ");
                        form.OpenComponent<ValidationMessage<string>>(56);
                        // Ties the message to Description, so annotation errors on that property
                        // show under this box.
                        form.AddAttribute(57, "For", (Expression<Func<string>>)(() => campaign.Description));
                        form.CloseComponent();
                        form.CloseElement();
                        form.CloseElement();
                        form.CloseElement();
                        form.AddMarkupContent(58, "\n                ");

                        form.OpenElement(59, "div");
                        form.AddAttribute(60, "class", "form-inline");
                        form.OpenElement(61, "input");
                        // A submit input submits the EditForm, which runs validation and then
                        // calls ValidSubmit or InvalidFormSubmitted.
                        form.AddAttribute(62, "type", "submit");
                        form.AddAttribute(63, "value", Loc["Save"].Value);
                        form.AddAttribute(64, "class", "btn btn-success");
                        form.CloseElement();
                        form.AddMarkupContent(65, "\n                    ");
                        form.OpenElement(66, "input");
                        // Type "button" keeps Cancel from submitting the form, so it closes the
                        // dialog without validating or saving.
                        form.AddAttribute(67, "type", "button");
                        form.AddAttribute(68, "value", Loc["Cancel"].Value);
                        form.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                        form.AddAttribute(70, "class", "btn btn-secondary");
                        form.CloseElement();
                        form.CloseElement();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(71, "\n\n");
            // Defines the narrow form-group and label classes used by the rows above.
            builder.AddMarkupContent(72, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n</style>");
        }
    }
}
