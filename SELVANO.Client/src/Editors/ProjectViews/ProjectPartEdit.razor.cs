/*
 * A Blazor page edits one project participant together with its record of user-defined custom
 * field values. On initialization it loads the custom field definitions for participants, then
 * loads the participant's custom-field record; if that fails, it creates the record with a POST
 * and reads it back. It turns that record into editable Field entries. For the route value "new"
 * it instead builds a participant in memory, with a client-generated ID, the CRM context project
 * and the current employee as owner. The render tree is hand-built: an EditForm bound to the
 * participant, with pickers and combo boxes that write into it, and one input per custom field
 * that writes into its Field entry. On a valid submit each Field value is copied by reflection
 * onto the custom-field record, that record is saved, then the participant is saved, and the page
 * navigates to the project view.
 */
using BlazorDialog;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    /// <summary>
    /// Blazor matches the route segment projectpartId to ProjectPartId without regard to case; the
    /// literal value "new" switches both initialization and save into create mode.
    /// </summary>
    [Route("/projectpart/edit/{projectpartId}")]
    public class ProjectPartEdit : ComponentBase
    {
        [Inject]
        IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; } = default!;
        
        [Inject]
        IBlazorDialogService dialogService { get; set; } = default!;
        
        [Inject]
        NavigationManager navigationManager { get; set; } = default!;

        [Inject]
        AppData appData { get; set; } = default!;
        
        [Inject]
        HttpClient Http { get; set; } = default!;
        
        /// <summary>
        /// Holds either the GUID text of an existing participant or "new". The edit path passes it
        /// to new Guid(string), which throws FormatException for text that is not a GUID.
        /// </summary>
        [Parameter]
        public string ProjectPartId { get; set; } = default!;
        /// <summary>
        /// Serves as the receiver of GetUdefValues. Inside ValidSubmit the foreach variable of the
        /// same name hides it.
        /// </summary>
        private Field field = new();
        /// <summary>
        /// Holds only the definitions whose FieldPlacement equals "ProjektDeltager". It stays null
        /// when the API returns null, and BuildFormContent then renders no custom-field inputs.
        /// </summary>
        private List<CustomFields>? ProjectPartCustomFields;
        /// <summary>
        /// This record is what ValidSubmit fills by reflection and sends whole in the PUT or POST,
        /// so any property no Field entry touches is sent with its loaded value.
        /// </summary>
        private ProjectPartUdef? projectPartUdefValues;

        private ProjectPart ppart = new();
        private string projectNumber = string.Empty;
        /// <summary>
        /// Holds one Field per custom field with its current value. The inputs bind to these
        /// objects directly, and ValidSubmit copies them back onto projectPartUdefValues.
        /// </summary>
        private List<Field> projectPartCustomFieldsWithValues = new();

        string projectName = string.Empty; 

        Guid guid = new Guid();

        bool ShowProjectNumber;

        /// <summary>
        /// Definitions are fetched before any custom-field record because GetUdefValues needs both.
        /// Blazor calls OnParametersSet only after this task completes on first load.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            projectPartCustomFieldsWithValues = new List<Field>();
            // Every definition is fetched and filtered on the client, not by the API.
            CustomFields[]? fields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (fields != null)
            {
                ProjectPartCustomFields = fields.Where(field => field.FieldPlacement == "ProjektDeltager").ToList();
            }

            if (ProjectPartId != "new")
            {
                // GetFromJsonAsync throws HttpRequestException on a non-success status. Any
                // exception here, including a 404 for a record that does not exist yet, leads to
                // the create-and-reload path below.
                try
                {
                    ProjectPartUdef? udef = await Http.GetFromJsonAsync<ProjectPartUdef>("api/projectpartudef/" + ProjectPartId);

                    if (udef != null)
                    {
                        projectPartUdefValues = udef;
                        projectPartCustomFieldsWithValues = field.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields!);

                    }
                }
                catch 
                {
                    // Only ProjectPartId is set, so the server stores an empty record. The GET
                    // that follows returns the stored copy, so the local object matches the
                    // server.
                    ProjectPartUdef pUdef = new()
                    {
                        ProjectPartId = new Guid(ProjectPartId)
                    };

                    await Http.PostAsJsonAsync("api/projectPartudef", pUdef);

                    ProjectPartUdef? udef = await Http.GetFromJsonAsync<ProjectPartUdef>("api/projectpartudef/" + ProjectPartId);

                    if (udef != null)
                    {
                        projectPartUdefValues = udef;
                        projectPartCustomFieldsWithValues = field.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields!);

                    }
                }
                // Replaces the placeholder with the server copy. Its navigation properties supply
                // the header and the display names shown in the pickers.
                ppart = await Http.GetFromJsonAsync<ProjectPart>("api/ProjectPart/" + ProjectPartId);
                // Only existing participants push this page into the history; delete pops one
                // entry to match.
                appData.AddPageToHistory(navigationManager.Uri);
            }


            // This and the earlier test on "new" are exact complements, so exactly one of the two
            // branches runs.
            if (ProjectPartId == "new")
            {
                ppart = new ProjectPart();
                // The ID is generated here so that the custom-field record can be created against
                // it before the participant itself is POSTed in ValidSubmit.
                ppart.ID = Guid.NewGuid();

                // guid is assigned only in this branch; ValidSubmit keys the custom-field PUT by
                // ppart.ID, which an existing participant has too.
                guid = ppart.ID;
                // Without a CRM project context, Project keeps its default value, and the
                // navigations after save, delete and cancel build their URL from that value.
                if (appData.crmContext.project != null)
                {
                    ppart.Project = appData.crmContext.project.ID;
                    ppart.ProjectNavigation = appData.crmContext.project;
                }
                ppart.Owner = appData.CurrentEmployee.ID;
                ppart.OwnerNavigation = appData.CurrentEmployee;

                // A freshly generated ID is not expected to have a stored record, so the catch
                // path normally runs: create an empty record for ppart.ID, then read it back.
                try
                {
                    ProjectPartUdef? udef = await Http.GetFromJsonAsync<ProjectPartUdef>("api/projectpartudef/" + ppart.ID.ToString());
                    if (udef != null)
                    {
                        projectPartUdefValues = udef;
                        projectPartCustomFieldsWithValues = field.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields!);

                    }
                }
                catch 
                {

                    ProjectPartUdef pUdef = new()
                    {
                        ProjectPartId = ppart.ID
                    };

                    await Http.PostAsJsonAsync("api/projectpartudef", pUdef);

                    ProjectPartUdef? udef = await Http.GetFromJsonAsync<ProjectPartUdef>("api/projectpartudef/" + ppart.ID.ToString());

                    if (udef != null)
                    {
                        projectPartUdefValues = udef;
                        projectPartCustomFieldsWithValues = field.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields!);

                    }
                }
            }
        }

        /// <summary>
        /// Set while ValidSubmit runs. When the handler yields at its first await, the component
        /// re-renders and the Save button shows a spinner.
        /// </summary>
        bool IsLoadingSave = false;

        /// <summary>
        /// EditForm calls this only after DataAnnotationsValidator finds no errors on ppart.
        /// Custom-field values are written and saved first, then the participant.
        /// </summary>
        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;
            foreach (var field in projectPartCustomFieldsWithValues)
            {
                // UdefFieldType must be the exact name of a property on the record, such as
                // String01 or Int01. A name that matches nothing returns null and that field is
                // skipped.
                var prop = projectPartUdefValues.GetType().GetProperty(field.UdefFieldType);

                if (prop != null)
                {
                    // For string-typed fields, null becomes "", so the string branch below always
                    // runs and a cleared text box clears the stored value. Example: the user
                    // empties String02, UdefValueString becomes "", and String02 is set to "".
                    if (field.UdefFieldType.StartsWith("Str"))
                    {
                        if (string.IsNullOrEmpty(field.UdefValueString))
                        {
                            field.UdefValueString = "";
                        }
                    }
                    // The first non-null value wins, in the order string, int, float, date. If all
                    // four are null, for example an Int field the user cleared, the property keeps
                    // its loaded value.
                    if (field.UdefValueString != null)
                    {
                        // PropertyInfo.SetValue throws ArgumentException when the value type does
                        // not match the property. The value kind in each Field must therefore
                        // agree with the property that UdefFieldType names.
                        prop.SetValue(projectPartUdefValues, field.UdefValueString);
                    }
                    else if (field.UdefValueInt != null)
                    {
                        prop.SetValue(projectPartUdefValues, field.UdefValueInt);
                    }
                    else if (field.UdefValueFloat != null)
                    {
                        // The input binds a double?, the type of the FloatNN properties.
                        prop.SetValue(projectPartUdefValues, field.UdefValueFloat);
                    }
                    else if (field.UdefValueDateTime != null)
                    {
                        prop.SetValue(projectPartUdefValues, field.UdefValueDateTime);
                    }
                }
            }

            // A record the server does not have is created instead.
            if (!(await Http.PutAsJsonAsync("/api/projectpartudef/" + ppart.ID.ToString(), projectPartUdefValues)).IsSuccessStatusCode)
            {
                await Http.PostAsJsonAsync("/api/projectpartudef", projectPartUdefValues);
            }


            // In both branches the custom-field record already exists, because initialization
            // created it when it was missing.
            if (ProjectPartId != "new")
            {
                // The PUT's status is not read; navigation follows whatever the response.
                await Http.PutAsJsonAsync($"/api/ProjectPart/{ppart.ID}", ppart);

                // The two false arguments are forceLoad and replace: the app navigates on the
                // client without a full reload and adds a new history entry.
                navigationManager.NavigateTo(appData.GetGoBackPage(),false,false);
            }
            else
            {
                await Http.PostAsJsonAsync("api/ProjectPart", ppart);
            }

            appData.CurrentTabId = "projectpart";
            navigationManager.NavigateTo($"/project/view/{ppart.Project}", false, false);

            IsLoadingSave = false;
        }

        /// <summary>
        /// This reads the project header from the loaded participant. ProjectNavigation is null
        /// for a new participant created without a CRM project context, and the header is then
        /// left empty.
        /// </summary>
        protected override void OnParametersSet()
        {
            // On first load this runs after OnInitializedAsync has finished, so ppart is already
            // the loaded participant or the newly built one.
            ShowProjectNumber = appData.UseSequence.UseInProject;
            this.projectName = ppart.ProjectNavigation?.Name;
            this.projectNumber = ppart.ProjectNavigation?.ProjectNumber;
        }

        /// <summary>
        /// The confirm dialog must return exactly "ok"; any other result, including null, leaves
        /// the participant untouched. The DELETE uses the route string, not ppart.ID.
        /// </summary>
        protected async Task delete()
        {
            if (ProjectPartId != "")
            {
                // The first argument must match a dialog registered under "confirm-dialog"
                // elsewhere. The prompt is built from three localized strings.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " " + Loc["this participant"] + " ?" + Loc["Confirm"]);
                if (result != "ok")
                {
                    return;
                }

                await Http.DeleteAsync("/api/projectpart/" + ProjectPartId);
                // Removes the history entry this page pushed in OnInitializedAsync, so the deleted
                // participant's edit page is not offered as a place to go back to.
                appData.PopBackPage();
                appData.CurrentTabId = "projectpart";
                navigationManager.NavigateTo($"/project/view/{ppart.Project}", false, false);

            }
        }

        /// <summary>
        /// Sends nothing to the server. Edits held in ppart and in the Field entries are dropped,
        /// but a custom-field record created during initialization stays stored.
        /// </summary>
        void cancel()
        {
            appData.CurrentTabId = "projectpart";

            navigationManager.NavigateTo($"/project/view/{ppart.Project}", false, false);
        }

        /// <summary>
        /// Sequence numbers are fixed per source position rather than computed, so Blazor's diff
        /// can match frames between renders. Nested helpers open regions so their own numbering
        /// starts again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "content-wrapper");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-xxl flex-grow-1 container-p-y");
            builder.OpenElement(5, "h4");
            builder.AddAttribute(6, "class", "py-0 mb-3");
            // The header shows the project number, a non-breaking space, then the project name,
            // both set in OnParametersSet.
            builder.AddContent(7, projectNumber);
            builder.AddMarkupContent(8, "&nbsp ");
            builder.AddContent(9, projectName);
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-md-12");
            builder.OpenComponent<EditForm>(14);
            builder.AddAttribute(15, "Model", (object)ppart);
            // EventCallback.Factory binds ValidSubmit to this component, so the component
            // re-renders after each await in the handler.
            builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the method group BuildFormContent converts to
            // the RenderFragment the form renders.
            builder.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The style block sits after the wrapper and defines the narrow form-group and label
            // classes used in the form.
            builder.AddMarkupContent(18, "<style>\n\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Renders three sections inside the EditForm: the basic pickers, the custom fields and the
        /// action buttons. DataAnnotationsValidator validates the attributes on ppart's properties
        /// and feeds the ValidationMessage entries.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card mb-4");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "accordion");
            builder.AddAttribute(5, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "accordion-item active");
            // This toggle button has no text. Bootstrap's data-bs-* attributes collapse the panel
            // whose id it targets.
            builder.AddMarkupContent(8, "<button type=\"button\" class=\"accordion-button\" data-bs-toggle=\"collapse\" data-bs-target=\"#divBasicInfoAccordion\" aria-expanded=\"true\" aria-controls=\"divBasicInfoAccordion\"></button>\n");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "id", "divBasicInfoAccordion");
            builder.AddAttribute(11, "class", "accordion-collapse collapse show");
            builder.AddAttribute(12, "data-bs-parent", "#divBasicInfoAccordionParent");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "accordion-body pt-0");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card-body pt-0 mt-0");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row mt-0");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-6 pb-3");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "form-floating form-floating-outline");
            // Each picker receives a display name from the navigation property and an ID. Only the
            // ID is written back, so after a change the name passed in on the next render still
            // comes from the old navigation object.
            builder.OpenComponent<CompanyPick>(24);
            builder.AddAttribute(25, "CompanyName", ppart.CompanyNavigation?.Name);
            builder.AddAttribute(26, "LabelName", (string)Loc["Company"]);
            builder.AddAttribute(27, "CompanyId", ppart.Company);
            builder.AddAttribute(28, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => ppart.Company = value));
            builder.CloseComponent();
            AddValidationMessage(builder, 29, () => ppart.Company);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-md-6 pb-3");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "form-floating form-floating-outline");
            builder.OpenComponent<ContactPick>(34);
            builder.AddAttribute(35, "ContactName", ppart.ContactNavigation?.FullName);
            builder.AddAttribute(36, "LabelName", (string)Loc["Contact"]);
            builder.AddAttribute(37, "ContactId", ppart.Contact);
            builder.AddAttribute(38, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, value => ppart.Contact = value));
            // ContactPick also receives the company and a setter for it, so choosing a contact may
            // change ppart.Company through the same path CompanyPick uses.
            builder.AddAttribute(39, "CompanyId", ppart.Company);
            builder.AddAttribute(40, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => ppart.Company = value));
            builder.CloseComponent();
            AddValidationMessage(builder, 41, () => ppart.Contact);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-md-6 pb-3");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "form-floating form-floating-outline");
            // The cache is cast to the item type. The combo box binds ppart.Role as an int?
            // matched against each item's ID, and shows RoleName.
            AddComboBox<ProjectPartRole>(builder, 54, (IEnumerable<ProjectPartRole>)appData.ProjectPartRolesCache, ppart.Role, value => ppart.Role = value, () => ppart.Role, "RoleName", role => role.RoleName);
            builder.OpenElement(55, "label");
            builder.AddAttribute(56, "class", "control-label control-label-narrow");
            builder.AddContent(57, (string)Loc["ProjectPartRole"]);
            builder.CloseElement();
            AddValidationMessage(builder, 58, () => ppart.Role);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "col-md-6 pb-3");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "form-floating form-floating-outline");
            // Works like the role combo box: ppart.Phase binds against each phase's ID and the
            // phase text is displayed.
            AddComboBox<ProjectPartPhase>(builder, 64, (IEnumerable<ProjectPartPhase>)appData.ProjectPartPhaseCache, ppart.Phase, value => ppart.Phase = value, () => ppart.Phase, "Phase", phase => phase.Phase);
            builder.OpenElement(65, "label");
            builder.AddAttribute(66, "class", "control-label control-label-narrow");
            builder.AddContent(67, (string)Loc["ProjectPartPhase"]);
            builder.CloseElement();
            AddValidationMessage(builder, 68, () => ppart.Phase);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "col-md-6 pb-3");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "form-floating form-floating-outline");
            // Owner starts as the current employee for a new participant and as the stored value
            // for an existing one.
            builder.OpenComponent<EmployeePick>(74);
            builder.AddAttribute(75, "EmployeeFullName", ppart.OwnerNavigation?.FullName);
            builder.AddAttribute(76, "LabelName", (string)Loc["KAM"]);
            builder.AddAttribute(77, "EmployeeId", ppart.Owner);
            builder.AddAttribute(78, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => ppart.Owner = value));
            builder.CloseComponent();
            AddValidationMessage(builder, 79, () => ppart.Owner);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "row");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "col-md-12");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "card mb-4");
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "accordion");
            builder.AddAttribute(108, "id", "divFinanceInfoAccordionParent");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "accordion-item active");
            builder.OpenElement(111, "button");
            builder.AddAttribute(112, "type", "button");
            builder.AddAttribute(113, "class", "accordion-button");
            builder.AddAttribute(114, "data-bs-toggle", "collapse");
            builder.AddAttribute(115, "data-bs-target", "#divFinanceInfoAccordion");
            builder.AddAttribute(116, "aria-expanded", "true");
            builder.AddAttribute(117, "aria-controls", "divFinanceInfoAccordion");
            builder.OpenElement(118, "h4");
            builder.AddAttribute(119, "class", "card-header");
            builder.AddContent(120, (string)Loc["Additional Information"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "id", "divFinanceInfoAccordion");
            builder.AddAttribute(123, "class", "accordion-collapse collapse show");
            builder.AddAttribute(124, "data-bs-parent", "#divFinanceInfoAccordionParent");
            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "accordion-body pt-0");
            builder.OpenElement(127, "div");
            builder.AddAttribute(128, "class", "card-body pt-0 mt-0");
            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "class", "row mt-0");
            builder.OpenElement(131, "div");
            builder.AddAttribute(132, "class", "col-md-6");
            // Each definition is paired with its Field entry by matching UdefName to FieldName.
            // Inside the loop every item reuses sequences 133 to 135, which Blazor accepts for
            // repeated content.
            if (ProjectPartCustomFields != null)
            {
                foreach (var customField in ProjectPartCustomFields)
                {
                    Field? fieldValue = projectPartCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == customField.FieldName);
                    builder.OpenElement(133, "div");
                    builder.AddAttribute(134, "class", "fform-floating form-floating-outline");
                    AddCustomFieldInput(builder, 135, customField, fieldValue!);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "row");
            builder.OpenElement(202, "div");
            builder.AddAttribute(203, "class", "mt-2 d-flex justify-content-between column-gap-2");
            builder.OpenElement(204, "button");
            builder.AddAttribute(205, "type", "button");
            builder.AddAttribute(206, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, delete));
            builder.AddAttribute(207, "class", "btn btn-warning me-auto");
            builder.AddContent(208, (string)Loc["Delete"]);
            builder.CloseElement();
            builder.OpenElement(209, "button");
            builder.AddAttribute(210, "type", "submit");
            builder.AddAttribute(211, "class", "btn btn-primary");
            // The button stays type submit while the spinner shows, so a second click can submit
            // again.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(212, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(213, "div");
                builder.AddContent(214, (string)Loc["Save"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(215, "button");
            builder.AddAttribute(216, "type", "button");
            builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(218, "class", "btn btn-outline-secondary");
            builder.AddContent(219, (string)Loc["Cancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The input type is chosen by the prefix of FieldType: "String", "Int" or "Float". Any
        /// other prefix renders nothing inside the region. The region resets sequence numbering, so
        /// 0 to 26 cannot collide with the caller's numbers.
        /// </summary>
        private void AddCustomFieldInput(RenderTreeBuilder builder, int sequence, CustomFields customField, Field fieldValue)
        {
            builder.OpenRegion(sequence);
            if (customField.FieldType.StartsWith("String"))
            {
                builder.OpenComponent<InputText>(0);
                builder.AddAttribute(1, "class", "form-control");
                builder.AddAttribute(2, "placeholder", (string)Loc[customField.FieldName]);
                builder.AddAttribute(3, "Value", fieldValue.UdefValueString);
                // Value, ValueChanged and ValueExpression together are what @bind-Value expands
                // to. The expression gives EditContext the field identifier, and without it the
                // input component throws when it initializes.
                builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => fieldValue.UdefValueString = value));
                builder.AddAttribute(5, "ValueExpression", (Expression<Func<string>>)(() => fieldValue.UdefValueString));
                builder.CloseComponent();
                AddValidationMessage(builder, 6, () => projectPartUdefValues!.String01);
            }
            else if (customField.FieldType.StartsWith("Int"))
            {
                builder.OpenComponent<InputNumber<int?>>(10);
                builder.AddAttribute(11, "class", "form-control");
                builder.AddAttribute(12, "placeholder", (string)Loc[customField.FieldName]);
                builder.AddAttribute(13, "Value", (object?)fieldValue.UdefValueInt);
                builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => fieldValue.UdefValueInt = value));
                builder.AddAttribute(15, "ValueExpression", (Expression<Func<int?>>)(() => fieldValue.UdefValueInt));
                builder.CloseComponent();
                AddValidationMessage(builder, 16, () => projectPartUdefValues!.Int01);
            }
            else if (customField.FieldType.StartsWith("Float"))
            {
                builder.OpenComponent<InputNumber<double?>>(20);
                builder.AddAttribute(21, "class", "form-control");
                builder.AddAttribute(22, "placeholder", (string)Loc[customField.FieldName]);
                builder.AddAttribute(23, "Value", (object?)fieldValue.UdefValueFloat);
                builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => fieldValue.UdefValueFloat = value));
                builder.AddAttribute(25, "ValueExpression", (Expression<Func<double?>>)(() => fieldValue.UdefValueFloat));
                builder.CloseComponent();
                AddValidationMessage(builder, 26, () => projectPartUdefValues!.Float01);
            }
            builder.CloseRegion();
        }

        /// <summary>
        /// The item value field is fixed to "ID", so TItem needs an ID property whose values match
        /// the int? being bound. textField names the property used as the item's text, and itemText
        /// builds the title and content of each dropdown row.
        /// </summary>
        private void AddComboBox<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> dataSource, int? value, Action<int?> valueChanged, Expression<Func<int?>> valueExpression, string textField, Func<TItem, string> itemText)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<int?, TItem>>(0);
            builder.AddAttribute(1, "CssClass", "select2 form-select");
            builder.AddAttribute(2, "PopupWidth", "300px");
            builder.AddAttribute(3, "Autofill", true);
            // The data source is passed as an object, so the combo box receives the same cache
            // instance that is used elsewhere in the app.
            builder.AddAttribute(4, "DataSource", (object)dataSource);
            builder.AddAttribute(5, "Value", (object?)value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
            builder.AddAttribute(7, "ValueExpression", (object)valueExpression);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(9);
                comboBuilder.AddAttribute(10, "Text", textField);
                comboBuilder.AddAttribute(11, "Value", "ID");
                comboBuilder.CloseComponent();
                comboBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxTemplates<TItem>>(12);
                comboBuilder.AddAttribute(13, "ItemTemplate", (RenderFragment<TItem>)(item => itemBuilder =>
                {
                    itemBuilder.OpenElement(14, "div");
                    itemBuilder.AddAttribute(15, "class", "name");
                    itemBuilder.AddAttribute(16, "title", itemText(item));
                    itemBuilder.AddContent(17, itemText(item));
                    itemBuilder.CloseElement();
                }));
                comboBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a ValidationMessage in its own region so that callers can place it using a single
        /// sequence number. forField must be an expression that reaches a property of an object the
        /// EditContext tracks, or no message appears.
        /// </summary>
        private void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forField)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", (object)forField);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
