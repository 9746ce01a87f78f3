/*
 * Shows one project page. It loads the tab and custom-field definitions placed on projects, loads
 * the project's user-defined field values (creating an empty record if that fetch fails), then
 * loads the project itself and records it in the app history. OnParametersSetAsync reloads the
 * definitions and field values only when ProjectId differs from loadedUdefProjectId, but it
 * refetches the project on every call and applies any pending tab request left in appData. Menu
 * actions open popup editors, navigate, open a document dialog or refresh the project. The Add
 * methods fill a fresh CrmContext on appData before navigating, so the target page reads this
 * project's company and contact from that shared state.
 */
#pragma warning disable CS4014
#pragma warning disable CS8618

using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Pages.Documents;
using SELVANO.Shared.Enum;
using System.Collections.Generic;
using SELVANO.Client.Pages.Editors.ProjectViews;
using SELVANO.Client.Pages.Frames;
using SELVANO.Client.Pages.Editors.CompanyViews;
using BlazorDialog;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    [Authorize(Roles = "User")]
    [Route("/project/view/{ProjectId}")]
    public partial class ProjectView
    {
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private SELVANO.Client.Services.AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Holds the user-defined field record for the current project; it is replaced whenever a
        /// fetch returns a non-null record.
        /// </summary>
        private ProjectUdef projectUdefValues = new ProjectUdef();
        /// <summary>
        /// Used only as the object whose GetUdefValues pairs the udef record with the project
        /// custom-field definitions.
        /// </summary>
        private Field fields = new Field();

        private Project project = new Project();
        List<CustomTabs> ProjectCustomTabs { get; set; }
        List<CustomFields> ProjectCustomFields { get; set; }

        /// <summary>
        /// The fields paired with their values that GetValue reads from; it is reset to empty
        /// before each load, so a failed load leaves no stale values.
        /// </summary>
        List<Field> projectCustomFieldsWithValues = new List<Field>();
        private string pageTitle = "Show Projects";
        private bool IsLoadingEditAdditionalSegment = false;
        private bool IsLoadingBasic = false;
        private bool IsLoadingEditAdditional = false;
        private bool IsLoadingEditContactInformation = false;
        private bool ShowProjectNumber = false;
        /// <summary>
        /// All five popup editors start as null; EditBasic and the other Edit methods call
        /// ShowEditor on them, so each must be assigned before its method runs.
        /// </summary>
        private ProjectBasicPopEdit projectBasicPopEdit = null; // القيمة الافتراضية null
        private ProjectSegmentPopEdit projectSegmentPopEdit = null; // القيمة الافتراضية null
        private ProjectAdditionalPopEdit projectAdditionalPopEdit = null; // القيمة الافتراضية null
        private ProjectContactPopEdit projectContactPopEdit = null; // القيمة الافتراضية null
        private ProjectDescriptionPopEdit projectDescriptionPopEdit = null; // القيمة الافتراضية null
        private CreateDocumentDlg? createDocumentDlg;

        [Parameter] public string ProjectId { get; set; }
        /// <summary>
        /// Records which ProjectId the definitions and udef values were loaded for;
        /// OnParametersSetAsync compares it with ProjectId to decide whether to reload them.
        /// </summary>
        private string loadedUdefProjectId;
        private int TabIndex { get; set; }
        private SfTab tabControl { get;  set; }
        #region Load Data
        protected override async Task OnInitializedAsync()
        {
            // The id is stored before any await, so a parameter pass that happens during loading
            // does not start a second load for the same id.
            loadedUdefProjectId = ProjectId;
            projectCustomFieldsWithValues = new List<Field>();
            var customtabsResponse = await Http.GetFromJsonAsync<CustomTabs[]>("api/CustomTabs");
            var customFieldsResponse = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (customtabsResponse != null)
            {
                // Only entries whose placement is exactly "Projekt" are kept; a null response
                // leaves the list unassigned.
                ProjectCustomTabs = customtabsResponse.Where(tab => tab.TabPlacement == "Projekt").ToList();
            }
            if (customFieldsResponse != null)
            {
                ProjectCustomFields = customFieldsResponse.Where(field => field.FieldPlacement == "Projekt").ToList();
            }

            // Any exception from the udef fetch, for example when no record exists yet, leads to
            // the catch block. That block posts an empty record keyed by the project id and
            // fetches it again.
            try
            {
                var projectUdef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + ProjectId);
                if (projectUdef is not null)
                {
                    projectUdefValues = projectUdef;
                    projectCustomFieldsWithValues = fields.GetUdefValues<ProjectUdef>(projectUdefValues, ProjectCustomFields);

                }
            }
            catch
            {
                // Guid.Parse throws on an id that is not a GUID, and this exception is not caught
                // here.
                ProjectUdef emptyProjectUdef = new ProjectUdef()
                {
                    ProjectId = Guid.Parse(ProjectId)
                }
                ;
                await Http.PostAsJsonAsync("api/projectudef", emptyProjectUdef);

                var projectUdef = await Http.GetFromJsonAsync<ProjectUdef>("api/projectudef/" + ProjectId);
                if (projectUdef is not null)
                {
                    projectUdefValues = projectUdef;
                    projectCustomFieldsWithValues = fields.GetUdefValues<ProjectUdef>(projectUdefValues, ProjectCustomFields);
                }
            }

        }
        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter change, so moving to another project id reloads the project
            // and pushes a new history entry. The udef values and custom fields are loaded in
            // OnInitializedAsync, which is run again here when the project id has changed.
            if (loadedUdefProjectId != ProjectId)
            {
                await OnInitializedAsync();
            }
            ShowProjectNumber = appData.UseSequence.UseInProject;
            // The id is sent inside literal braces in the request path. The same path is used by
            // RefreshDetails.
            var response = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");
            project = response;
            // The history label joins the name and the project number with a space, for example
            // "Harbour 1042".
            appData.AddToHistory("project", project.ID, project.Name + " " + project.ProjectNumber);
            appData.AddPageToHistory(navigationManager.Uri);

            // A tab request left by another page is applied once: "projectpart" selects tab 2,
            // "infotags" tab 3 and "opportunity" tab 4. Any other value selects nothing. The
            // request is cleared either way.
            if (appData.CurrentTabId != null)
            {
                switch (appData.CurrentTabId)
                {
                    case "projectpart":
                        await SelectTab(2);
                        break;
                    case "infotags":
                        await SelectTab(3);
                        break;
                    case "opportunity":
                        await SelectTab(4);
                        break;
                }
                appData.CurrentTabId = null;
            }

        }
        /// <summary>
        /// Refetches only the project record; the custom-field definitions and udef values are left
        /// as they are.
        /// </summary>
        protected async Task RefreshDetails()
        {
            var response = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");
            project = response;

        }
        #endregion
        #region Local Edit
        protected async Task EditBasic()
        {
            // The flag stays true while the awaited editor call runs and is reset after it
            // returns.
            IsLoadingBasic = true;
            await projectBasicPopEdit.ShowEditor(ProjectId);
            IsLoadingBasic = false;
        }
        protected async Task EditSegment()
        {
            IsLoadingEditAdditionalSegment = true;
            await projectSegmentPopEdit.ShowEditor(ProjectId);
            IsLoadingEditAdditionalSegment = false;
        }
        protected async Task EditAdditional()
        {
            IsLoadingEditAdditional = true;
            await projectAdditionalPopEdit.ShowEditor(ProjectId);
            IsLoadingEditAdditional = false;
        }
        protected async Task EditContact()
        {
            IsLoadingEditContactInformation = true;
            await projectContactPopEdit.ShowEditor(ProjectId);
            IsLoadingEditContactInformation = false;
        }
        public async Task EditDescription()
        {
            await projectDescriptionPopEdit.ShowEditor(ProjectId);
        }
        #endregion
        #region Related Entities
        public void AddActivity()
        {
            // A new context replaces any earlier one, so nothing from an earlier action carries
            // over into the new activity.
            appData.crmContext = new SELVANO.Client.Services.CrmContext();
            appData.crmContext.activityType = enumActivityType.Task;
            // The new activity is a task with zero duration, assigned to the current employee, and
            // its start time is computed from the current local time.
            appData.crmContext.activityLocalStart = SELVANO.Client.Helpers.Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            appData.crmContext.project = project;
            appData.crmContext.contact = project.ContactNavigation;
            appData.crmContext.company = project.CompanyNavigation;
            navigationManager.NavigateTo("activity/edit/new");
        }

        #endregion
        private async Task SelectTab(int tabIndex)
        {
            // The index is stored even when the tab control has not been rendered yet. The refresh
            // only runs once the control reference exists.
            TabIndex = tabIndex;
            if (this.tabControl != null)
            {
                await this.tabControl.RefreshAsync();
            }

        }
        private async Task MenuSelected(string args)
        {
            switch (args)
            {
                case "back":
                    // Goes to whatever page the app history reports as the previous one.
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                    break;
                case "editall":
                    navigationManager.NavigateTo("project/edit/" + project.ID.ToString());
                    break;
                case "editbasic":
                    await EditBasic();
                    break;
                case "editsegment":
                    await EditSegment();
                    break;
                case "editadditional":
                    await EditAdditional();
                    break;
                case "editcontact":
                    await EditContact();
                    break;
                case "merge":

                    // Opens the document dialog with the project's KAM, company, contact and id.
                    // The other arguments are null or empty.
                    await createDocumentDlg.ShowDlg("omail", project.KAM, null, project.Company, project.Contact, null, null, project.ID, null, null, "");
                    break;
                case "refresh":
                    await RefreshDetails();
                    break;

            }
        }

        #region SupPage
        /// <summary>
        /// Like AddActivity, it fills a fresh shared context, but it sets only the project, contact
        /// and company before opening a new opportunity.
        /// </summary>
        internal void AddOpportunity()
        {
            appData.crmContext = new SELVANO.Client.Services.CrmContext();
            appData.crmContext.project = project;
            appData.crmContext.contact = project.ContactNavigation;
            appData.crmContext.company = project.CompanyNavigation;
            navigationManager.NavigateTo("opportunity/edit/new");
        }
        #endregion

        #region UserDefinedField
        /// <summary>
        /// Returns the first non-null value in the order string, int, float. For example, a null
        /// string with int 5 gives "5". The float is formatted with the current culture.
        /// </summary>
        private string GetValue(Field field)
        {
            if (field is not null)
            {
                if (field.UdefValueString != null) return field.UdefValueString;
                else if (field.UdefValueInt != null) return field.UdefValueInt.ToString();
                else if (field.UdefValueFloat != null) return field.UdefValueFloat.ToString();
            }

            // Both a null field and a field with all three values null give an empty string.
            return string.Empty;
        }
        #endregion
    }
}
