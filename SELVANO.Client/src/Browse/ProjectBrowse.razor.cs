/*
 * Code-behind for a Blazor page that lists projects in a Syncfusion grid fed by an OData endpoint.
 * On initialization it restores the search criteria from appData and localStorage, loads the
 * custom field definitions and the udef rows, and then builds GridQuery. Every later change to the
 * criteria goes through SetGridQuery, which stores the criteria back in appData and refreshes the
 * grid. The custom-column template calls FindUdef and then reads projectCustomFieldsWithValues,
 * using GetValue to turn each field into text. A row click stores the project and its row index in
 * appData.crmContext, so OnDataBound can select that row again on a later visit.
 */
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using System.Web;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "User")]
    [Route("/project/browse")]
    public partial class ProjectBrowse
    {
        [Inject] public IJSRuntime JsRuntime { get; set; }

        [Inject] private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        [Inject] private AppData? appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        private List<CustomFields>? ProjectCustomFields;

        private List<Field>? projectCustomFieldsWithValues;
        public bool ColumnsLoaded = false;
        public SfGrid<Project> Grid;
        public Query GridQuery;
        public string? SearchText;
        public string? SearchInfoText;
        public bool SearchMine;
        public bool ShowProjectNumber;
        private bool advanced;

        private ProjectUdef projectUdefValues = new ProjectUdef();
        private List<ProjectUdef> udefValuesList = new List<ProjectUdef>();
        Field fields = new Field();

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender == true)
            {
                await JsRuntime.InvokeVoidAsync("showToolTips");
            }
        }

        private string GetOdataAddress()
        {
            // Each navigation property named in $expand is returned with its project row, so the
            // grid can show the related data without separate requests.
            var result = Http.BaseAddress.AbsoluteUri + "odata/odprojects?$expand=companynavigation,contactnavigation,countrynavigation,kamnavigation,typenavigation";

            return result;
        }

        protected override async Task OnInitializedAsync()
        {
            ShowProjectNumber = appData.UseSequence.UseInProject;

            // The history is reset, so this browse page becomes its only entry.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);

            // The criteria saved by SetGridQuery on an earlier visit are restored here, so the
            // grid reopens with the same search.
            SearchText = appData.ProjectSearchText;
            SearchInfoText = appData.ProjectSearchInfoText;
            SearchMine = appData.ProjectSearchMine;

            projectCustomFieldsWithValues = new List<SELVANO.Shared.Models.Field>();

            try
            {
                var result = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (result != null)
                {
                    // Only definitions whose FieldPlacement equals "Projekt" are kept. If the
                    // response is null, ProjectCustomFields stays null.
                    ProjectCustomFields = result.Where(field => field.FieldPlacement == "Projekt").ToList();
                }

                var udef = await Http.GetFromJsonAsync<ProjectUdef[]>("api/projectudef");
                if (udef != null)
                {
                    udefValuesList = udef.ToList<ProjectUdef>();
                }
            }
            catch (Exception e)
            {
                // A failure is only logged and the page still loads. If the first request throws,
                // the udef request never runs and udefValuesList stays empty.
                Console.WriteLine(e.Message);
            }
            // This is set whether or not the loads above succeeded.
            ColumnsLoaded = true;

            try
            {
                // This value overrides the SearchMine restored from appData. OnSearchMineChange
                // writes "True" or "False", which Convert.ToBoolean accepts. Any other text throws
                // a FormatException, and the catch below then falls back to false.
                string result = await JsRuntime.InvokeAsync<string>("localStorage.getItem", "ProjSearchMine");
                Console.WriteLine("Result from localStorage: " + result);
                SearchMine = !string.IsNullOrEmpty(result) ? Convert.ToBoolean(result) : false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SearchMine = false;
            }

            // The query is built last, once SearchMine has its final value.
            SetGridQuery();
        }

        /// <summary>
        /// Called from the custom-column template for every row and field. It overwrites the shared
        /// projectCustomFieldsWithValues, so the template must read that list right after each
        /// call. If the project has no udef row yet, an empty one is posted and kept in udefValuesList.
        /// </summary>
        public void FindUdef(Guid id)
        {
            // FirstOrDefault takes the first row with a matching ProjectId, or null if there is
            // none.
            projectUdefValues = udefValuesList.FirstOrDefault(u => u.ProjectId == id);

            if (projectUdefValues == null)
            {
                ProjectUdef newUdef = new ProjectUdef { ProjectId = id };

                // The post is not awaited and its result is discarded. Because the new row is
                // added to udefValuesList at once, later calls for the same id find it and do not
                // post again.
                _ = Http.PostAsJsonAsync("api/projectudef", newUdef);
                udefValuesList.Add(newUdef);
                projectUdefValues = newUdef;
            }
            projectCustomFieldsWithValues = fields.GetUdefValues<ProjectUdef>(projectUdefValues, ProjectCustomFields);
        }

        /// <summary>
        /// Returns the first non-null value, checked in the order string, int, float. For example,
        /// a null string and UdefValueInt 5 gives "5". A null field, or a field with all three
        /// values null, gives an empty string.
        /// </summary>
        public string GetValue(Field field)
        {
            if (field != null)
            {
                if (field.UdefValueString != null)
                {
                    return field.UdefValueString;
                }
                else if (field.UdefValueInt != null)
                {
                    return field.UdefValueInt.ToString();
                }
                else if (field.UdefValueFloat != null)
                {
                    return field.UdefValueFloat.ToString();
                }
            }
            return string.Empty;

        }

        public async Task OnDataBound(object args)
        {
            // Adding from the project view (participant, activity, opportunity) keeps the project but no row.
            if (appData.crmContext.project != null && appData.crmContext.selectedrowindex != null)
            {
                // The cast is needed because selectedrowindex is nullable; it was checked for null
                // just above.
                await Grid.SelectRowAsync((int)appData.crmContext.selectedrowindex);
            }
        }

        private void SetGridQuery()
        {
            // A new Query is built on each call, so parameters from earlier searches are dropped.
            // Null and empty strings are both skipped. Text is escaped, so "a b" is sent as
            // "a%20b". SearchMine is only sent when it is true.
            Query query = new Query();

            if (SearchText != null && SearchText != "")
            {
                query = query.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            if (SearchInfoText != null && SearchInfoText != "")
            {
                query = query.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            }
            if (SearchMine == true)
            {
                query = query.AddParams("SearchMine", SearchMine);
            }

            GridQuery = query;

            // These values are read back by OnInitializedAsync on the next visit.
            appData.ProjectSearchText = SearchText;
            appData.ProjectSearchInfoText = SearchInfoText;
            appData.ProjectSearchMine = SearchMine;

            // The null check is needed because the first call comes from OnInitializedAsync,
            // before the grid has rendered and Grid is assigned.
            Grid?.Refresh();
        }

        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        public async void OnSearchMineChange(ChangeEventArgs<bool> args)
        {
            if (args.Checked)
            {
                SearchMine = true;
            }
            else
            {
                SearchMine = false;
            }

            // bool.ToString gives "True" or "False", the form that OnInitializedAsync converts
            // back with Convert.ToBoolean.
            await JsRuntime.InvokeVoidAsync("localStorage.setItem", "ProjSearchMine", SearchMine.ToString());

            SetGridQuery();
        }

        public void RecordClickHandler(RecordClickEventArgs<Project> args)
        {
            // Clicks in a command column are ignored, so its buttons act without opening the
            // project.
            if (args.Column.Type != ColumnType.CommandColumn)
            {
                var id = args.RowData.ID;
                // The row index and project are stored so OnDataBound can reselect this row when
                // the grid is bound again.
                appData.crmContext.selectedrowindex = args.RowIndex;
                appData.crmContext.project = args.RowData;

                // The history is reset to this page, so it becomes the only entry before the view
                // page opens.
                appData.ClearPageHistory();
                appData.AddPageToHistory(navigationManager.Uri);


                navigationManager.NavigateTo("/project/view/" + id.ToString(), false, false);
            }
        }

        public void AddProject()
        {
            // Unlike RecordClickHandler, this adds the current page to the existing history
            // without clearing it first.
            appData.AddPageToHistory(navigationManager.Uri);

            // A new CrmContext replaces the old one, discarding the stored project and row index.
            appData.crmContext = new CrmContext();

            navigationManager.NavigateTo("project/edit/new", false, false);
        }

        public async Task Refresh()
        {
            await Grid.Refresh();
        }

        /// <summary>
        /// This clears both the search parameters, through SetGridQuery (which also stores the
        /// empty values in appData), and every column filter on the grid.
        /// </summary>
        public async Task ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchMine = false;

            SetGridQuery();

            await Grid.ClearFilteringAsync();
        }
        public void advancedChecked(ChangeEventArgs<bool> args)
        {
            // The value is only stored here; nothing else in this class reads advanced.
            advanced = args.Checked;
        }

        public async Task ToolbarClicked(string args)
        {
            // An action string that matches no case does nothing.
            switch (args)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    AddProject();
                    break;
                case "clearcriteria":
                    await ClearCriteria();
                    break;
                case "columns":
                    await Grid.OpenColumnChooserAsync(400, 20);
                    StateHasChanged();
                    break;
            }
        }

        /// <summary>
        /// Handles a three-state checkbox. true or false filters the Closed column by that value,
        /// and null removes only the Closed filter.
        /// </summary>
        private async Task OnClosedValueChange(ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Closed", "equal", args.Checked);
            }
            else
            {
                await Grid.ClearFilteringAsync("Closed");
            }
        }
    }
}
