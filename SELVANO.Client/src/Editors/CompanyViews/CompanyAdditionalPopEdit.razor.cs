/*
 * Shows a modal dialog for editing a company's additional custom fields and saves them back
 * through the HTTP API. ShowEditor must run first: it loads the field definitions and the
 * company's record of extra values, creating that record on the server if the first read fails,
 * then merges them into a list of Field entries and opens the dialog. The form inputs write
 * straight into those Field entries. ValidSubmit copies each entry onto the matching property of
 * the record by reflection, stores it with PUT (or POST if PUT fails) and raises DataChanged. The
 * markup is built by hand in BuildRenderTree with regions, so each helper numbers its own render
 * frames from zero.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Reflection;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    /// <summary>
    /// Render output comes entirely from the BuildRenderTree override below; the fields and helpers
    /// under it feed that tree.
    /// </summary>
    [Authorize(Roles = "User")]
    public class CompanyAdditionalPopEdit : ComponentBase
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject]private AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Parameter] public EventCallback DataChanged { get; set; }
        /// <summary>
        /// Set by ShowEditor; an empty string makes both ShowEditor and ValidSubmit skip all
        /// loading and saving.
        /// </summary>
        public string CompanyId {  get; set; }
        /// <summary>
        /// Together with ModalClass this drives the dialog: ModalDisplay goes into the inline style
        /// and ModalClass adds or removes the "show" class.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";
        private bool IsLoadingSave;
        /// <summary>
        /// One entry per loaded field with its current value; the input bindings edit these entries
        /// in place and ValidSubmit reads them back.
        /// </summary>
        List<Field> companyCustomFieldsWithValues { get; set; } = new List<Field>();
        private bool IsVisible { get; set; }
        /// <summary>
        /// Serves as the EditForm model and as the instance whose GetUdefValues builds the value
        /// list.
        /// </summary>
        private Field fields { get; set; } = new Field();

        /// <summary>
        /// Field definitions placed on the company; stays null until ShowEditor loads them, and
        /// BuildFormContent then renders no fields.
        /// </summary>
        private List<CustomFields> CompanyCustomFields {  get; set; }
        /// <summary>
        /// The server record that ValidSubmit fills by reflection and sends back.
        /// </summary>
        private CompanyUdef companyUdefValues { get; set; }

        /// <summary>
        /// The element is made visible first and the "show" class is added about 100 ms later, so
        /// the fade-in transition has a displayed element to run on.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// The reverse of OpenModal: the class is removed first, and after the 250 ms wait for the
        /// fade-out the element is hidden.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }
   
        /// <summary>
        /// Loads definitions and values for the given id and then opens the dialog; with an empty
        /// id it opens the dialog on whatever state is already held.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                CompanyId = id;
                var customfields= await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if(customfields != null)
                {                                     
                     // Only definitions whose placement is "Firma" belong on this dialog; if the
                     // request returns null the previous list is kept.
                     CompanyCustomFields = customfields.Where(field => field.FieldPlacement == "Firma").ToList();
                }

                // GetFromJsonAsync throws on a non-success status, so a company with no record yet
                // ends up in the catch branch.
                try
                {
                    var companyExtValues = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);
                    if(companyExtValues != null)
                    {
                        companyUdefValues = companyExtValues;
                        companyCustomFieldsWithValues = fields.GetUdefValues(companyUdefValues, CompanyCustomFields);
                    }
                }
                catch
                {
                    // Guid.Parse throws on a CompanyId that is not a GUID, and that exception
                    // leaves ShowEditor from inside the catch.
                    CompanyUdef udefNew = new CompanyUdef(){ CompanyId = Guid.Parse(CompanyId) };
                    await Http.PostAsJsonAsync("api/companyudef", udefNew);
                    // Read again after the POST so the values come from the record as the server
                    // stored it.
                    var companyExtValues = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);
                    if(companyExtValues != null)
                    {
                        companyUdefValues = companyExtValues;
                        companyCustomFieldsWithValues = fields.GetUdefValues(companyUdefValues, CompanyCustomFields);
                    }
                }
            }

            await OpenModal();
            StateHasChanged();
        }

        /// <summary>
        /// Returns the item names of the shared custom list with this name, or an empty list when
        /// no list matches.
        /// </summary>
        protected List<string> GetUdefListValues(string listname)
        {
            List<string> items = new List<string>();
            var itemslist = new List<CustomListItem>();
            CustomLists udef = new CustomLists();
            udef = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);
            if (udef != null)
            {
                // ListValues holds a JSON array of list items, and only each item's Itemname is
                // kept, in the stored order.
                itemslist = JsonConvert.DeserializeObject<List<CustomListItem>>(udef.ListValues);
                foreach (var item in itemslist)
                {
                    items.Add(item.Itemname);
                }
            }
            return items;
        }


        /// <summary>
        /// Runs only when EditForm validation passes; it saves the values, then always clears the
        /// spinner and closes the dialog, even when saving fails.
        /// </summary>
        protected async Task ValidSubmit()
        {
            // The spinner shows from the first awaited request onward, because the component
            // re-renders when the handler yields.
            IsLoadingSave = true;
            if (CompanyId != "")
            {
                PropertyInfo? property;

                foreach (var formField in companyCustomFieldsWithValues)
                {
                    // UdefFieldType names a property of the record; entries with no matching
                    // property are skipped.
                    property = companyUdefValues.GetType().GetProperty(formField.UdefFieldType);
                    if (property != null)
                    {
                        // An empty string field is stored as "" rather than null, so clearing a
                        // text box also clears the stored value; for example null becomes "" and
                        // is written by the next branch.
                        if (formField.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(formField.UdefValueString))
                        {
                            formField.UdefValueString = "";
                        }

                        // Only the first non-null value is written, in the order string, int,
                        // float, date.
                        if (formField.UdefValueString != null)
                        {
                            property.SetValue(companyUdefValues, formField.UdefValueString);
                        }
                        else if (formField.UdefValueInt != null)
                        {
                            property.SetValue(companyUdefValues, formField.UdefValueInt);

                        }
                        else if (formField.UdefValueFloat != null)
                        {
                            property.SetValue(companyUdefValues, formField.UdefValueFloat);
                        }
                        else if (formField.UdefValueDateTime != null)
                        {
                            property.SetValue(companyUdefValues, formField.UdefValueDateTime);
                        }
                    }

                }

                var response = await Http.PutAsJsonAsync("/api/companyudef/{" + CompanyId + "}", companyUdefValues);
                // If the update is refused, the record is sent as a new one instead, and response
                // then holds the result of that second request.
                if (!response.IsSuccessStatusCode)
                {
                    response = await Http.PostAsJsonAsync("/api/companyudef", companyUdefValues);
                }
                

                // This is raised only after the values are stored, so the parent can reload what it
                // shows.
                if (response.IsSuccessStatusCode)
                {
                    await DataChanged.InvokeAsync();
                }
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
        /// Frames: a style block, the JsInitializer component, then the modal container with a
        /// header and an EditForm body, and a second style block at the end.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n\n");
            builder.OpenComponent<JsInitializer>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            // ModalClass and ModalDisplay from OpenModal and CloseModal go into the class and
            // style here, so every state change needs a re-render to take effect.
            builder.AddAttribute(3, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(4, "id", "addNewCCModal");
            builder.AddAttribute(5, "tabindex", "-1");
            builder.AddAttribute(6, "aria-hidden", "true");
            builder.AddAttribute(7, "style", "--bs-modal-width:600px;display:" + ModalDisplay);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-content p-3 p-md-2");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-header");
            builder.OpenElement(14, "h4");
            builder.AddAttribute(15, "class", "modal-title");
            builder.AddAttribute(16, "id", "backDropModalTitle");
            builder.AddContent(17, Loc["Additional Information"].Value);
            builder.CloseElement();
            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "type", "button");
            builder.AddAttribute(20, "class", "btn-close");
            // The header's close button closes the dialog without saving, just like Cancel.
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(22, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(25);
            builder.AddAttribute(26, "Model", fields);
            builder.AddAttribute(27, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext passed in is not used; the form content always comes from
            // BuildFormContent.
            builder.AddAttribute(28, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(29, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Renders validators, one editor block per field definition, and the footer with the Save
        /// and Cancel buttons.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row mt-0");
            if (CompanyCustomFields != null)
            {
                foreach (var field in CompanyCustomFields)
                {
                    // Definitions and values are matched by name: the definition's FieldName must
                    // equal the entry's UdefName.
                    var fieldValue = companyCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == field.FieldName);
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "col-md-12 pb-4");
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "form-floating form-floating-outline");
                    // The region lets BuildFieldEditor number its own frames from zero, and the
                    // same sequence numbers repeat on every pass of the loop.
                    builder.OpenRegion(8);
                    BuildFieldEditor(builder, field, fieldValue);
                    builder.CloseRegion();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-footer px-0");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "submit");
            builder.AddAttribute(13, "class", "btn btn-primary");
            // While a save is running, the Save button shows a spinner in place of its text.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(14, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(15, "div");
                builder.AddContent(16, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(17, "button");
            builder.AddAttribute(18, "type", "button");
            builder.AddAttribute(19, "class", "btn btn-outline-secondary");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(21, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Picks the editor by the prefix of the field type; a type matching none of the four
        /// prefixes renders nothing inside the wrapper.
        /// </summary>
        private void BuildFieldEditor(RenderTreeBuilder builder, CustomFields field, Field fieldValue)
        {
            if (field.FieldType.StartsWith("String"))
            {
                // A string field with no named list gets a plain text box; otherwise it gets a
                // combo box filled from that list.
                if (field.FieldList == "")
                {
                    // The label is added after the input because Bootstrap floating labels need
                    // the label to follow its control.
                    AddInput<InputText, string>(builder, 0, Loc[field.FieldName], fieldValue.UdefValueString, value => fieldValue.UdefValueString = value, () => fieldValue.UdefValueString);
                    AddValidationMessage(builder, 1, () => companyUdefValues.String01);
                    AddLabel(builder, 2, Loc[field.FieldName], "control-label control-label-narrow");
                }
                else
                {
                    builder.OpenComponent<SfComboBox<string, string>>(3);
                    builder.AddAttribute(4, "CssClass", "select2 form-select");
                    builder.AddAttribute(5, "PopupWidth", "300px");
                    builder.AddAttribute(6, "Placeholder", "");
                    builder.AddAttribute(7, "Autofill", true);
                    builder.AddAttribute(8, "DataSource", (IEnumerable<string>)GetUdefListValues(field.FieldList));
                    // With free text allowed, the user may type values that are not in the list.
                    builder.AddAttribute(9, "AllowCustom", field.AllowFreeText);
                    builder.AddAttribute(10, "Value", fieldValue.UdefValueString);
                    // Choosing a value writes it into the Field entry, which is what ValidSubmit
                    // later copies onto the record.
                    builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => fieldValue.UdefValueString = value));
                    builder.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => fieldValue.UdefValueString));
                    builder.AddAttribute(13, "ChildContent", (RenderFragment)(comboBuilder =>
                    {
                        comboBuilder.OpenComponent<ComboBoxFieldSettings>(0);
                        comboBuilder.AddAttribute(1, "Text", "name");
                        comboBuilder.AddAttribute(2, "Value", "string");
                        comboBuilder.CloseComponent();
                        comboBuilder.OpenComponent<ComboBoxTemplates<string>>(3);
                        comboBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    // Passing a null class leaves the class attribute off this label.
                    AddLabel(builder, 14, Loc[field.FieldName], null);
                }
            }
            else if (field.FieldType.StartsWith("Int"))
            {
                // Whole-number fields bind to a nullable int, so an emptied box stores null.
                AddInput<InputNumber<int?>, int?>(builder, 15, Loc[field.FieldName], fieldValue.UdefValueInt, value => fieldValue.UdefValueInt = value, () => fieldValue.UdefValueInt);
                AddValidationMessage(builder, 16, () => companyUdefValues.Int01);
                AddLabel(builder, 17, Loc[field.FieldName], "control-label control-label-narrow");
            }
            else if (field.FieldType.StartsWith("Float"))
            {
                AddInput<InputNumber<double?>, double?>(builder, 18, Loc[field.FieldName], fieldValue.UdefValueFloat, value => fieldValue.UdefValueFloat = value, () => fieldValue.UdefValueFloat);
                AddValidationMessage(builder, 19, () => companyUdefValues.Float01);
                AddLabel(builder, 20, Loc[field.FieldName], "control-label control-label-narrow");
            }
            else if (field.FieldType.StartsWith("Datetime"))
            {
                AddInput<InputDate<DateTime?>, DateTime?>(builder, 21, Loc[field.FieldName], fieldValue.UdefValueDateTime, value => fieldValue.UdefValueDateTime = value, () => fieldValue.UdefValueDateTime);
                AddValidationMessage(builder, 22, () => companyUdefValues.Datetime01);
                AddLabel(builder, 23, Loc[field.FieldName], "control-label control-label-narrow");
            }
        }

        /// <summary>
        /// Adds an input component with the Value, ValueChanged and ValueExpression trio that
        /// two-way binding needs, inside its own region at the caller's sequence number.
        /// </summary>
        private void AddInput<TInput, TValue>(RenderTreeBuilder builder, int sequence, string placeholder, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression) where TInput : IComponent
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TInput>(0);
            builder.AddAttribute(1, "class", "form-control");
            builder.AddAttribute(2, "placeholder", placeholder);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // Blazor input components use this expression to name the field within the form's
            // EditContext.
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows the validation messages that the EditContext holds for the field named by the
        /// expression.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forField)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", forField);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a label with the given text; the class attribute is written only when cssClass is
        /// not null.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text, string cssClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            if (cssClass != null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
