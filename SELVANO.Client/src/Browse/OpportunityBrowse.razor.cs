/*
 * Code-behind for the opportunity list page: it shows opportunities in a Syncfusion grid and lets
 * the user filter them, open or add one, and export them to Excel. On initialization it loads the
 * custom field definitions and their values, the sales model stages and the stored "mine" setting,
 * then builds the grid query. Every search control feeds SetGridQuery, which rebuilds the query
 * parameters sent with the grid's data requests and refreshes the grid. Clicking a row stores the
 * row index and record in appData.crmContext, and OnDataBound reselects that row when the grid
 * next binds.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Toasts;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Utils = SELVANO.Client.Helpers.Utils;


namespace SELVANO.Client.Pages.Browse
{
    [Route("/opportunity/browse")]
    public partial class OpportunityBrowse
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private SfToastService toastService { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Values for the opportunity most recently passed to FindUdef; replaced on each call.
        /// </summary>
        private OpportunityUdef opportunityUdefValues = new OpportunityUdef();
        /// <summary>
        /// Custom field definitions limited to opportunity placement; stays null if the request
        /// fails or returns null, because the catch below only logs.
        /// </summary>
        private List<CustomFields> OpportunityCustomFields;
        private List<Field> opportunityCustomFieldsWithValues;
        /// <summary>
        /// Local cache of every opportunity's udef record, read by FindUdef and by the Excel cell
        /// handler.
        /// </summary>
        private List<OpportunityUdef> udefValuesList = new List<OpportunityUdef>();
        private Field fields = new Field();

        /// <summary>
        /// Only used to checck if the grid columns are loaded before the grid is rendered.
        /// </summary>
        public bool ColumnsLoaded;
        public SfGrid<Opportunity> Grid;
        public Query GridQuery;
        public List<SalesPhases> salesstages = new List<SalesPhases>();
        public string SearchText;
        public string SearchInfoText;
        public bool SearchMine;
        public bool SearchClosed;
        public string wonstages { get; set; }
        public string pipelinestages { get; set; }
        public string loststages { get; set; }
        public SalesPhases selectedsalesstage { get; set; }
        public int selectedsalesstageid { get; set; }
        /// <summary>
        /// Copied from appData.UseSequence.UseInOpportunity during initialization.
        /// </summary>
        public bool ShowOpportunityNumber;
        bool advanced = false;
        private bool ExportingToExcel { get; set; }

        private bool ExportCheck { get; set; }

        [Inject]
        public IJSRuntime JsRuntime { get; set; }

        private string GetOdataAddress()
        {
            // The same expand list pulls in the navigation entities that the export needs, so
            // exported rows carry related names without further requests.
            return Http.BaseAddress.AbsoluteUri + "odata/odopportunities?$expand=salesstagenavigation,companynavigation,contactnavigation,suppliernavigation,kamnavigation";
        }

        protected override async Task OnInitializedAsync()
        {
            ShowOpportunityNumber = appData.UseSequence.UseInOpportunity;
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);

            // Reset here so it is never null, even when the fetches below fail.
            opportunityCustomFieldsWithValues = new List<Field>();
            try
            {
                var allfields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (allfields != null)
                    OpportunityCustomFields = allfields.Where(field => field.FieldPlacement == "Salgsmulighed").ToList();

                var allUdefs = await Http.GetFromJsonAsync<OpportunityUdef[]>("api/opportunityudef");
                if (allUdefs != null)
                    udefValuesList = allUdefs.ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // Set after the try/catch, so the grid columns render even when loading the custom
            // fields failed.
            ColumnsLoaded = true;

            // The stage list is cached on appData and fetched only the first time, so later visits
            // reuse it.
            if (appData.SalesModelStageCache == null)
            {
                appData.SalesModelStageCache = await Http.GetFromJsonAsync<SalesModelStage[]>("api/salesmodelstages");
            }

            // Builds space-separated name lists starting from null; for two won stages named A and
            // B, wonstages becomes "A B " with a trailing space.
            foreach (var item in appData.SalesModelStageCache)
            {
                if (item.InPipelineChart)
                    pipelinestages = pipelinestages + item.Name + " ";
                if (item.EqualsWon)
                    wonstages = wonstages + item.Name + " ";
                if (item.EqualsLost)
                    loststages = loststages + item.Name + " ";
            }
            // Dropdown choices: Id 1 shows the won stage names, Id 2 the fixed label "Pipeline",
            // Id 3 the lost stage names; the Id is what is sent to the server as SalesPhase.
            salesstages.Add(new SalesPhases { Id = 1, Phasename = wonstages });
            salesstages.Add(new SalesPhases { Id = 2, Phasename = "Pipeline" });
            salesstages.Add(new SalesPhases { Id = 3, Phasename = loststages });

            // Pipeline (Id 2) is the default selection, and the Id field is kept in step with it.
            selectedsalesstage = salesstages.FirstOrDefault(s => s.Id.Equals(2));
            selectedsalesstageid = 2;

            /// Get mine from localstore if exists
            try
            {
                var searchmine = await JsRuntime.InvokeAsync<string>("localStorage.getItem", "OppSearchMine");
                Console.WriteLine("Result from localStorage: " + searchmine);
                // The stored value is written by OnSearchMineChange as "True" or "False", which
                // Convert.ToBoolean reads back; a missing or empty value means false.
                if (!string.IsNullOrEmpty(searchmine))
                    SearchMine = Convert.ToBoolean(searchmine);
                else
                    SearchMine = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SearchMine = false;
            }

            SetGridQuery();
        }
        /// <summary>
        /// Find the udef for the current opportunity.
        ///
        /// </summary>
        /// <param name="id"></param>
        public void FindUdef(Guid id)
        {
            // Looks up the cached record first; a new record is made only when none exists for
            // this id.
            opportunityUdefValues = udefValuesList.FirstOrDefault(u => u.OpportunityId == id);
            if (opportunityUdefValues == null)
            {
                var newUdef = new OpportunityUdef { OpportunityId = id };
                // The POST is started without awaiting it, and the record goes into the local
                // cache at once, so a second call for the same id finds it and does not post
                // again.
                _ = Http.PostAsJsonAsync("api/opportunityudef", newUdef);
                udefValuesList.Add(newUdef);
                var udef = newUdef;
                if (udef != null)
                {
                    opportunityUdefValues = udef;
                    opportunityCustomFieldsWithValues = fields.GetUdefValues(opportunityUdefValues, OpportunityCustomFields);
                }
            }

            // Runs on both paths and builds the displayed field list from whichever record was
            // found or created.
            opportunityCustomFieldsWithValues = fields.GetUdefValues(opportunityUdefValues, OpportunityCustomFields);
        }

        /// <summary>
        /// Find the right value for the current field and convert it to a printable string.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        /// 
        public string GetValue(Field field)
        {
            // Checks the value slots in a fixed order (string, int, float, date) and returns the
            // first one that is not null; a field holding both a string and an int yields the
            // string, and a null field or one with all slots empty yields an empty string.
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
                else if (field.UdefValueDateTime != null)
                {
                    // The date is printed in the current culture's short date format.
                    return ((DateTime)field.UdefValueDateTime).ToShortDateString();
                }
            }
            return string.Empty;
        }

        public async Task OnDataBound(object args)
        {
            // Reselects the row the user last opened; this relies on RecordClickHandler storing
            // the row index together with the opportunity.
            if (appData.crmContext.opportunity != null)
            {
                /// Select the rond that appDate.crmContext.opportunity holds.
                await Grid.SelectRowAsync(appData.crmContext.selectedrowindex.Value);
            }
        }
        private void SetGridQuery()
        {
            // SalesPhase is always sent; it is 0 when the stage dropdown has been cleared.
            var query = new Query().AddParams("SalesPhase", selectedsalesstageid);
            if (SearchText != null && SearchText != "")
            {
                // Text criteria are URL-escaped and added only when not empty, so blank boxes do
                // not filter.
                query = query.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            if (SearchInfoText != null && SearchInfoText != "")
            {
                query = query.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            }
            if (SearchMine)
            {
                // The boolean flags are added only when true, so a false flag sends no parameter
                // at all.
                query = query.AddParams("SearchMine", SearchMine);
            }
            if (SearchClosed)
            {
                query = query.AddParams("SearchClosed", SearchClosed);
            }
            Console.WriteLine(JsonSerializer.Serialize(query));
            GridQuery = query;
            // Marks the current criteria as applied for the export.
            ExportCheck = true;
            if (Grid != null)
                Grid.Refresh();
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
            // Persists the choice before requerying so the next visit to the page starts with the
            // same "mine" setting.
            await JsRuntime.InvokeVoidAsync("localStorage.setItem", "OppSearchMine", SearchMine.ToString());
            SetGridQuery();
        }
        /// <summary>
        /// Choosing a stage only changes the SalesPhase parameter; the other criteria stay as they
        /// are.
        /// </summary>
        public void OnselectedsalesstageChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<SalesPhases, SalesPhases> args)
        {
            if (args.ItemData != null)
            {
                selectedsalesstageid = args.ItemData.Id;
            }
            else
            {
                selectedsalesstageid = 0;
            }
            SetGridQuery();
        }
        public void OnSearchClosedChange(ChangeEventArgs<bool> args)
        {
            SetGridQuery();
        }
        public void RecordClickHandler(RecordClickEventArgs<Opportunity> args)
        {
            // Clicks on the selection checkbox column only select the row and do not navigate.
            if (args.Column.Type != ColumnType.CheckBox)
            {
                var id = args.RowData.ID;
                // Stores the row index and record so that OnDataBound can reselect this row when
                // the user comes back to the list.
                appData.crmContext.selectedrowindex = args.RowIndex;
                appData.crmContext.opportunity = args.RowData;
                appData.CurrentTabId = "";
                navigationManager.NavigateTo("/opportunity/view/" + id.ToString());
            }
        }
        public void AddOpportunity()
        {
            // A fresh context means the edit page starts without a previously opened opportunity.
            appData.crmContext = new CrmContext();
            appData.CurrentTabId = "";
            navigationManager.NavigateTo($"opportunity/edit/new");
        }

        public void Refresh()
        {
            Grid.Refresh();
        }

        private async Task ExportToExcel()
        {
            // The flag is true for the whole export; the toast only announces the start.
            ExportingToExcel = true;
            toastService.ShowToast(new ToastOptions
            {
                Title = Loc["Exporting"],
                Content = Loc["Exporting to Excel..."],
                ShowProgressBar = true,
                ProgressBarDirection = Syncfusion.Blazor.Notifications.ProgressDirection.LTR,
            });

            var excelExportProperties = new ExcelExportProperties();
            excelExportProperties.IncludeTemplateColumn = true;
            excelExportProperties.FileName = "Opportunities.xlsx";
            var gridcolumns = new List<GridColumn>();
            // Exports only the visible columns and skips the one whose header text is "image";
            // width and header are copied, so the sheet matches what the user sees.
            foreach (var item in Grid.Columns)
            {
                var headertext = (string)item.HeaderText;
                if (item.Visible && headertext != "image")
                {
                    gridcolumns.Add(new GridColumn { Field = item.Field, HeaderText = headertext, Width = item.Width });
                }
            }
            excelExportProperties.Columns = gridcolumns;
            await Grid.ExportToExcelAsync(excelExportProperties);

            ExportingToExcel = false;
        }

        public void ExcelQueryCellInfoHandler(ExcelQueryCellInfoEventArgs<Opportunity> args)
        {
            /// Weight
            if (args.Column.Field == "Weight")
            {
                args.Cell.Value = (args.Data.Weight * 100).ToString("0") + "%";
                return;
            }
            /// EarningPercent
            if (args.Column.Field == "EarningPercent")
            {
                // A missing earning percent becomes an empty cell instead of "0%".
                if (args.Data.EarningPercent != null)
                {
                    args.Cell.Value = (args.Data.EarningPercent.Value * 100).ToString("0") + "%";
                    return;
                }
                else
                {
                    args.Cell.Value = "";
                    return;
                }
            }
            /// udef columns
            foreach (var customField in OpportunityCustomFields)
            {
                if (args.Column.Field == customField.FieldName)
                {
                    var udef = udefValuesList.FirstOrDefault(p => p.OpportunityId == args.Data.ID);
                    PropertyInfo theUdefProperty = typeof(OpportunityUdef).GetProperty(customField.FieldType);
                    // An opportunity with no cached udef record exports an empty cell, and a
                    // FieldType with no matching property leaves the cell value null.
                    args.Cell.Value = udef != null ? theUdefProperty?.GetValue(udef) : "";
                    return;
                }
            }
        }
        private async Task<IEnumerable<Opportunity>> ExportOpportunities()
        {
            // Rebuilds the grid criteria as OData query parameters: SearchMine is sent even when
            // false, while SearchClosed is sent only when true.
            var url = new Url(GetOdataAddress())
                .SetQueryParam("SearchText", SearchText, Flurl.NullValueHandling.Remove)
                .SetQueryParam("SearchInfoText", SearchInfoText, Flurl.NullValueHandling.Remove)
                .SetQueryParam("SearchMine", SearchMine, Flurl.NullValueHandling.Remove)
                .SetQueryParam("SalesPhase", selectedsalesstageid)
                .SetQueryParam("SearchClosed", SearchClosed ? (bool?)true : null, Flurl.NullValueHandling.Remove);

            // When rows are selected in the grid, only those are returned and the server is not
            // queried.
            if (Grid.SelectedRecords.Count > 0)
                return await Grid.GetSelectedRecordsAsync();

            // The OData response body is read as a stream and its value collection is returned.
            var result = await JsonSerializer.DeserializeAsync<ODataOpportunityResult>(await (await Http.GetAsync(url)).Content.ReadAsStreamAsync());
            return result.value;
        }

        /// <summary>
        /// Clear the criteria and refresh the grid.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchMine = false;
            SetGridQuery();
            // Clears the grid's column filters as well, so both the search criteria and the column
            // filters are reset.
            Grid.ClearFilteringAsync();
        }

        public void ToolbarClicked(string args)
        {
            // Dispatches on the toolbar item's string key; any key not listed here does nothing.
            switch (args)
            {
                case "refresh":
                    Refresh();
                    break;
                case "add":
                    AddOpportunity();
                    break;
                case "clearcriteria":
                    ClearCriteria();
                    break;
                case "columns":
                    // Opens the column chooser at a fixed screen offset.
                    Grid.OpenColumnChooserAsync(400, 20);
                    StateHasChanged();
                    break;
            }
        }

        public void advancedChecked(ChangeEventArgs<bool> args)
        {
            advanced = args.Checked;
        }

        private async Task OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            // A three-state checkbox: true or false filters the Closed column to that value, and
            // the indeterminate (null) state removes only that column's filter.
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Closed", "equal", args.Checked);
            }
            else
            {
                await Grid.ClearFilteringAsync("Closed");
            }
        }
        /// <summary>
        /// Same three-state pattern as the Closed filter, applied to the Lost column.
        /// </summary>
        private async Task OnLostValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Lost", "equal", args.Checked);
            }
            else
            {
                await Grid.ClearFilteringAsync("Lost");
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The tooltip script is run once, after the first render, when the page's elements
            // exist in the DOM.
            if (firstRender)
            {
                await JsRuntime.InvokeVoidAsync("showToolTips", Array.Empty<object>());
            }
        }


    }

}
