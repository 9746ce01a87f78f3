/*
 * Provides a modal dialog that creates, edits or deletes one campaign accept reason through the
 * /api/campaignacceptreasons endpoint. A parent calls ShowEditor with a record id or "new". That
 * call fills the two fields the later handlers share, CampaignAcceptReasonId and
 * campaignAcceptReason, and then opens the dialog. A valid form submit then PUTs or POSTs the
 * bound object, and the Delete button asks for confirmation before sending a DELETE. Each change
 * that goes through raises DataChanged before the dialog hides, and the inputs write typed edits
 * straight into campaignAcceptReason.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using BlazorDialog;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.CampaignAcceptReasonSetup
{
    public class AcceptReasonEditDlg : ComponentBase
    {
        /// <summary>
        /// Raised after a successful save or after a delete so the owner can reload its data; it is
        /// awaited before the dialog hides.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }
        [Inject]
        IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        [Inject]
        IBlazorDialogService dialogService { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        SELVANO.Client.Services.AppData appData { get; set; }

        /// <summary>
        /// The record bound to the form; ShowEditor replaces it with the fetched or a blank
        /// instance, and the input bindings write into it directly.
        /// </summary>
        CampaignAcceptReason campaignAcceptReason = new CampaignAcceptReason();
        /// <summary>
        /// Holds either "new" or the record key; ValidSubmit and deleteAcceptReason branch on it,
        /// so they rely on ShowEditor having set it first.
        /// </summary>
        public string CampaignAcceptReasonId { get; set; }
        private bool IsVisible;
        [Inject]
        private HttpClient Http { get; set; }

        public async Task ShowEditor(string id)
        {
            // The literal "new" marks a record to be created; any other value is treated as an
            // existing key, e.g. id "ab12" sends the GET to /api/campaignacceptreasons/AB12.
            if (id != "new")
            {
                CampaignAcceptReasonId = id;
                campaignAcceptReason = await Http.GetFromJsonAsync<CampaignAcceptReason>("/api/campaignacceptreasons/" + CampaignAcceptReasonId.ToUpper());
            }
            else
            {
                CampaignAcceptReasonId = id;
                campaignAcceptReason = new CampaignAcceptReason();
            }
            // Marks the dialog visible and requests a re-render so it opens with the loaded or
            // blank record bound to the form.
            IsVisible = true;
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            // Existing records go through PUT to the keyed URL and new ones through POST to the
            // collection; on a non-success status the method returns early, so the dialog stays
            // open with the user's input and DataChanged is not raised.
            if (CampaignAcceptReasonId != "new")
            {
                if (!(await Http.PutAsJsonAsync("/api/campaignacceptreasons/" + CampaignAcceptReasonId.ToUpper(), campaignAcceptReason)).IsSuccessStatusCode) return;
                await DataChanged.InvokeAsync();
            }
            else
            {
                var url = $"api/campaignacceptreasons";
                if (!(await Http.PostAsJsonAsync(url, campaignAcceptReason)).IsSuccessStatusCode) return;
                await DataChanged.InvokeAsync();
            }

            // Reached only when the request succeeded, so the dialog closes after the owner has
            // been told to reload.
            IsVisible = false;
            this.StateHasChanged();
        }

        protected async Task deleteAcceptReason()
        {
            // A record that has not been saved yet has nothing to delete, so while the id is "new"
            // the button does nothing.
            if (CampaignAcceptReasonId != "new")
            {
                // The confirm dialog gets one string: the localized question with the reason in
                // quotes, then a semicolon and the localized Confirm label; only a result of
                // exactly "ok" continues, and any other answer leaves the record and dialog as
                // they are.
                string result = await dialogService.ShowDialog<string>("confirm-dialog", $"{Loc["Areyousureyouwanttodelete"]} '{campaignAcceptReason.Reason}'?;{Loc["Confirm"]}");
                if (result != "ok")
                    return;

                await Http.DeleteAsync("/api/campaignacceptreasons/" + CampaignAcceptReasonId.ToUpper());
                await DataChanged.InvokeAsync();

                IsVisible = false;
            }
        }

        /// <summary>
        /// Closes without any request; edits typed so far stay only in campaignAcceptReason, which
        /// the next ShowEditor call replaces.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// The numbers passed to each builder call are sequence numbers that Blazor's diffing uses
        /// to match frames between renders, so each must stay constant for its call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "600px");
            builder.AddAttribute(2, "MinHeight", "200px");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "ShowCloseIcon", true);
            builder.AddAttribute(6, "Visible", IsVisible);
            // Two-way binding of visibility: when the dialog closes itself, for example through
            // its close icon, the new value flows back into IsVisible so the next render does not
            // reopen it.
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(8, "ChildContent", new RenderFragment(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(9);
                dialogBuilder.AddAttribute(10, "Header", new RenderFragment(headerBuilder =>
                {
                    headerBuilder.AddContent(11, Loc["AcceptReason"].Value);
                }));
                dialogBuilder.AddAttribute(12, "Content", new RenderFragment(contentBuilder =>
                {
                    contentBuilder.OpenComponent<EditForm>(13);
                    // The form model is the current campaignAcceptReason; after ShowEditor swaps
                    // in another instance, the EditForm receives that object on the next render.
                    contentBuilder.AddAttribute(14, "Model", campaignAcceptReason);
                    contentBuilder.AddAttribute(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
                    contentBuilder.AddAttribute(16, "ChildContent", new RenderFragment<EditContext>(context => formBuilder =>
                    {
                        // Validates the model against its data-annotation attributes, so
                        // OnValidSubmit fires only when they pass, and ValidationSummary lists the
                        // errors.
                        formBuilder.OpenComponent<DataAnnotationsValidator>(17);
                        formBuilder.CloseComponent();
                        formBuilder.OpenComponent<ValidationSummary>(19);
                        formBuilder.CloseComponent();

                        formBuilder.OpenElement(21, "div");
                        formBuilder.AddAttribute(22, "class", "row");
                        formBuilder.OpenElement(23, "div");
                        formBuilder.AddAttribute(24, "class", "col-xl-12 col-lg-12");

                        formBuilder.OpenElement(25, "div");
                        formBuilder.AddAttribute(26, "class", "form-group form-group-narrow");
                        formBuilder.OpenElement(27, "label");
                        formBuilder.AddAttribute(28, "for", "name");
                        formBuilder.AddAttribute(29, "class", "control-label control-label-narrow");
                        formBuilder.AddContent(30, Loc["AcceptReason"].Value);
                        formBuilder.CloseElement();
                        formBuilder.OpenComponent<InputText>(32);
                        formBuilder.AddAttribute(33, "id", "name");
                        formBuilder.AddAttribute(34, "class", "form-control");
                        formBuilder.AddAttribute(35, "Value", campaignAcceptReason.Reason);
                        formBuilder.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => campaignAcceptReason.Reason = value));
                        // ValueExpression tells the EditContext which field this input edits, so
                        // validation state attaches to Reason; the same expression feeds the
                        // ValidationMessage below.
                        formBuilder.AddAttribute(37, "ValueExpression", (Expression<Func<string>>)(() => campaignAcceptReason.Reason));
                        formBuilder.CloseComponent();
                        formBuilder.OpenComponent<ValidationMessage<string>>(39);
                        formBuilder.AddAttribute(40, "For", (Expression<Func<string>>)(() => campaignAcceptReason.Reason));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();

                        formBuilder.OpenElement(42, "div");
                        formBuilder.AddAttribute(43, "class", "form-group form-group-narrow");
                        formBuilder.OpenElement(44, "label");
                        formBuilder.AddAttribute(45, "for", "name");
                        formBuilder.AddAttribute(46, "class", "control-label control-label-narrow");
                        formBuilder.AddContent(47, Loc["Description"].Value);
                        formBuilder.CloseElement();
                        formBuilder.OpenComponent<InputText>(49);
                        formBuilder.AddAttribute(50, "id", "name");
                        formBuilder.AddAttribute(51, "class", "form-control");
                        formBuilder.AddAttribute(52, "Value", campaignAcceptReason.Description);
                        formBuilder.AddAttribute(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => campaignAcceptReason.Description = value));
                        formBuilder.AddAttribute(54, "ValueExpression", (Expression<Func<string>>)(() => campaignAcceptReason.Description));
                        formBuilder.CloseComponent();
                        formBuilder.OpenComponent<ValidationMessage<string>>(56);
                        formBuilder.AddAttribute(57, "For", (Expression<Func<string>>)(() => campaignAcceptReason.Description));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();

                        formBuilder.CloseElement();
                        formBuilder.CloseElement();

                        formBuilder.OpenElement(59, "div");
                        formBuilder.AddAttribute(60, "class", "form-inline");
                        formBuilder.OpenElement(61, "input");
                        // The only submit-type button, so clicking it runs validation and then
                        // ValidSubmit; Delete and Cancel are plain buttons and skip validation.
                        formBuilder.AddAttribute(62, "type", "submit");
                        formBuilder.AddAttribute(63, "value", Loc["Save"].Value);
                        formBuilder.AddAttribute(64, "class", "btn btn-success");
                        formBuilder.CloseElement();
                        formBuilder.OpenElement(66, "input");
                        formBuilder.AddAttribute(67, "type", "button");
                        formBuilder.AddAttribute(68, "value", Loc["Delete"].Value);
                        formBuilder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteAcceptReason));
                        formBuilder.AddAttribute(70, "class", "btn btn-warning");
                        formBuilder.CloseElement();
                        formBuilder.OpenElement(72, "input");
                        formBuilder.AddAttribute(73, "type", "button");
                        formBuilder.AddAttribute(74, "value", Loc["Cancel"].Value);
                        formBuilder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                        formBuilder.AddAttribute(76, "class", "btn btn-secondary");
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                    }));
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Emitted after the dialog as a style element defining the narrow form-group and label
            // classes used by the form above.
            builder.AddMarkupContent(78, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n</style>");
        }
    }
}
