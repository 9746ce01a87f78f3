/*
 * Code-behind for the to-do grid page, which lists activities from the OData GetToDo function with
 * their owner, company, contact, project, opportunity and category expanded. The period dropdown
 * and the "Mine" switch rebuild GridQuery with Period and Mine parameters. They also copy those
 * choices into the shared AppData, so that coming back to the page restores the same filter. A row
 * click first stores the clicked row and activity in appData.crmContext so OnDataBound can
 * reselect that row. It then navigates to the linked record or to the activity editor.
 * Context-menu commands post a Command with the selected ids to api/commands, refresh the grid,
 * and alert the user with how many items were left unchanged.
 */
using BlazorDialog;
using SELVANO.Client.Services;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Helpers;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "User")]
    [Route("/todo/browse")]
    public partial class ToDoBrowse
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        [Inject] public IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Set from the markup's grid reference; the export, selection, refresh and column chooser
        /// calls all go through it, so they only work after the first render.
        /// </summary>
        public SfGrid<Activity> GridToDoBrowse;
        /// <summary>
        /// Replaced rather than mutated whenever a filter changes, so the grid sees a new object
        /// and can reload with the new parameters.
        /// </summary>
        public Query GridQuery;

        /// <summary>
        /// The ID strings "1" to "6" are what is sent as the Period parameter. Text starts as a
        /// resource key and is overwritten with its localized value in OnInitialized.
        /// </summary>
        List<PeriodFields> Periods = new List<PeriodFields>()
            {
              new PeriodFields{ ID= "1", Text= "Today and overdue" },
              new PeriodFields{ ID= "2", Text= "Today" } ,
              new PeriodFields{ ID= "3", Text= "Today and tomorrow" } ,
              new PeriodFields{ ID= "4", Text= "Week" },
              new PeriodFields{ ID= "5", Text= "Month" },
              new PeriodFields{ ID= "6", Text= "All future" }
            };
        /// <summary>
        /// Null means no period is chosen; ClearCriteria resets it to null and it is sent to the
        /// server as such.
        /// </summary>
        public string? PeriodId = null;

        public bool isMine = false;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs only once, because the tooltip script needs the rendered DOM elements and would
            // otherwise be re-run on every render.
            if (firstRender)
            {
                await JsRuntime.InvokeVoidAsync("showToolTips");
            }
        }

        public DateTime GetLocalTime(DateTime globalTime)
        {
            // Rebuilds the value with its kind forced to UTC, dropping milliseconds, so
            // ToLocalTime converts it even if it arrived as Unspecified; e.g. 14:30:00 in a UTC+2
            // zone returns 16:30:00.
            DateTime dateTime1 = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, (int)globalTime.Hour, (int)globalTime.Minute, (int)globalTime.Second, DateTimeKind.Utc);
            return dateTime1.ToLocalTime();
        }

        private string GetPeriodName(string id)
        {
            return Loc["Today and overdue"];
        }

        /// <summary>
        /// Handle period dropdown list change event
        /// </summary>
        /// <param name="args"></param>
        public void OnPeriodChange(ChangeEventArgs<string, PeriodFields> args)
        {
            string noValue = Loc["Mine"];

            // The period comes from the newly selected item instead of PeriodId, while isMine is
            // passed as it currently stands.
            GridQuery = new Query()
                .AddParams("Mine", isMine)
                .AddParams("Period", args.ItemData.ID);

            // Stored so that OnInitialized can restore this period the next time the page opens.
            appData.ToDoPeriod = args.ItemData.ID;
        }

        public void OnMineChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            // Mirrors OnPeriodChange: the new switch value comes from the event args, and the
            // period comes from the current PeriodId.
            GridQuery = new Query()
                .AddParams("Period", PeriodId)
                .AddParams("Mine", args.Checked);

            appData.ToDoMine = args.Checked;
        }

        string GetOdataAddress()
        {
            // Plain concatenation that relies on AbsoluteUri ending with a slash, as it does for a
            // host-root base address. The $expand list loads the related entities whose navigation
            // columns RecordClickHandler recognises.
            var odataAdress = $"{Http.BaseAddress.AbsoluteUri}odata/odactivities/GetToDo()?$expand=ownernavigation,companynavigation, contactnavigation,projectnavigation,opportunitynavigation,categorynavigation";
            return odataAdress;
        }

        /// <summary>
        /// Handle row click
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Activity> args)
        {
            //store current row index
            appData.crmContext.selectedrowindex = args.RowIndex;

            //store activity
            appData.crmContext.activity = args.RowData;

            //ignore clicks on the last (selection) column
            if (args.Column.Index != GridToDoBrowse.Columns.Count - 1)
            {
                //check if joined column change the column name for navigate
                var colname = args.Column.Field.ToLower();
                // Joined columns are bound to fields like "CompanyNavigation.Name", which becomes
                // "companynavigation.name". Cutting at the first dot leaves "companynavigation",
                // the key the switch matches.
                if (colname.Contains("."))
                {
                    //navigate on company, contact, project or opportunity view page
                    colname = colname.Substring(0, colname.IndexOf("."));
                }
                // Each linked-entity case navigates only when the row has that foreign key. When
                // it is null the click does nothing, so an empty company cell does not open the
                // activity editor.
                switch (colname)
                {
                    case "companynavigation":
                        {
                            if (args.RowData.Company != null)
                                navigationManager.NavigateTo($"company/view/{args.RowData.Company.ToString().ToUpper()}");
                        }
                        break;
                    case "contactnavigation":
                        {
                            if (args.RowData.Contact != null)
                                navigationManager.NavigateTo($"contact/view/{args.RowData.Contact.ToString().ToUpper()}");
                        }
                        break;
                    case "projectnavigation":
                        {
                            if (args.RowData.Project != null)
                                navigationManager.NavigateTo($"project/view/{args.RowData.Project.ToString().ToUpper()}");
                        }
                        break;
                    case "opportunitynavigation":
                        {
                            if (args.RowData.Opportunity != null)
                                navigationManager.NavigateTo($"opportunity/view/{args.RowData.Opportunity.ToString().ToUpper()}");
                        }
                        break;
                    // Any column that is not a linked-entity column opens the activity itself in
                    // the editor.
                    default:
                        {
                            var activityId = args.RowData.ID;
                            navigationManager.NavigateTo("/activity/edit/" + activityId);
                        }
                        break;
                }
            }
        }

        protected override void OnInitialized()
        {
            // Localizes the period texts in place; this runs on each initialization of a new
            // component instance, whose list starts again from the resource keys.
            foreach (var period in Periods) period.Text = Loc[period.Text];

            // Clearing before adding makes this page the only entry in the page history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            PeriodId = appData.ToDoPeriod;
            isMine = appData.ToDoMine;

            // Built from the stored AppData values so the first data request already uses the
            // restored filter.
            GridQuery = new Query().AddParams("Period", appData.ToDoPeriod).AddParams("Mine", appData.ToDoMine);
        }

        /// <summary>
        /// After data bound put grid in stored state
        /// </summary>
        /// <returns></returns>
        public async Task OnDataBound(object args)
        {
            // A stored activity signals that a row was clicked before leaving the page. The stored
            // index is then used to reselect it, and this index refers to that earlier row
            // position.
            if (appData.crmContext.activity != null)
            {
                //restore last selected row
                await GridToDoBrowse.SelectRowAsync(appData.crmContext.selectedrowindex.Value, null);
            }
        }

        public async Task Refresh()
        {
            await GridToDoBrowse.Refresh();
        }

        public async Task ClearCriteria()
        {
            // Resetting the fields here, rather than only the query, keeps the dropdown and switch
            // bound to the cleared state. SetGridQuery also writes the cleared values back to
            // AppData.
            PeriodId = null;
            isMine = false;
            SetGridQuery();
            await GridToDoBrowse.ClearFilteringAsync();
        }

        private void SetGridQuery()
        {
            Query query = new Query().AddParams("Period", PeriodId);
            // Unlike the change handlers, Mine is added only when true, so a cleared query carries
            // only the Period parameter.
            if (isMine)
            {
                query = query.AddParams("Mine", isMine);
            }
            GridQuery = query;
            appData.ToDoPeriod = PeriodId;
            appData.ToDoMine = isMine;
        }

        public void addActivity()
        {
            // A fresh context replaces any stored row and activity before the new-task defaults
            // are filled in for the editor.
            appData.crmContext = new CrmContext();
            appData.crmContext.activityType = enumActivityType.Task;
            // The start time is the next half-hour slot after the local time, and a duration of 0
            // goes with it.
            appData.crmContext.activityLocalStart = Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            navigationManager.NavigateTo($"activity/edit/new");
        }

        public async Task toolbarClicked(string args)
        {
            // The strings are the ids used by the page's own toolbar buttons; an unknown id is
            // ignored.
            switch (args)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    addActivity();
                    break;
                case "clearcriteria":
                    await ClearCriteria();
                    break;
                case "columnchooser":
                    await ShowColumnChooser();
                    break;
                default:
                    break;
            }
        }

        private async Task ShowColumnChooser()
        {
            // The two numbers are the chooser's position passed to the grid.
            await GridToDoBrowse.OpenColumnChooserAsync(400, 20);
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Both checks compare the item id against fixed strings that embed the grid's id; only
            // these two items start an export.
            if (args.Item.Id == "Grid_excelexport")
            {
                ExcelExportProperties export = new ExcelExportProperties();
                export.FileName = "Contacts.xlsx";
                export.IncludeHeaderRow = true;
                await this.GridToDoBrowse.ExportToExcelAsync(export);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties export = new ExcelExportProperties();
                export.FileName = "Contacts.csv";
                export.IncludeHeaderRow = true;
                await this.GridToDoBrowse.ExportToCsvAsync(export);
            }
        }

        public void RowBound(RowDataBoundEventArgs<Activity> args)
        {
            // Recommendation is a nullable bool, so a row is highlighted only when it is
            // explicitly true.
            if (args.Data.Recommendation != null)
            {
                if (args.Data.Recommendation == true)
                {
                    args.Row.AddClass(new string[] { "todo-suggestion" });
                }
            }
        }

        public void CustomizeCell(QueryCellInfoEventArgs<Activity> args)
        {
            // The overdue style goes only on the Type column's cell, not on the whole row.
            if (args.Column.Field == "Type")
            {
                // Start is compared with UtcNow, so it is treated as a UTC time here.
                if (args.Data.Start < DateTime.UtcNow)
                {
                    args.Cell.AddClass(new string[] { "todo-overdue" });
                }
            }
        }
         
        public async Task MarkSelectedComplete()
        {
            //'We need to get the selected activities and pass their ids list to the API for logic to be manageable
            string ids = "";
            // Ids are joined with a trailing separator, e.g. two records give "id1;id2;". With
            // nothing selected the command is still sent, with an empty body.
            if (GridToDoBrowse.SelectedRecords.Count > 0)
            {
                foreach (Activity activity in GridToDoBrowse.SelectedRecords)
                {
                    ids += activity.ID.ToString() + ";";
                }
            }

            Command cmd = new Command();
            cmd.CommandId = "closeactivities";
            cmd.Body = ids;
            //we transmit command to API
            var res = await Http.PostAsJsonAsync("api/commands", cmd);

            //we refresh grid and check if we receive ids of uncompleted activities as not owned by user
            if (res.IsSuccessStatusCode)
            {
                await Refresh();
                // The response body is read as a count of activities the user did not own and
                // which were not completed; an empty body means all were processed.
                var idsnotcom = await res.Content.ReadAsStringAsync();
                if (idsnotcom != "")
                {
                    // A count of exactly "1" picks the singular resource, and any other non-empty
                    // text picks the plural one. The message and the Alert caption are passed in
                    // one string joined by ".;".
                    if (idsnotcom == "1")//'one
                    {
                        await dialogService.ShowDialog<string>("alert-dialog", idsnotcom + " " + Loc["notcompletedasitisnotownedbyyou"] + ".;" + Loc["Alert"]);
                    }
                    else //'multiple
                    {
                        await dialogService.ShowDialog<string>("alert-dialog", idsnotcom + " " + Loc["notcompletedastheyarenotownedbyyou"] + ".;" + Loc["Alert"]);
                    }
                }
            }
        }

        public async Task PostPone(string relative, int hour, int day, int week, int month)
        {
            //'We need to get the selected activities and pass their ids list to the API for logic to be manageable
            string ids = "";
            // Unlike MarkSelectedComplete, nothing is sent when no rows are selected.
            if (GridToDoBrowse.SelectedRecords.Count > 0)
            {
                foreach (Activity activity in GridToDoBrowse.SelectedRecords)
                {
                    ids += activity.ID.ToString() + ";";
                }

                Command cmd = new Command();
                cmd.CommandId = "postponeactivities";
                cmd.Body = ids;
                // Fields are joined as hour;day;week;month;relative; e.g. "2 days" sends
                // "0;2;0;0;", where the empty relative part follows the last separator.
                cmd.Parameters = hour.ToString() + ";" + day.ToString() + ";" + week.ToString() + ";" + month.ToString() + ";" + relative;

                //we transmit command to API
                var res = await Http.PostAsJsonAsync("api/commands", cmd);

                //we refresh grid and check if we receive ids of unchanged activities as not owned by user
                if (res.IsSuccessStatusCode)
                {
                    await Refresh();
                    // Same reply format as MarkSelectedComplete: the body is the count of
                    // unchanged activities, with "1" choosing the singular message.
                    var idsnotcan = await res.Content.ReadAsStringAsync();
                    if (idsnotcan != "")
                    {
                        if (idsnotcan == "1")//'one
                        {
                            await dialogService.ShowDialog<string>("alert-dialog", idsnotcan + " " + Loc["notchangedasitisnotownedbyyou"] + ".;" + Loc["Alert"]);
                        }
                        else //'multiple
                        {
                            await dialogService.ShowDialog<string>("alert-dialog", idsnotcan + " " +Loc["notchangedastheyarenotownedbyyou"] + ".;" + Loc["Alert"]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The item ids built here are exactly the ids OnContextMenuClick switches on, so the two
        /// lists must be changed together.
        /// </summary>
        private List<ContextMenuItemModel> GetContextMenuItems()
        {
            List<ContextMenuItemModel> items = new List<ContextMenuItemModel>();

            items.Add(new ContextMenuItemModel() { Text = Loc["MarkComplete"], Id = "markcomplete" });
            items.Add(new ContextMenuItemModel()
            {
                Text = Loc["Postpone"],
                Id = "postpone",
                Items = new List<Syncfusion.Blazor.Navigations.MenuItem> {
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text=Loc["Now"], Id="pp-now" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text=Loc["Next hour"], Id="pp-nexthour" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="1 "+Loc["_hour"], Id="pp-1hour" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="2 "+Loc["_hours"], Id="pp-2hour" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="4 "+Loc["_hours"], Id="pp-4hour" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="1 "+Loc["_day"], Id="pp-1day" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="2 "+Loc["_days"], Id="pp-2day" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="3 "+Loc["_days"], Id="pp-3day" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="5 "+Loc["_days"], Id="pp-5day" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="1 "+Loc["_week"], Id="pp-1week" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="2 "+Loc["_weeks"], Id="pp-2week" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="3 "+Loc["_weeks"], Id="pp-3week" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="4 "+Loc["_weeks"], Id="pp-4week" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="2 "+Loc["_months"], Id="pp-2month" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="3 "+Loc["_months"], Id="pp-3month" },
                        new Syncfusion.Blazor.Navigations.MenuItem(){ Text="6 "+Loc["_months"], Id="pp-6month" }
                }
            });
               
            return items;
        }

        public async Task OnContextMenuClick(ContextMenuClickEventArgs<Activity> args)
        {
            // Each postpone item maps to one amount in one unit. "pp-now" and "pp-nexthour" send
            // all zeros with the relative keyword "now" or "next", and any other id, including the
            // "postpone" parent, does nothing.
            switch (args.Item.Id)
            {
                case "markcomplete":
                    await MarkSelectedComplete();
                    break;
                case "pp-now":
                    await PostPone("now", 0, 0, 0, 0);
                    break;
                case "pp-nexthour":
                    await PostPone("next", 0, 0, 0, 0);
                    break;
                case "pp-1hour":
                    await PostPone("", 1, 0, 0, 0);
                    break;
                case "pp-2hour":
                    await PostPone("", 2, 0, 0, 0);
                    break;
                case "pp-4hour":
                    await PostPone("", 4, 0, 0, 0);
                    break;
                case "pp-1day":
                    await PostPone("", 0, 1, 0, 0);
                    break;
                case "pp-2day":
                    await PostPone("", 0, 2, 0, 0);
                    break;
                case "pp-3day":
                    await PostPone("", 0, 3, 0, 0);
                    break;
                case "pp-5day":
                    await PostPone("", 0, 5, 0, 0);
                    break;
                case "pp-1week":
                    await PostPone("", 0, 0, 1, 0);
                    break;
                case "pp-2week":
                    await PostPone("", 0, 0, 2, 0);
                    break;
                case "pp-3week":
                    await PostPone("", 0, 0, 3, 0);
                    break;
                case "pp-4week":
                    await PostPone("", 0, 0, 4, 0);
                    break;
                case "pp-2month":
                    await PostPone("", 0, 0, 0, 2);
                    break;
                case "pp-3month":
                    await PostPone("", 0, 0, 0, 3);
                    break;
                case "pp-6month":
                    await PostPone("", 0, 0, 0, 6);
                    break;
            }
        }

        /// <summary>
        /// Dropdown item shape whose ID and Text feed the period list's value and displayed text.
        /// </summary>
        public class PeriodFields
        {
            public string ID { get; set; }
            public string Text { get; set; }
        }
    }
}
