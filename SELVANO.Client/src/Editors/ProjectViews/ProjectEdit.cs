/*
 * Drives a Blazor page that both creates and edits a project, chosen by whether the ProjectId
 * route value is "new". OnInitializedAsync loads the custom field definitions placed on projects
 * and the project's UDef record (creating one on the server when needed), loads or builds the
 * Project, and fills the shared country and project type caches in AppData. BuildRenderTree and
 * BuildFormContent build the markup by hand through small helpers that reserve fixed ranges of
 * sequence numbers. On a valid submit, ValidSubmit copies the edited custom field values onto the
 * UDef record by reflection, saves it, then saves the project and navigates away.
 */
using BlazorDialog;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Data;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    /// <summary>
    /// The escaped braces in the interpolated string make the template "/project/edit/{ProjectId}";
    /// ProjectId is either the literal "new" or the id of an existing project.
    /// </summary>
    [Route($"/project/edit/{{ProjectId}}")]
    public class ProjectEdit : ComponentBase
    {
        /// <summary>
        /// Localizer for every visible label; its indexer returns a LocalizedString, which is why
        /// several attribute values below cast it to string.
        /// </summary>
        [Inject] IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        [Inject]
        private IBlazorDialogService dialogService { get; set; }

        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        [Parameter]
        public string ProjectId { set; get; }
        /// <summary>
        /// Custom field definitions whose FieldPlacement is "Projekt"; it stays null if the
        /// definitions request returns null, and the Additional Information card is then not
        /// rendered.
        /// </summary>
        List<CustomFields> ProjectCustomFields;

        /// <summary>
        /// Server-side UDef record for this project; ValidSubmit writes the edited values onto its
        /// properties by name and sends it back.
        /// </summary>
        ProjectUdef projectUdefValues;

        /// <summary>
        /// Editable values for the custom fields, built from projectUdefValues and
        /// ProjectCustomFields; the inputs in the Additional Information card bind to its items,
        /// and ValidSubmit reads them back.
        /// </summary>
        List<Field> projectCustomFieldsWithValues;
        /// <summary>
        /// Id generated for a new project, used to key the UDef record that is created before the
        /// project itself is posted.
        /// </summary>
        Guid guid;

        /// <summary>
        /// Instance used only to call GetUdefValues.
        /// </summary>
        Field fields = new Field();

        protected override async Task OnInitializedAsync()
        {
            // Projekt Custom Fields

            projectCustomFieldsWithValues = new List<Field>();

            // Projekt Custom Fields From DB
            CustomFields[]? fieldList = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            // The definitions are loaded first because every GetUdefValues call below needs
            // ProjectCustomFields.
            if (fieldList is not null)
                ProjectCustomFields = fieldList.Where(@field => @field.FieldPlacement == "Projekt").ToList();

            // Existing project: load its UDef values, then the project, then record this page in
            // the navigation history.
            if (ProjectId != "new")
            {
                // Projekt UDef Values From DB

                try
                {
                    // If this request throws, the catch block posts an empty ProjectUdef for this
                    // project id and then reads it back, so an existing project without a UDef
                    // record still ends up with one.
                    ProjectUdef? resultUDef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectUdef/" + ProjectId);
                    if (resultUDef is not null)
                    {
                        projectUdefValues = resultUDef;
                        projectCustomFieldsWithValues = fields.GetUdefValues(projectUdefValues, ProjectCustomFields);
                    }

                }
                catch
                {
                    // Create new ProjectUdef
                    ProjectUdef _newProjectUDef = new ProjectUdef { ProjectId = System.Guid.Parse(ProjectId) };
                    // The POST response is not checked; the follow-up GET decides whether values
                    // are set.
                    await Http.PostAsJsonAsync<ProjectUdef>("api/projectUdef", _newProjectUDef);
                    ProjectUdef? resultUDef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + ProjectId);
                    if (resultUDef is not null)
                    {
                        projectUdefValues = resultUDef;
                        projectCustomFieldsWithValues = fields.GetUdefValues(projectUdefValues, ProjectCustomFields);
                    }
                }


                // The result is assigned straight to project, replacing the placeholder created at
                // its declaration.
                var result = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");
                project = result;

                // Only the edit path adds to the history, which Cancel, Save and Delete later read
                // through GetGoBackPage.
                appData.AddPageToHistory(navigationManager.Uri);
            }

            // NEW

            if (ProjectId == "new")
            {
                // New project: the id is generated on the client so the UDef record can be created
                // against it before the project is saved.
                project = new Project();
                project.ID = System.Guid.NewGuid();
                guid = project.ID;

                // add company and contact
                if (appData.crmContext.company != null)
                {
                    // Pre-fills company and contact from the current CRM context, setting both the
                    // id and the navigation object so the pickers can show the name immediately.
                    project.Company = appData.crmContext.company.ID;
                    project.CompanyNavigation = appData.crmContext.company;
                }
                if (appData.crmContext.contact != null)
                {
                    project.Contact = appData.crmContext.contact.ID;
                    project.ContactNavigation = appData.crmContext.contact;
                }


                // Create new ProjectUdef
                ProjectUdef _newProjectUDef = new ProjectUdef { ProjectId = guid };
                // Creates and reloads the UDef record for the new id, mirroring the catch path of
                // the edit branch.
                await Http.PostAsJsonAsync<ProjectUdef>("api/projectUdef", _newProjectUDef);
                ProjectUdef? resultUDef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + guid.ToString());
                if (resultUDef is not null)
                {
                    projectUdefValues = resultUDef;
                    projectCustomFieldsWithValues = fields.GetUdefValues(projectUdefValues, ProjectCustomFields);
                }

                // insert KAM with current employee
                project.KAM = appData.CurrentEmployee.ID; 
                // The key account manager defaults to the signed-in employee; the navigation
                // object supplies the name shown by EmployeePick.
                project.KAMNavigation = appData.CurrentEmployee;

                // When sequences are enabled, the next project number is requested from the
                // commands endpoint and the raw response text is taken as the number; on a failing
                // status the number stays unset.
                if (appData.UseSequence.UseInProject)
                {
                    Command command = new Command();
                    command.CommandId = "getnextsequence";
                    command.Body = "";
                    command.Parameters = "project";
                    var response = await Http.PostAsJsonAsync<Command>("api/commands", command);
                    if (response.IsSuccessStatusCode)
                    {
                        project.ProjectNumber = await response.Content.ReadAsStringAsync();
                    }
                }

            }

            // The caches live in AppData, so they are fetched only the first time any page finds
            // them null and are reused afterwards.
            if (appData.CountryCache == null)
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");

            if (appData.ProjectTypeCache == null)
                appData.ProjectTypeCache = await Http.GetFromJsonAsync<ProjectType[]>("api/ProjectTypes");
        }

        /// <summary>
        /// Starts as an empty Project so the form has a non-null model while OnInitializedAsync is
        /// still awaiting and the component renders in between.
        /// </summary>
        Project project = new Project();
        /// <summary>
        /// Component references captured during rendering.
        /// </summary>
        SELVANO.Client.Pages.Selectors.CompanyPick companyPick;
        SELVANO.Client.Pages.Selectors.ContactPick contactPick;

        /// <summary>
        /// Switches the submit button between its label and a spinner; BuildFormContent reads it on
        /// each render.
        /// </summary>
        bool IsLoadingSave = false;

        /// <summary>
        /// Runs only after the EditForm's DataAnnotations validation passes. UDef values are saved
        /// first, then the project itself.
        /// </summary>
        protected async Task ValidSubmit()
        {
            // Set before the first await so the re-render triggered by the awaits shows the
            // spinner.
            IsLoadingSave = true;

            #region Save UDef Values

            // Each item names its target property in UdefFieldType; items whose name matches no
            // property on the UDef record are skipped.
            foreach (var itemfield in projectCustomFieldsWithValues)
            {
                // Reflection is used because the record exposes numbered properties (String01,
                // Int01, Float01 and so on) rather than a collection.
                var propertyToSet = projectUdefValues.GetType().GetProperty(itemfield.UdefFieldType);

                if (propertyToSet != null)
                {
                    // For string-typed fields a null or empty value is turned into "", so the
                    // string branch below is always taken and clears the property instead of
                    // leaving an old value.
                    if (itemfield.UdefFieldType.StartsWith("Str"))
                    {
                        if (string.IsNullOrEmpty(itemfield.UdefValueString))
                        {
                            itemfield.UdefValueString = "";
                        }
                    }

                    // The first non-null value wins in the order string, int, float, date. For
                    // example, an item with UdefFieldType "Int01", UdefValueString null and
                    // UdefValueInt 5 sets Int01 to 5; if all four values are null, the property is
                    // left unchanged.
                    if (itemfield.UdefValueString != null)
                    {
                        propertyToSet.SetValue(projectUdefValues, itemfield.UdefValueString);
                    }
                    else
                    {
                        if (itemfield.UdefValueInt != null)
                        {
                            propertyToSet.SetValue(projectUdefValues, itemfield.UdefValueInt);
                        }
                        else
                        {
                            if (itemfield.UdefValueFloat != null)
                            {
                                // UdefValueFloat is a double, the type of the FloatNN properties.
                                propertyToSet.SetValue(projectUdefValues, itemfield.UdefValueFloat);
                            }
                            else
                            {
                                if (itemfield.UdefValueDateTime != null)
                                {
                                    propertyToSet.SetValue(projectUdefValues, itemfield.UdefValueDateTime);
                                }
                            }
                        }

                    }

                }
            }

            // Update Project Udef values
            var response = await Http.PutAsJsonAsync("/api/projectudef/" + project.ID.ToString(), projectUdefValues);
            // The record is updated with PUT, keyed by the project id, and a POST follows only
            // when no response object is returned.
            if (response == null)
                await Http.PostAsJsonAsync("/api/projectudef", projectUdefValues);
            #endregion


            // Existing projects are updated with PUT; navigation back happens only on a success
            // status, otherwise the page stays open.
            if (ProjectId != "new")
            {
                // The project id from the loaded model, not the route string, forms the URL.
                var teest =  await Http.PutAsJsonAsync($"/api/projects/{project.ID}", project);
                if (teest.IsSuccessStatusCode)
                    navigationManager.NavigateTo(appData.GetGoBackPage());
            }
            else
            {
                // Without sequences the number is sent as "" unless the user typed one, since a
                // new project's number is otherwise unset.
                if (appData.UseSequence.UseInProject == false)
                    project.ProjectNumber = "";

                // The body is read before the status is checked because on success it carries the
                // new project's id.
                var postResponse = await Http.PostAsJsonAsync("api/projects", project);
                var body = await postResponse.Content.ReadAsStringAsync();
                if (postResponse.IsSuccessStatusCode)
                {
                    // The id comes back as a JSON string, so its quotes are removed before parsing
                    // it into a Guid for the view route.
                    body = body.Replace("\"", "");
                    var guid = new Guid(body);
                    navigationManager.NavigateTo("project/view/" + guid);
                }
                else
                {
                    // A failed create leaves the page for the root route.
                    navigationManager.NavigateTo("/");
                }
            }

            // Reached after NavigateTo has been called, so it matters mainly when the edit PUT
            // fails and the page stays open.
            IsLoadingSave = false;
        }


        /// <summary>
        /// Bound to the Delete button, which BuildFormContent renders only for existing projects.
        /// </summary>
        protected async Task deleteProject()
        {
            if (ProjectId != "")
            {
                // preguntamos si para borrar
                string DialogResult = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + project.Name + "'?" + ";" + Loc["Confirm"]);

                // Any result other than "ok" leaves the project untouched.
                if (DialogResult == "ok")
                {
                    var response = await Http.DeleteAsync("/api/projects/" + ProjectId);

                    // Pops one entry from the history before asking for the go-back page, then
                    // navigates there whatever the delete response was.
                    appData.PopBackPage();
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                }
            }
        }

        /// <summary>
        /// Leaves without saving; edits made in the form are lost because nothing is sent to the
        /// server.
        /// </summary>
        private void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage());
        }

        /// <summary>
        /// Hand-written render tree: JsInitializer, the page heading, then an EditForm whose
        /// content comes from BuildFormContent, followed by a style block. Every element opened
        /// here is closed in the same method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Rendered first on every render, before the page markup.
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "content-wrapper");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-xxl flex-grow-1 container-p-y");
            // The heading shows "Add" for a new project; in edit mode it shows the project number
            // (only when sequences are used) and the name.
            if (ProjectId == "new")
            {
                builder.AddMarkupContent(5, "<h4 class=\"py-0 mb-3\"><span class=\"text-muted fw-light\">Projects /</span> Add</h4>");
            }
            else
            {
                builder.AddMarkupContent(6, "<h4 class=\"py-0 mb-3\">Edit:&nbsp</h4>");
                if (appData.UseSequence.UseInProject)
                {
                    builder.OpenElement(7, "h4");
                    builder.AddAttribute(8, "class", "py-0 mb-3");
                    builder.AddContent(9, project.ProjectNumber);
                    builder.AddMarkupContent(10, "&nbsp");
                    builder.CloseElement();
                }
                builder.OpenElement(11, "h4");
                builder.AddAttribute(12, "class", "py-0 mb-3");
                builder.AddContent(13, project.Name);
                builder.CloseElement();
            }
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-md-12");
            builder.OpenComponent<EditForm>(18);
            // The whole Project is the form model, so validation attributes on Project apply to
            // the inputs bound to its properties.
            builder.AddAttribute(19, "Model", project);
            // OnValidSubmit fires only when the validator finds no errors, so ValidSubmit never
            // sees an invalid model.
            builder.AddAttribute(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The form's EditContext is ignored; BuildFormContent binds directly to the project
            // field.
            builder.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
            // Closes col-md-12, row, the container and content-wrapper in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Defines the narrow label and form-group classes used by AddLabel and the form
            // layout.
            builder.AddMarkupContent(22, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Renders the four cards and the button bar. Each helper call takes a base sequence and
        /// uses fixed offsets from it, so the bases are spaced to keep ranges from overlapping: an
        /// accordion card uses base to base+26, a column base to base+3, an input base to base+6, a
        /// label base to base+3.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Without this component the EditForm would not check the data annotations on Project,
            // and the validation messages below would stay empty.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Basic information
            OpenAccordionCard(builder, 10, "divBasicInfo", Loc["Basic Information"]);

            OpenColumn(builder, 40, "col-md-6 pb-3", "form-floating form-floating-outline");
            AddInput<InputText, string>(builder, 44, "name", Loc["ProjectName"], project.Name, value => project.Name = value, () => project.Name);
            AddLabel(builder, 51, "name", Loc["ProjectName"]);
            AddValidationMessage(builder, 55, () => project.Name);
            CloseColumn(builder);

            // The project number input appears only when the sequence settings allow editing it.
            if (appData.UseSequence.AllowEditProjectSeq)
            {
                OpenColumn(builder, 60, "col-md-6 pb-3", "form-floating form-floating-outline");
                AddInput<InputText, string>(builder, 64, "name", Loc["ProjectNumber"], project.ProjectNumber, value => project.ProjectNumber = value, () => project.ProjectNumber);
                AddLabel(builder, 71, "name", Loc["ProjectNumber"]);
                AddValidationMessage(builder, 75, () => project.ProjectNumber);
                CloseColumn(builder);
            }

            OpenColumn(builder, 80, "col-md-6 pb-3", "form-floating form-floating-outline");
            builder.OpenComponent<SELVANO.Client.Pages.Selectors.CompanyPick>(84);
            builder.AddAttribute(85, "CompanyName", project.CompanyNavigation?.Name);
            builder.AddAttribute(86, "LabelName", (string)Loc["Company"]);
            builder.AddAttribute(87, "CompanyId", project.Company);
            // Only the id is updated on change; CompanyNavigation keeps its earlier value, so the
            // name passed on the next render comes from the picker's own state.
            builder.AddAttribute(88, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => project.Company = value));
            builder.AddComponentReferenceCapture(89, reference => companyPick = (SELVANO.Client.Pages.Selectors.CompanyPick)reference);
            builder.CloseComponent();
            AddValidationMessage(builder, 95, () => project.Company);
            CloseColumn(builder);

            OpenColumn(builder, 100, "col-md-6 pb-3", "form-floating form-floating-outline");
            builder.OpenComponent<SELVANO.Client.Pages.Selectors.ContactPick>(104);
            builder.AddAttribute(105, "LabelName", (string)Loc["Contact"]);
            builder.AddAttribute(106, "ContactName", project.ContactNavigation?.FullName);
            builder.AddAttribute(107, "ContactId", project.Contact);
            builder.AddAttribute(108, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, value => project.Contact = value));
            builder.AddComponentReferenceCapture(109, reference => contactPick = (SELVANO.Client.Pages.Selectors.ContactPick)reference);
            builder.CloseComponent();
            AddValidationMessage(builder, 115, () => project.Contact);
            CloseColumn(builder);

            OpenColumn(builder, 120, "col-md-6 pb-3", "form-floating form-floating-outline");
            // Dates use a nullable DateTime, so a cleared input stores null rather than a default
            // date.
            AddInput<InputDate<DateTime?>, DateTime?>(builder, 124, null, Loc["Start"], project.StartDate, value => project.StartDate = value, () => project.StartDate);
            AddLabel(builder, 131, null, Loc["Start"]);
            AddValidationMessage(builder, 135, () => project.StartDate);
            CloseColumn(builder);

            OpenColumn(builder, 140, "col-md-6 pb-3", "form-floating form-floating-outline");
            AddInput<InputDate<DateTime?>, DateTime?>(builder, 144, null, Loc["End"], project.FinishDate, value => project.FinishDate = value, () => project.FinishDate);
            AddLabel(builder, 151, null, Loc["End"]);
            AddValidationMessage(builder, 155, () => project.FinishDate);
            CloseColumn(builder);

            OpenColumn(builder, 160, "col-md-6 pb-3", "form-check mt-3");
            builder.OpenComponent<InputCheckbox>(164);
            builder.AddAttribute(165, "class", "form-check-input");
            builder.AddAttribute(166, "id", "Closed");
            builder.AddAttribute(167, "Value", project.Closed);
            builder.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => project.Closed = value));
            // ValueExpression lets the input and its validation message address the same
            // Project.Closed field.
            builder.AddAttribute(169, "ValueExpression", (Expression<Func<bool>>)(() => project.Closed));
            builder.CloseComponent();
            builder.OpenElement(170, "label");
            builder.AddAttribute(171, "for", "Closed");
            builder.AddAttribute(172, "class", "form-check-label");
            builder.AddContent(173, (string)Loc["Closed"]);
            builder.CloseElement();
            AddValidationMessage(builder, 175, () => project.Closed);
            CloseColumn(builder);

            CloseAccordionCard(builder);

            // Segment information
            OpenAccordionCard(builder, 180, "divFinanceInfo", Loc["Segment Information"]);

            OpenColumn(builder, 210, "col-md-6 pb-3", "form-floating form-floating-outline");
            // The combo box binds project.Type (a nullable Guid) to the ID of a ProjectType and
            // shows its Name, as set by the field settings below.
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<Guid?, ProjectType>>(214);
            builder.AddAttribute(215, "CssClass", "select2 form-select");
            builder.AddAttribute(216, "PopupHeight", "230px");
            builder.AddAttribute(217, "Autofill", true);
            // Reads the cache filled at the end of OnInitializedAsync; before that completes the
            // source is whatever AppData already held.
            builder.AddAttribute(218, "DataSource", appData.ProjectTypeCache);
            builder.AddAttribute(219, "Value", project.Type);
            builder.AddAttribute(220, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => project.Type = value));
            builder.AddAttribute(221, "ValueExpression", (Expression<Func<Guid?>>)(() => project.Type));
            builder.AddAttribute(222, "ChildContent", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(0);
                settingsBuilder.AddAttribute(1, "Text", "Name");
                settingsBuilder.AddAttribute(2, "Value", "ID");
                settingsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            AddLabel(builder, 225, null, Loc["ProjectType"]);
            AddValidationMessage(builder, 229, () => project.Type);
            CloseColumn(builder);

            OpenColumn(builder, 240, "col-md-6 pb-3", "form-floating form-floating-outline");
            // Same pattern as the company picker: the change callback sets only the KAM id.
            builder.OpenComponent<SELVANO.Client.Pages.Selectors.EmployeePick>(244);
            builder.AddAttribute(245, "EmployeeFullName", project.KAMNavigation?.FullName);
            builder.AddAttribute(246, "LabelName", (string)Loc["KAM"]);
            builder.AddAttribute(247, "EmployeeId", project.KAM);
            builder.AddAttribute(248, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => project.KAM = value));
            builder.CloseComponent();
            AddValidationMessage(builder, 250, () => project.KAM);
            CloseColumn(builder);

            CloseAccordionCard(builder);

            // Contact information
            OpenAccordionCard(builder, 260, "divContactInfo", Loc["Contact Information"]);

            OpenColumn(builder, 290, "col-md-6 pb-3", "form-floating form-floating-outline");
            builder.OpenComponent<InputTextArea>(294);
            builder.AddAttribute(295, "rows", "7");
            builder.AddAttribute(296, "class", "form-control");
            builder.AddAttribute(297, "placeholder", (string)Loc["ProjectAddress"]);
            builder.AddAttribute(298, "Value", project.Street);
            builder.AddAttribute(299, "ValueChanged", EventCallback.Factory.Create<string>(this, value => project.Street = value));
            builder.AddAttribute(300, "ValueExpression", (Expression<Func<string>>)(() => project.Street));
            builder.CloseComponent();
            AddLabel(builder, 301, null, Loc["ProjectAddress"]);
            AddValidationMessage(builder, 305, () => project.Street);
            CloseColumn(builder);

            // Opens a nested column whose inner div is a row; City, Country and Zip render inside
            // it, and the CloseColumn after Zip closes it.
            OpenColumn(builder, 310, "col-md-6", "row");

            OpenColumn(builder, 320, "col-md-12 pb-3", "form-floating form-floating-outline");
            AddInput<InputText, string>(builder, 324, null, Loc["City"], project.City, value => project.City = value, () => project.City);
            AddLabel(builder, 331, null, Loc["City"]);
            AddValidationMessage(builder, 335, () => project.City);
            CloseColumn(builder);

            OpenColumn(builder, 340, "col-md-12 pb-3", "form-floating form-floating-outline");
            // Country is stored as the ID string of the selected Country, while CountryName is
            // shown.
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<string, Country>>(344);
            builder.AddAttribute(345, "id", "country");
            builder.AddAttribute(346, "CssClass", "form-select select2");
            builder.AddAttribute(347, "PopupHeight", "230px");
            builder.AddAttribute(348, "Autofill", true);
            builder.AddAttribute(349, "Placeholder", "Select Country");
            builder.AddAttribute(350, "DataSource", appData.CountryCache);
            builder.AddAttribute(351, "Value", project.Country);
            builder.AddAttribute(352, "ValueChanged", EventCallback.Factory.Create<string>(this, value => project.Country = value));
            builder.AddAttribute(353, "ValueExpression", (Expression<Func<string>>)(() => project.Country));
            builder.AddAttribute(354, "ChildContent", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(0);
                settingsBuilder.AddAttribute(1, "Text", "CountryName");
                settingsBuilder.AddAttribute(2, "Value", "ID");
                settingsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            AddLabel(builder, 355, "country", Loc["Country"]);
            AddValidationMessage(builder, 359, () => project.Country);
            CloseColumn(builder);

            OpenColumn(builder, 360, "col-md-12 pb-3", "form-floating form-floating-outline");
            AddInput<InputText, string>(builder, 364, null, Loc["Zip"], project.Zip, value => project.Zip = value, () => project.Zip);
            AddLabel(builder, 371, null, Loc["Zip"]);
            AddValidationMessage(builder, 375, () => project.Zip);
            CloseColumn(builder);

            CloseColumn(builder);

            CloseAccordionCard(builder);

            // Additional information
            if (ProjectCustomFields != null)
            {
                OpenAccordionCard(builder, 380, "divAdditionalInfo", Loc["Additional Information"]);
                builder.OpenElement(410, "div");
                builder.AddAttribute(411, "class", "col-md-6 pb-3");
                foreach (var field in ProjectCustomFields)
                {
                    // Pairs each definition with its editable value by name; the input then binds
                    // to that Field object.
                    Field fieldValue = projectCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == field.FieldName);
                    // These sequence numbers repeat on each pass of the loop, which keeps the same
                    // numbers in the render tree for every custom field.
                    builder.OpenElement(412, "div");
                    builder.AddAttribute(413, "class", "form-floating form-floating-outline");
                    AddCustomFieldInput(builder, 420, field, fieldValue);
                    AddLabel(builder, 490, null, Loc[field.FieldName]);
                    builder.CloseElement();
                }
                builder.CloseElement();
                CloseAccordionCard(builder);
            }

            builder.OpenElement(500, "div");
            // With no Delete button in new mode the buttons are pushed to the right; in edit mode
            // Delete sits on the left and the save and cancel buttons on the right.
            builder.AddAttribute(501, "class", "d-flex justify-content-" + (ProjectId == "new" ? "end" : "between"));
            // This div is opened in both modes, so the flex container always has two children.
            builder.OpenElement(502, "div");
            if (ProjectId != "new")
            {
                builder.OpenElement(503, "button");
                builder.AddAttribute(504, "type", "button");
                builder.AddAttribute(505, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteProject));
                builder.AddAttribute(506, "class", "btn btn-warning me-2 waves-effect waves-light");
                builder.AddContent(507, (string)Loc["Delete"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(510, "div");
            builder.OpenElement(511, "button");
            // A submit button inside the EditForm, so clicking it runs validation and then
            // ValidSubmit.
            builder.AddAttribute(512, "type", "submit");
            builder.AddAttribute(513, "class", "btn btn-primary me-2 waves-effect waves-light");
            // Shows the spinner while ValidSubmit is running.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(514, "<div style=\"width: 36px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(515, "div");
                builder.AddContent(516, (string)Loc["Save"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(517, " ");
            builder.OpenElement(518, "button");
            builder.AddAttribute(519, "type", "button");
            builder.AddAttribute(520, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(521, "class", "btn btn-outline-secondary waves-effect");
            builder.AddContent(522, (string)Loc["Cancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Picks the input type from the start of FieldType: "String", "Int" or "Float". Other
        /// types render no input, only the label added by the caller. Each branch uses its own
        /// offset block from sequence, so with sequence 420 the string input takes 420 to 426 and
        /// its message 430, the int input 440 to 446 and 450, and the float input 460 to 466 and
        /// 470, all below the label at 490.
        /// </summary>
        private void AddCustomFieldInput(RenderTreeBuilder builder, int sequence, CustomFields field, Field fieldValue)
        {
            if (field.FieldType.StartsWith("String"))
            {
                AddInput<InputText, string>(builder, sequence, null, Loc[field.FieldName], fieldValue.UdefValueString, value => fieldValue.UdefValueString = value, () => fieldValue.UdefValueString);
                AddValidationMessage<string>(builder, sequence + 10, () => projectUdefValues.String01);
            }
            else if (field.FieldType.StartsWith("Int"))
            {
                AddInput<InputNumber<int?>, int?>(builder, sequence + 20, null, Loc[field.FieldName], fieldValue.UdefValueInt, value => fieldValue.UdefValueInt = value, () => fieldValue.UdefValueInt);
                AddValidationMessage<int?>(builder, sequence + 30, () => projectUdefValues.Int01);
            }
            else if (field.FieldType.StartsWith("Float"))
            {
                AddInput<InputNumber<double?>, double?>(builder, sequence + 40, null, Loc[field.FieldName], fieldValue.UdefValueFloat, value => fieldValue.UdefValueFloat = value, () => fieldValue.UdefValueFloat);
                AddValidationMessage<double?>(builder, sequence + 50, () => projectUdefValues.Float01);
            }
        }

        /// <summary>
        /// Emits one Blazor input component with the attributes InputBase needs for two-way
        /// binding. The constraint guarantees TComponent accepts Value, ValueChanged and
        /// ValueExpression of the same TValue. Offset +1 is left unused when no id is given, so the
        /// later offsets stay fixed.
        /// </summary>
        private void AddInput<TComponent, TValue>(RenderTreeBuilder builder, int sequence, string? id, string placeholder, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
            where TComponent : InputBase<TValue>
        {
            builder.OpenComponent<TComponent>(sequence);
            if (id != null)
                builder.AddAttribute(sequence + 1, "id", id);
            builder.AddAttribute(sequence + 2, "class", "form-control");
            builder.AddAttribute(sequence + 3, "placeholder", placeholder);
            builder.AddAttribute(sequence + 4, "Value", value);
            builder.AddAttribute(sequence + 5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // InputBase uses this expression to find the field in the EditContext; it is what
            // links the input to its validation message.
            builder.AddAttribute(sequence + 6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds a label after the input, which the form-floating wrapper needs for its layout;
        /// "for" is set only when an id is given.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string? forId, string text)
        {
            builder.OpenElement(sequence, "label");
            if (forId != null)
                builder.AddAttribute(sequence + 1, "for", forId);
            builder.AddAttribute(sequence + 2, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 3, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the validation errors for the field the expression points to, matched by the same
        /// model and member as the input's ValueExpression.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> forField)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", forField);
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens two nested divs, an outer column and an inner wrapper, and leaves both open; every
        /// call must be matched by one CloseColumn.
        /// </summary>
        private static void OpenColumn(RenderTreeBuilder builder, int sequence, string columnClass, string innerClass)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", columnClass);
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", innerClass);
        }

        /// <summary>
        /// Closes the inner wrapper, then the outer column.
        /// </summary>
        private static void CloseColumn(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opens a Bootstrap card holding an accordion item that starts expanded, and leaves the
        /// inner row div open for the caller's columns. idPrefix builds the linked ids, for example
        /// "divBasicInfo" gives the parent "divBasicInfoAccordionParent" and the collapse target
        /// "#divBasicInfoAccordion". Seven elements stay open, which CloseAccordionCard closes.
        /// </summary>
        private static void OpenAccordionCard(RenderTreeBuilder builder, int sequence, string idPrefix, string title)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "card mb-4");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "accordion");
            builder.AddAttribute(sequence + 4, "id", idPrefix + "AccordionParent");
            builder.OpenElement(sequence + 5, "div");
            builder.AddAttribute(sequence + 6, "class", "accordion-item active");
            builder.OpenElement(sequence + 7, "button");
            builder.AddAttribute(sequence + 8, "type", "button");
            builder.AddAttribute(sequence + 9, "class", "accordion-button");
            builder.AddAttribute(sequence + 10, "data-bs-toggle", "collapse");
            builder.AddAttribute(sequence + 11, "data-bs-target", "#" + idPrefix + "Accordion");
            builder.AddAttribute(sequence + 12, "aria-expanded", "true");
            builder.AddAttribute(sequence + 13, "aria-controls", idPrefix + "Accordion");
            // The header button and its title are closed here; only the card, accordion, item,
            // collapse, bodies and row stay open.
            builder.OpenElement(sequence + 14, "h4");
            builder.AddAttribute(sequence + 15, "class", "card-header");
            builder.AddContent(sequence + 16, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(sequence + 17, "div");
            builder.AddAttribute(sequence + 18, "id", idPrefix + "Accordion");
            builder.AddAttribute(sequence + 19, "class", "accordion-collapse collapse show");
            builder.AddAttribute(sequence + 20, "data-bs-parent", "#" + idPrefix + "AccordionParent");
            builder.OpenElement(sequence + 21, "div");
            builder.AddAttribute(sequence + 22, "class", "accordion-body pt-0");
            builder.OpenElement(sequence + 23, "div");
            builder.AddAttribute(sequence + 24, "class", "card-body pt-0 mt-0");
            builder.OpenElement(sequence + 25, "div");
            builder.AddAttribute(sequence + 26, "class", "row mt-0");
        }

        /// <summary>
        /// Must follow each OpenAccordionCard, after any columns inside it are closed, so the seven
        /// closes match the seven elements left open.
        /// </summary>
        private static void CloseAccordionCard(RenderTreeBuilder builder)
        {
            // row, card body, accordion body, collapse, item, accordion, card
            for (int i = 0; i < 7; i++)
                builder.CloseElement();
        }
    }
}
