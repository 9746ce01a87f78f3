/*
 * A Blazor client component that edits one merge template record. SetMergeTemplate refreshes the
 * shared category cache and either fetches the stored record or starts a blank one. The hand-built
 * EditForm then binds the record's fields to Syncfusion inputs. ValidSubmit sends the record back
 * with PUT or POST, LoadFile reads an uploaded file into its Template bytes, and download passes
 * those bytes to a JavaScript function. An empty MergeTemplateId is the marker for a new record,
 * and it decides both the save verb and whether delete does anything. Save, cancel and delete all
 * end by asking the parent browse component to close the edit dialog.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.MergeTemplateSetup
{
    public class MergeTemplateEditForm : ComponentBase
    {
        /// <summary>
        /// Compared only with "", so "" means a new record and any other value, null included, is
        /// handled as an existing one.
        /// </summary>
        [Parameter]
        public string MergeTemplateId { get; set; }

        [Parameter]
        public SfDialog? parentDialog { get; set; }

        /// <summary>
        /// Browse component that owns this form; its CloseEditDialog and RefreshGrid are the only
        /// calls made back to it.
        /// </summary>
        [Parameter]
        public MergeTemplateBrowse mergeTemplateBrowseParent { get; set; }

        /// <summary>
        /// Loads the form state for an id. The category list is fetched on every call, and
        /// mergeTemplate is replaced by either the server copy or a fresh instance.
        /// </summary>
        public async Task SetMergeTemplate(string id)
        {
            mergeTemplate.DocumentType = "omail";
            MergeTemplateId = id;
            // Clearing before the await means the category combo box sees null, not stale
            // categories, if it renders while the request is pending.
            appData.MergeTemplateCategoryCache = null;
            appData.MergeTemplateCategoryCache = await Http.GetFromJsonAsync<MergeTemplateCategory[]>("api/mergetemplatecategories");
            if (MergeTemplateId != "")
            {
                // The id is uppercased before it goes into the route, so "ab12" requests
                // "/api/mergetemplates/AB12". StateHasChanged re-renders the form with the fetched
                // values.
                mergeTemplate = await Http.GetFromJsonAsync<MergeTemplate>("/api/mergetemplates/" + id.ToUpper());
                    StateHasChanged();
            }
            else
            {
                mergeTemplate = new MergeTemplate();
            }
        }
        /// <summary>
        /// Model handed to the EditForm; SetMergeTemplate swaps the whole instance rather than
        /// editing it, so the next render binds to the new object.
        /// </summary>
        private MergeTemplate mergeTemplate { get; set; } = new MergeTemplate();

        /// <summary>
        /// Sets the file picker's accept filter from the current DocumentType id. Any other value,
        /// including empty or "powerpoint", yields "", so no filter is applied.
        /// </summary>
        string GetAcceptedExtensions() => mergeTemplate.DocumentType switch
        {
            "word" => ".docx",
            "excel" => ".xlsx",
            "omail" => ".msg",
            _ => ""
        };
        /// <summary>
        /// Upload is refused with a localized alert until a document type is chosen, because the
        /// type decides how the bytes are later downloaded.
        /// </summary>
        async Task LoadFile(InputFileChangeEventArgs e)
        {
            if (!String.IsNullOrEmpty(mergeTemplate.DocumentType))
            { 
            // Cleared before reading, so a read that fails leaves Template null instead of keeping
            // the previous file's bytes.
            mergeTemplate.Template = null;
            try
            {
                // A blank name takes the uploaded file's name with its extension, e.g.
                // "Offer.docx"; download strips the extension again.
                if (String.IsNullOrEmpty(mergeTemplate.Name))
                {
                    mergeTemplate.Name = e.File.Name;
                }
                // The browser stream is capped at 8,000,000 bytes. A larger file throws here, the
                // catch only writes the message to the console, and Template stays null.
                var fileContent = new StreamContent(e.File.OpenReadStream(maxAllowedSize: 8_000_000));
                mergeTemplate.Template = await fileContent.ReadAsByteArrayAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            }
            else
            {
                await dialogService.AlertAsync(Loc["SelectDocumentTypeBefore"] + ".");
            }
        }
        /// <summary>
        /// Handler for the name box's OnChange. It copies Name into Documentnaming only while
        /// Documentnaming is null or empty, so a naming pattern the user already typed is kept.
        /// </summary>
        protected void Mergenamechange()
        {   
            if (mergeTemplate.Documentnaming == null || mergeTemplate.Documentnaming == "")
            {
                mergeTemplate.Documentnaming = mergeTemplate.Name;
            }
                StateHasChanged();
        }
        private string returnUrl { get; set; } = "";
        /// <summary>
        /// Does nothing for a new record. The edit dialog is closed before the confirmation prompt,
        /// the DELETE response is not inspected, and the grid is refreshed whether or not the user
        /// confirmed.
        /// </summary>
        protected async Task deleteMergeTemplate()
        {
            if (MergeTemplateId != "")
            {
                mergeTemplateBrowseParent.CloseEditDialog();
                if(await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + mergeTemplate.Name + "'?"))
                {
                    await Http.DeleteAsync("/api/mergetemplates/" + MergeTemplateId);
                }
                mergeTemplateBrowseParent.RefreshGrid();
            }
        }

        /// <summary>
        /// Runs only through EditForm's OnValidSubmit, so validation has already passed. On a
        /// non-success status it returns early and the dialog stays open; on success it closes
        /// without refreshing the grid.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (MergeTemplateId != "")
            {
                // The PUT route uses the loaded record's ID property, not the MergeTemplateId
                // parameter.
                if (!(await Http.PutAsJsonAsync($"/api/mergetemplates/{mergeTemplate.ID}", mergeTemplate)).IsSuccessStatusCode) return;
                mergeTemplateBrowseParent.CloseEditDialog();
            }
            else
            {
                // A new record is posted to the collection route, leaving the server to handle its
                // identity.
                string url = "api/mergetemplates";
                if (!(await Http.PostAsJsonAsync(url, mergeTemplate)).IsSuccessStatusCode) return;
                mergeTemplateBrowseParent.CloseEditDialog();
            }
        }
        /// <summary>
        /// Closes without saving; unsaved edits remain in mergeTemplate until SetMergeTemplate
        /// replaces it.
        /// </summary>
        private void cancel()
        {
            mergeTemplateBrowseParent.CloseEditDialog();
        }
        /// <summary>
        /// Rebuilds a file name from Name and DocumentType and hands the stored bytes to the
        /// JavaScript function downloadFromByteArray. Unlike GetAcceptedExtensions, this mapping
        /// also covers "powerpoint" as pptx.
        /// </summary>
        private async Task download()
        {
            var byteArray = mergeTemplate.Template;
            string extension = "";
            if(mergeTemplate.DocumentType == "word")
            {
                extension = "docx";
            }
            if (mergeTemplate.DocumentType == "excel")
            {
                extension = "xlsx";
            }
            if (mergeTemplate.DocumentType == "omail")
            {
                extension = "msg";
            }
            if (mergeTemplate.DocumentType == "powerpoint")
            {
                extension = "pptx";
            }
            var nameToUse = mergeTemplate.Name;
            // Replace removes every case-insensitive occurrence, not just a trailing one, so
            // "Offer.DOCX" becomes "Offer" and "a.msg.notes" becomes "a.notes".
            nameToUse = nameToUse.Replace(".docx", "", StringComparison.InvariantCultureIgnoreCase);
            nameToUse = nameToUse.Replace(".xlsx", "", StringComparison.InvariantCultureIgnoreCase);
            nameToUse = nameToUse.Replace(".pptx", "", StringComparison.InvariantCultureIgnoreCase);
            nameToUse = nameToUse.Replace(".msg", "", StringComparison.InvariantCultureIgnoreCase);
            // Each character the platform forbids in file names becomes '_', so "Q1/Q2" becomes
            // "Q1_Q2".
            foreach (char invalidFileNameCharacter in Path.GetInvalidFileNameChars())
            {
                nameToUse = nameToUse.Replace(invalidFileNameCharacter, '_');
            }
            // An unrecognized or empty document type leaves extension empty, and then no download
            // is started.
            if (extension != "")
            {
                // The file name is the cleaned name plus the mapped extension, e.g. "Offer.docx";
                // ContentType is passed as the literal "xml".
                await JSRuntime.InvokeVoidAsync("downloadFromByteArray", new { ByteArray = byteArray, FileName = nameToUse + "." + extension, ContentType = "xml" });
            }
        }

        /// <summary>
        /// Hand-written render tree. The sequence numbers are fixed per call site so Blazor's diff
        /// can match frames between renders. The form body is the BuildFormContent method, wrapped
        /// so that it ignores the EditContext argument.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment<EditContext> formContent = context => BuildFormContent;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-11");
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", mergeTemplate);
            // Wiring ValidSubmit to OnValidSubmit means the save runs only when the validator
            // reports no errors.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(7, "ChildContent", formContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Inline style that gives every label on the page a fixed 300px width, floated left.
            builder.AddMarkupContent(8, "<style>\n    label {\n        width: 300px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }

        /// <summary>
        /// Builds every field of the form. Each input and its ValidationMessage share one
        /// expression, so both refer to the same field of the EditContext. The child fragments
        /// restart their sequence numbers at 0 because each renders in its own builder.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // The expressions identify model properties for validation and field tracking; values
            // flow through the Value and ValueChanged pairs below.
            Expression<Func<string>> nameExpression = () => mergeTemplate.Name;
            Expression<Func<string>> documentTypeExpression = () => mergeTemplate.DocumentType;
            Expression<Func<string>> descriptionExpression = () => mergeTemplate.Description;
            Expression<Func<Guid?>> categoryExpression = () => mergeTemplate.Category;
            Expression<Func<string>> documentNamingExpression = () => mergeTemplate.Documentnaming;

            // The dropdown shows each DocumentType's DisplayName and stores its Id string in
            // mergeTemplate.DocumentType, which is the value GetAcceptedExtensions and download
            // compare against.
            RenderFragment documentTypeFields = fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<DropDownListFieldSettings>(0);
                fieldsBuilder.AddAttribute(1, "Text", "DisplayName");
                fieldsBuilder.AddAttribute(2, "Value", "Id");
                fieldsBuilder.CloseComponent();
            };
            // The combo box shows a category's Name and stores its ID as the nullable Guid in
            // mergeTemplate.Category.
            RenderFragment categoryFields = fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<ComboBoxFieldSettings>(0);
                fieldsBuilder.AddAttribute(1, "Text", "Name");
                fieldsBuilder.AddAttribute(2, "Value", "ID");
                fieldsBuilder.CloseComponent();
            };

            // The ValidationMessages below show the model's own checks (a name is required).
            builder.OpenComponent<DataAnnotationsValidator>(107);
            // Sequence 107 stays distinct from the 0–106 range used for the rest of this method's
            // frames.
            builder.CloseComponent();
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "form-group");
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "control-label");
            builder.AddContent(8, Loc["Name"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(9);
            // OnChange fires alongside the two-way Value/ValueChanged binding and lets
            // Mergenamechange default the document naming from the name.
            builder.AddAttribute(10, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, Mergenamechange));
            builder.AddAttribute(11, "Value", mergeTemplate.Name);
            // Each ValueChanged lambda writes the edited value straight back into the current
            // model instance, giving two-way binding without @bind.
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => mergeTemplate.Name = value)));
            builder.AddAttribute(13, "ValueExpression", nameExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(14);
            builder.AddAttribute(15, "For", nameExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-md-4");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "form-group");
            builder.OpenElement(20, "label");
            builder.AddAttribute(21, "class", "control-label");
            builder.AddContent(22, Loc["DocumentType"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<string, AppData.DocumentType>>(23);
            builder.AddAttribute(24, "AllowFiltering", true);
            builder.AddAttribute(25, "PopupHeight", "300px");
            builder.AddAttribute(26, "PopupWidth", "200px");
            builder.AddAttribute(27, "DataSource", appData.DocumentTypes);
            builder.AddAttribute(28, "Value", mergeTemplate.DocumentType);
            builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => mergeTemplate.DocumentType = value)));
            builder.AddAttribute(30, "ValueExpression", documentTypeExpression);
            builder.AddAttribute(31, "ChildContent", documentTypeFields);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(32);
            builder.AddAttribute(33, "For", documentTypeExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the row that holds the name and document type columns.
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "form-group");
            builder.OpenElement(36, "label");
            builder.AddAttribute(37, "class", "control-label");
            builder.AddContent(38, Loc["Description"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(39);
            builder.AddAttribute(40, "Multiline", true);
            builder.AddAttribute(41, "Value", mergeTemplate.Description);
            builder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => mergeTemplate.Description = value)));
            builder.AddAttribute(43, "ValueExpression", descriptionExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(44);
            builder.AddAttribute(45, "For", descriptionExpression);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "row");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "col-md-6");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "form-group");
            builder.OpenElement(52, "label");
            builder.AddAttribute(53, "class", "control-label");
            builder.AddContent(54, Loc["TemplateCategory"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfComboBox<Guid?, MergeTemplateCategory>>(55);
            builder.AddAttribute(56, "PopupWidth", "300px");
            builder.AddAttribute(57, "Autofill", true);
            // Data comes from the cache filled in SetMergeTemplate; until then the combo box has
            // no categories to offer.
            builder.AddAttribute(58, "DataSource", appData.MergeTemplateCategoryCache);
            builder.AddAttribute(59, "Value", mergeTemplate.Category);
            builder.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, new Action<Guid?>(value => mergeTemplate.Category = value)));
            builder.AddAttribute(61, "ValueExpression", categoryExpression);
            builder.AddAttribute(62, "ChildContent", categoryFields);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<Guid?>>(63);
            builder.AddAttribute(64, "For", categoryExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "col-md-8");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "form-group");
            builder.OpenElement(69, "label");
            builder.AddAttribute(70, "class", "control-label");
            builder.AddContent(71, Loc["Document naming"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(72);
            builder.AddAttribute(73, "Value", mergeTemplate.Documentnaming);
            builder.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => mergeTemplate.Documentnaming = value)));
            builder.AddAttribute(75, "ValueExpression", documentNamingExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(76);
            builder.AddAttribute(77, "For", documentNamingExpression);
            builder.CloseComponent();
            // Static hint text, not localized unlike the labels.
            builder.AddMarkupContent(78, "<p>The Documentnaming field supports most of the template variables in the system</p>");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(79, "<br>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "form-group");
            builder.OpenComponent<InputFile>(82);
            builder.AddAttribute(83, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, LoadFile));
            // The accept value is evaluated on each render, so picking a different document type
            // changes the file filter the next time the form renders.
            builder.AddAttribute(84, "accept", GetAcceptedExtensions());
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(85, "<br>");
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "form-inline");
            // The only submit-type input. Clicking it makes EditForm validate and, if valid, call
            // ValidSubmit.
            builder.OpenElement(88, "input");
            builder.AddAttribute(89, "type", "submit");
            builder.AddAttribute(90, "value", Loc["Save"].Value);
            builder.AddAttribute(91, "class", "btn btn-success");
            builder.CloseElement();
            builder.OpenElement(92, "input");
            builder.AddAttribute(93, "type", "button");
            builder.AddAttribute(94, "value", Loc["Delete"].Value);
            // Plain button type so Delete does not submit the form or trigger validation.
            builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteMergeTemplate));
            builder.AddAttribute(96, "class", "btn btn-warning");
            builder.CloseElement();
            builder.OpenElement(97, "input");
            builder.AddAttribute(98, "type", "button");
            builder.AddAttribute(99, "value", Loc["Cancel"].Value);
            builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(101, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.OpenElement(102, "input");
            builder.AddAttribute(103, "type", "button");
            builder.AddAttribute(104, "value", Loc["Download"].Value);
            // Download works on whatever bytes are in the model, including a file uploaded but not
            // yet saved.
            builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, download));
            builder.AddAttribute(106, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
        }

        [Inject]
        private NavigationManager? navigationManager { get; set; }
        [Inject]
        private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        [Inject]
        private IJSRuntime? JSRuntime { get; set; }

        /// <summary>
        /// Shared application state holding the document type list and the merge template category
        /// cache used by the dropdowns.
        /// </summary>
        [Inject]
        private AppData? appData { get; set; }
        [Inject]
        private SfDialogService? dialogService { get; set; }
        /// <summary>
        /// Requests use paths without a host, so the injected client's BaseAddress determines the
        /// server.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }
    }
}
