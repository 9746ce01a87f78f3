/*
 * Blazor modal component that edits a project's user-defined field values. ShowEditor loads the
 * custom field definitions placed on projects and the project's ProjectUdef record, creating the
 * record on the server when the first fetch fails. It pairs definitions and stored values into
 * Field entries, then opens the modal with a two-step show animation. BuildRenderTree and
 * BuildFormContent render one input per definition, bound to those entries, so edits land in
 * projectCustomFieldsWithValues. ValidSubmit copies the entries back onto ProjectUdef by
 * reflection, saves with PUT and falls back to POST, notifies the parent on success, and closes
 * the modal.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    [Authorize(Roles = "User")]
    public class ProjectAdditionalPopEdit: ComponentBase
    {
        private bool IsVisible;

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { set; get; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Serves both as the EditForm model and as the helper whose GetUdefValues pairs
        /// definitions with stored values; the inputs themselves bind to entries in
        /// projectCustomFieldsWithValues, not to this object.
        /// </summary>
        private SELVANO.Shared.Models.Field fields = new SELVANO.Shared.Models.Field();

        /// <summary>
        /// Custom field definitions whose FieldPlacement is "Projekt"; stays null until ShowEditor
        /// loads them, and BuildFormContent renders no inputs while it is null.
        /// </summary>
        private List<CustomFields> ProjectCustomFields;

        /// <summary>
        /// The project's stored record of user-defined values; ValidSubmit writes onto it by
        /// property name before sending it back to the API.
        /// </summary>
        private ProjectUdef projectUdefValues;

        /// <summary>
        /// Working copies of each field's value; reset at the start of every ShowEditor call and
        /// edited in place by the rendered inputs.
        /// </summary>
        private List<SELVANO.Shared.Models.Field> projectCustomFieldsWithValues;

        /// <summary>
        /// Concatenated into the outer div's inline style; OpenModal and CloseModal switch it
        /// between shown and hidden.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        /// <summary>
        /// Either empty or "show"; set separately from ModalDisplay so the CSS fade has an already
        /// displayed element to animate.
        /// </summary>
        private string ModalClass { get; set; } = "";
        /// <summary>
        /// True while ValidSubmit runs; BuildFormContent swaps the Save label for a spinner while
        /// it is set.
        /// </summary>
        private bool IsLoadingBasicSave;

        /// <summary>
        /// Raised after a successful save so the parent can refresh its data.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { set; get; }

        /// <summary>
        /// Set by ShowEditor and used in the API paths; it has no Parameter attribute, so callers
        /// supply the id through ShowEditor.
        /// </summary>
        public string ProjectId { set; get; }

        /// <summary>
        /// Loads the data for one project and then opens the modal. With an empty id nothing is
        /// fetched and the modal opens with an empty value list.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            projectCustomFieldsWithValues = new List<SELVANO.Shared.Models.Field>();
            if (id != "")
            {
                ProjectId = id;
                // Fetches every definition; only those placed on projects are kept for this
                // editor.
                var customProps = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (customProps != null)
                {
                    ProjectCustomFields = customProps.Where(field => field.FieldPlacement == "Projekt")
                                .ToList(); ;
                }
                // GetFromJsonAsync throws when the response status is not a success, which sends
                // control to the catch block.
                try
                {
                    var myudef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + ProjectId);
                    if (myudef != null)
                    {
                        projectUdefValues = myudef;
                        projectCustomFieldsWithValues = fields.GetUdefValues<ProjectUdef>(projectUdefValues, ProjectCustomFields);
                    }
                }
                catch
                {
                    // Treats any failure of the first fetch as a missing record: posts an empty
                    // ProjectUdef for this project and fetches again. Guid.Parse throws if the id
                    // is not a GUID, and an exception here leaves ShowEditor without opening the
                    // modal.
                    var addudef = new ProjectUdef();
                    addudef.ProjectId = Guid.Parse(ProjectId);
                    await Http.PostAsJsonAsync<ProjectUdef>("api/projectudef", addudef);
                    var myudef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + ProjectId);
                    if (myudef != null)
                    {
                        projectUdefValues = myudef;
                        projectCustomFieldsWithValues = fields.GetUdefValues<ProjectUdef>(projectUdefValues, ProjectCustomFields);
                    }
                }
                

            }
            // Opens only after loading finishes, so the first visible render already has the
            // fields.
            await OpenModal();
            StateHasChanged();
        }

        /// <summary>
        /// Handler for the EditForm's OnValidSubmit; runs only after the form's validation passes.
        /// </summary>
        protected async Task ValidSubmit()
        {
            IsLoadingBasicSave = true;
            // Skips saving when ProjectId is the empty string, but still resets the spinner and
            // closes the modal.
            if (ProjectId != "")
            {
                PropertyInfo propertyInfo;
                foreach (var field in projectCustomFieldsWithValues)
                {
                    // UdefFieldType names a property on ProjectUdef; a field that names no such
                    // property is skipped.
                    propertyInfo = projectUdefValues.GetType().GetProperty(field.UdefFieldType);
                    if (propertyInfo != null)
                    {
                        // String-typed fields with no text are saved as "" so they take the string
                        // branch below instead of falling through to the numeric checks.
                        if (field.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(field.UdefValueString))
                        {
                            field.UdefValueString = "";
                        }
                        // The first non-null of the string, int, float and date values wins, in
                        // that order; a field with all four null leaves the property unchanged.
                        // For example, a field with a null string and UdefValueInt 5 sets its
                        // property to 5.
                        if (field.UdefValueString != null)
                        {
                            propertyInfo.SetValue(projectUdefValues, field.UdefValueString);
                        }
                        else if (field.UdefValueInt != null)
                        {
                            propertyInfo.SetValue(projectUdefValues, field.UdefValueInt);
                        }
                        else if (field.UdefValueFloat != null)
                        {
                            propertyInfo.SetValue(projectUdefValues, field.UdefValueFloat);
                        }
                        else if (field.UdefValueDateTime != null)
                        {
                            propertyInfo.SetValue(projectUdefValues, field.UdefValueDateTime);
                        }
                        
                    }
                }
                // Tries an update first; any non-success response falls back to creating the
                // record with POST.
                var response = await Http.PutAsJsonAsync<ProjectUdef>("/api/projectudef/{"+ProjectId+"}", projectUdefValues);
                if (!response.IsSuccessStatusCode)
                    response = await Http.PostAsJsonAsync<ProjectUdef>("/api/projectudef", projectUdefValues);

                // The parent is notified only when the last request succeeded; a failed save still
                // closes the modal, with no message shown.
                if (response.IsSuccessStatusCode)
                    await DataChanged.InvokeAsync();
            }

            IsLoadingBasicSave = false;
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// Closes without saving; edits stay in projectCustomFieldsWithValues until the next
        /// ShowEditor call rebuilds the list.
        /// </summary>
        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// Removes the show class first, waits 250 ms for the fade-out, then hides the element.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Displays the element and renders, then adds show after 100 ms; doing both in one render
        /// would skip the fade-in, because the transition needs an element that is already
        /// displayed.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// Hand-built render tree; each call site has a fixed sequence number so the renderer can
        /// match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n\n");
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(1);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(5, "id", "addNewCCModal");
            builder.AddAttribute(6, "tabindex", "-1");
            builder.AddAttribute(7, "aria-hidden", "true");
            builder.AddAttribute(8, "style", "--bs-modal-width:600px;display:" + ModalDisplay);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "modal-content p-3 p-md-2");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "modal-header");
            builder.OpenElement(15, "h4");
            builder.AddAttribute(16, "class", "modal-title");
            builder.AddAttribute(17, "id", "backDropModalTitle");
            builder.AddContent(18, Loc["Additional Information"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn-close");
            // The header's close button hides the modal without saving, the same as Cancel.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(24, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(28);
            builder.AddAttribute(29, "Model", fields);
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the form body comes from BuildFormContent.
            builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\n\n");
            builder.AddMarkupContent(33, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n    .top {\n        margin-top: 15px\n    }\n</style>");
        }

        /// <summary>
        /// Renders one floating input per project definition, followed by the Save and Cancel
        /// buttons.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");
            builder.OpenComponent<ValidationSummary>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mt-0");
            if (ProjectCustomFields != null)
            {
                foreach (var field in ProjectCustomFields)
                {
                    // Matches the definition to its working value by name; null when GetUdefValues
                    // produced no entry with that name.
                    var value = projectCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == field.FieldName);
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "col-md-12 pb-4");
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "form-floating form-floating-outline");
                    if (value != null)
                    {
                        // FieldType is tested by prefix; a definition of any other type gets an
                        // empty wrapper.
                        if (field.FieldType.StartsWith("String"))
                        {
                            // Each branch opens its own region so the helper's sequence numbers,
                            // which restart at 0, stay apart from the surrounding ones.
                            builder.OpenRegion(10);
                            RenderTextInput(builder, field, value, "FieldName1");
                            builder.CloseRegion();
                        }
                        else if (field.FieldType.StartsWith("Int"))
                        {
                            builder.OpenRegion(11);
                            // Binds the input to the entry's UdefValueInt, while the validation
                            // message points at Int01 on the stored record.
                            RenderNumberInput<int?>(builder, field, "FieldName2", value.UdefValueInt, newValue => value.UdefValueInt = newValue, () => value.UdefValueInt, () => projectUdefValues.Int01);
                            builder.CloseRegion();
                        }
                        else if (field.FieldType.StartsWith("Float"))
                        {
                            builder.OpenRegion(12);
                            RenderNumberInput<double?>(builder, field, "FieldName3", value.UdefValueFloat, newValue => value.UdefValueFloat = newValue, () => value.UdefValueFloat, () => projectUdefValues.Float01);
                            builder.CloseRegion();
                        }
                    }
                    else if (field.FieldType.StartsWith("String"))
                    {
                        builder.OpenRegion(13);
                        RenderTextInput(builder, field, value, "FieldName4");
                        builder.CloseRegion();
                    }
                    else if (field.FieldType.StartsWith("Int"))
                    {
                        builder.OpenRegion(14);
                        RenderNumberInput<int?>(builder, field, "FieldName5", value.UdefValueInt, newValue => value.UdefValueInt = newValue, () => value.UdefValueInt, () => projectUdefValues.Int01);
                        builder.CloseRegion();
                    }
                    else if (field.FieldType.StartsWith("Float"))
                    {
                        builder.OpenRegion(15);
                        RenderNumberInput<double?>(builder, field, "FieldName6", value.UdefValueFloat, newValue => value.UdefValueFloat = newValue, () => value.UdefValueFloat, () => projectUdefValues.Float01);
                        builder.CloseRegion();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "modal-footer px-0");
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "submit");
            builder.AddAttribute(21, "class", "btn btn-primary");
            // While a save is running, the button shows a fixed-size spinner instead of the
            // localized Save label.
            if (IsLoadingBasicSave)
            {
                builder.AddMarkupContent(22, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(23, "div");
                builder.AddContent(24, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n");
            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "type", "button");
            builder.AddAttribute(28, "class", "btn btn-outline-secondary");
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(30, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a text input bound to the entry's UdefValueString, followed by its label and a
        /// validation message.
        /// </summary>
        private void RenderTextInput(RenderTreeBuilder builder, CustomFields field, SELVANO.Shared.Models.Field value, string inputId)
        {
            builder.OpenComponent<InputText>(0);
            builder.AddAttribute(1, "id", inputId);
            builder.AddAttribute(2, "class", "form-control");
            // The definition's name doubles as the localization key for both the placeholder and
            // the label.
            builder.AddAttribute(3, "placeholder", Loc[field.FieldName].Value);
            builder.AddAttribute(4, "Value", value.UdefValueString);
            // Writes straight into the entry, so an edit is kept even before submit; the callback
            // also re-renders this component.
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, newValue => value.UdefValueString = newValue));
            builder.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => value.UdefValueString));
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\n");
            RenderLabel(builder, inputId, field.FieldName);
            builder.AddMarkupContent(9, "\n");
            builder.OpenComponent<ValidationMessage<string>>(10);
            // The validation message for every text input points at String01.
            builder.AddAttribute(11, "For", (Expression<Func<string>>)(() => projectUdefValues.String01));
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic number input used for int? and double? values: the caller supplies the current
        /// value, a setter, the binding expression and the expression the validation message points
        /// at.
        /// </summary>
        private void RenderNumberInput<TValue>(RenderTreeBuilder builder, CustomFields field, string inputId, TValue currentValue, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, Expression<Func<TValue>> validationFor)
        {
            builder.OpenComponent<InputNumber<TValue>>(0);
            builder.AddAttribute(1, "id", inputId);
            builder.AddAttribute(2, "class", "form-control");
            builder.AddAttribute(3, "placeholder", Loc[field.FieldName].Value);
            builder.AddAttribute(4, "Value", currentValue);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\n");
            RenderLabel(builder, inputId, field.FieldName);
            builder.AddMarkupContent(9, "\n");
            builder.OpenComponent<ValidationMessage<TValue>>(10);
            builder.AddAttribute(11, "For", validationFor);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wrapped in region 8, so its inner sequence numbers restart at 0 and it fits between the
        /// numbers 7 and 9 that both callers use around it.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, string inputId, string fieldName)
        {
            builder.OpenRegion(8);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", inputId);
            builder.AddAttribute(2, "class", "control-label control-label-narrow");
            builder.AddContent(3, Loc[fieldName].Value);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }

}
