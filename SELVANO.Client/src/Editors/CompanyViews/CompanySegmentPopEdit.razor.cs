/*
 * A Blazor modal for editing one company's segment fields: primary and secondary relation, VAT,
 * finance and other keys, KAM employee and lead source. A parent calls ShowEditor, which loads the
 * company and, if the shared AppData service holds none yet, the relation list, then opens the
 * modal. ValidSubmit sends the edited company back with a PUT and raises DataChanged when the call
 * succeeds. Visibility comes from two string properties that BuildRenderTree writes into the
 * modal's class and style. The markup is built by hand, and the helper methods each take a block
 * of render sequence numbers.
 */
using SELVANO.Shared.Models;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using System;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    [Authorize(Roles = "User")]
    public class CompanySegmentPopEdit : ComponentBase
    {

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private Microsoft.AspNetCore.Components.NavigationManager? navigationManager { get; set; }
        [Inject]
        private SELVANO.Client.Services.AppData? appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Starts as an empty Company so the EditForm has a model before ShowEditor loads one.
        /// BuildFormContent reads its members without null checks.
        /// </summary>
        private Company? company = new Company();
        private bool IsLoadingSave;
        [Parameter]
        public EventCallback DataChanged { get; set; }
        /// <summary>
        /// Set by ShowEditor. ValidSubmit only sends a PUT when this is not the empty string.
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// ModalDisplay goes into the modal's inline style and ModalClass into its class list next
        /// to "fade". OpenModal and CloseModal change the two in opposite orders.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";
        private bool IsVisible { get; set; }
        public async Task ShowEditor(string id)
        {

            // An empty id skips all loading, so the modal opens on whatever company is already
            // held.
            if (id != "")
            {
                CompanyId = id;
                // Replaces the bound model with the server's copy of the company.
                company = await Http.GetFromJsonAsync<Company>("/api/Companies/{" + CompanyId + "}");
                // The relation list is fetched only while the shared cache is null and is kept in
                // AppData afterwards. AddRelationSelect builds its options from this cache, so
                // without it both relation selects render empty.
                if (appData.RelationsCache == null)
                    appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }

            await OpenModal();
            StateHasChanged();
        }
        public async Task OpenModal()
        {
            // Display is set first and the "show" class only after a 100 ms pause, so the two
            // changes are not made in the same step.
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
        public async Task CloseModal()
        {
            // Reverse of OpenModal: "show" is removed first, and the element keeps its display for
            // 250 ms before it is hidden.
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }
        protected async Task ValidSubmit()
        {
            // While this is true, BuildFormContent renders a spinner in place of the Save caption.
            IsLoadingSave = true;
            if (CompanyId != "")
            {
                // The URL is built from the loaded company's ID rather than from CompanyId.
                var response = await Http.PutAsJsonAsync($"/api/Companies/{company.ID}", company);
                if (!response.IsSuccessStatusCode)
                {
                    // The modal stays open with the edits so the user can try again.
                    IsLoadingSave = false;
                    StateHasChanged();
                    return;
                }
                // Raised only after a successful PUT, so the parent is told about changes the
                // server has accepted.
                await DataChanged.InvokeAsync();
            }
            IsLoadingSave = false;
            await CloseModal();
            StateHasChanged();
        }

        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// The sequence numbers here are fixed literals. The renderer matches elements between
        /// renders by these numbers, so each call site must keep the same number. The form body is
        /// drawn by BuildFormContent, whose numbers start at 32.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n\n");
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(1);
            builder.CloseComponent();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(5, "id", "addNewCCModal");
            builder.AddAttribute(6, "tabindex", "-1");
            builder.AddAttribute(7, "aria-hidden", "true");
            builder.AddAttribute(8, "style", "--bs-modal-width:1000px;display:" + ModalDisplay);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "modal-content p-3 p-md-2");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "modal-header");
            builder.OpenElement(15, "h4");
            builder.AddAttribute(16, "class", "modal-title");
            builder.AddAttribute(17, "id", "backDropModalTitle");
            builder.AddContent(18, Loc["Segment Information"].Value);
            builder.CloseElement();
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn-close");
            // The header close button goes straight to CloseModal, like Cancel. Edits stay in the
            // company object until ShowEditor reloads it.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(24, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(28);
            // When ShowEditor swaps in a new company object, EditForm receives a new Model and
            // builds a fresh EditContext for it.
            builder.AddAttribute(29, "Model", company);
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext handed to the fragment is not used. The fields bind through lambdas
            // over the company field instead.
            builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Number 190 lies above every number used by BuildFormContent, whose last is 188.
            builder.AddMarkupContent(190, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Lays out the validator, five helper-built fields, the KAM picker, the lead source combo
        /// box and the footer buttons in one row.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(32);
            builder.CloseComponent();
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "row mt-0");

            // Each relation select uses 22 numbers (sequence to sequence + 21). The block for
            // "primrel" is 36–57, which leaves 59 free for "secrel" (59–80). Any new field must
            // fit between existing blocks.
            AddRelationSelect(builder, 36, "primrel", company.RelationPrim, value => company.RelationPrim = value, () => company.RelationPrim, "PrimRelation");
            AddRelationSelect(builder, 59, "secrel", company.RelationSec, value => company.RelationSec = value, () => company.RelationSec, "SecRelation");
            // Each text input uses 17 numbers (sequence to sequence + 16). For example, VAT takes
            // 82–98, Finance# takes 100–116 and Other# takes 118–134, so the KAM block can start
            // at 136.
            AddTextInput(builder, 82, "VAT", company.VAT, value => company.VAT = value, () => company.VAT);
            AddTextInput(builder, 100, "Finance#", company.FinanceKey, value => company.FinanceKey = value, () => company.FinanceKey);
            AddTextInput(builder, 118, "Other#", company.OtherKey, value => company.OtherKey = value, () => company.OtherKey);

            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "col-md-6 pb-4");
            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "form-floating form-floating-outline");
            builder.OpenComponent<SELVANO.Client.Pages.Selectors.EmployeePick>(140);
            // If the company has no loaded KAMNavigation, the picker receives a null name.
            builder.AddAttribute(141, "EmployeeFullName", company.KAMNavigation?.FullName);
            builder.AddAttribute(142, "LabelName", Loc["KAM"].Value);
            builder.AddAttribute(143, "EmployeeId", company.KAM);
            // Only the KAM id is written back. KAMNavigation keeps its old value until the company
            // is reloaded.
            builder.AddAttribute(144, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => company.KAM = value));
            builder.CloseComponent();
            AddValidationMessage<Guid?>(builder, 146, () => company.KAM);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "col-md-6 pb-4");
            builder.OpenElement(151, "div");
            builder.AddAttribute(152, "class", "form-floating form-floating-outline");
            builder.OpenComponent<SfComboBox<Guid?, LeadSource>>(153);
            builder.AddAttribute(154, "CssClass", "select2 form-select");
            builder.AddAttribute(155, "PopupWidth", "100%");
            builder.AddAttribute(156, "PopupHeight", "230px");
            builder.AddAttribute(157, "Autofill", true);
            builder.AddAttribute(158, "Placeholder", "<select Leadsource>");
            // The lead source list is read from AppData as it is and is not loaded in this
            // component. The field settings below map each item's "name" to the display text and
            // "id" to the bound Guid.
            builder.AddAttribute(159, "DataSource", (IEnumerable<LeadSource>)appData.LeadSourceCache);
            builder.AddAttribute(160, "Value", company.Leadsource);
            builder.AddAttribute(161, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => company.Leadsource = value));
            // The ValueExpression lets the ValidationMessage below find the same Leadsource field
            // in the form's validation state.
            builder.AddAttribute(162, "ValueExpression", (Expression<Func<Guid?>>)(() => company.Leadsource));
            builder.AddAttribute(163, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<ComboBoxFieldSettings>(164);
                comboBuilder.AddAttribute(165, "Text", "name");
                comboBuilder.AddAttribute(166, "Value", "id");
                comboBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenElement(168, "label");
            builder.AddAttribute(169, "class", "control-label control-label-narrow");
            builder.AddContent(170, Loc["LeadSource"].Value);
            builder.CloseElement();
            AddValidationMessage<Guid?>(builder, 172, () => company.Leadsource);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "class", "modal-footer px-0");
            builder.OpenElement(177, "button");
            builder.AddAttribute(178, "type", "submit");
            builder.AddAttribute(179, "class", "btn btn-primary");
            // Shown while ValidSubmit waits on the PUT. The button stays a submit button, so
            // nothing here blocks a second click.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(180, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(181, "div");
                builder.AddContent(182, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(184, "button");
            builder.AddAttribute(185, "type", "button");
            builder.AddAttribute(186, "class", "btn btn-outline-secondary");
            builder.AddAttribute(187, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(188, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders an InputSelect bound to one Guid? member, with its floating label and validation
        /// message. The value, setter and expression passed in must all point at the same member.
        /// </summary>
        private void AddRelationSelect(RenderTreeBuilder builder, int sequence, string id, Guid? value, Action<Guid?> setValue, Expression<Func<Guid?>> valueExpression, string labelKey)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "col-md-6 pb-4");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputSelect<Guid?>>(sequence + 4);
            builder.AddAttribute(sequence + 5, "id", id);
            builder.AddAttribute(sequence + 6, "class", "select2 form-select");
            builder.AddAttribute(sequence + 7, "Value", value);
            builder.AddAttribute(sequence + 8, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, setValue));
            builder.AddAttribute(sequence + 9, "ValueExpression", valueExpression);
            builder.AddAttribute(sequence + 10, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                // With no cached relations the select renders with no options, and the current
                // value is not shown.
                if (appData.RelationsCache != null)
                {
                    foreach (Relation relation in appData.RelationsCache)
                    {
                        // Reusing the same numbers inside the loop is allowed because each pass
                        // builds the same shape. The renderer tells the options apart by their
                        // position.
                        optionBuilder.OpenElement(sequence + 11, "option");
                        optionBuilder.AddAttribute(sequence + 12, "value", relation.Id);
                        optionBuilder.AddContent(sequence + 13, relation.Name);
                        optionBuilder.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(sequence + 15, "label");
            builder.AddAttribute(sequence + 16, "for", id);
            builder.AddAttribute(sequence + 17, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 18, Loc[labelKey].Value);
            builder.CloseElement();
            // Uses sequence + 20 and + 21, which is the top of this helper's 22-number block.
            AddValidationMessage(builder, sequence + 20, valueExpression);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Same layout as AddRelationSelect but with an InputText. The label key also serves as the
        /// placeholder, and the "form-floating" wrapper uses that placeholder.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string labelKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "col-md-6 pb-4");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(sequence + 4);
            builder.AddAttribute(sequence + 5, "class", "form-control");
            builder.AddAttribute(sequence + 6, "placeholder", Loc[labelKey].Value);
            builder.AddAttribute(sequence + 7, "Value", value);
            builder.AddAttribute(sequence + 8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.OpenElement(sequence + 11, "label");
            builder.AddAttribute(sequence + 12, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 13, Loc[labelKey].Value);
            builder.CloseElement();
            AddValidationMessage(builder, sequence + 15, valueExpression);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence and sequence + 1, so callers must leave two numbers free at the spot they
        /// pass. The expression ties the message to the field's entry in the form's validation
        /// state.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", valueExpression);
            builder.CloseComponent();
        }
    }

}
