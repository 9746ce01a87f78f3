/*
 * Backs a Blazor page that lists activities in a Syncfusion grid fed from an OData endpoint and
 * narrows it with criteria: only mine, one employee, an activity type, and two column filters.
 * Each criterion handler stores its value and calls SetGridQuery, which rebuilds the grid's Query
 * and refreshes it. The only-mine flag is saved in browser localStorage under "ActiSearchMine" and
 * restored during initialisation. Clicking a row stores the activity and its row index in the
 * shared appData before opening the editor. OnDataBound then reselects that index while
 * appData.crmContext.activity is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Toasts;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Text.Encodings.Web;
using System.Text.Json;
using SELVANO.Shared.Enum;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Navigations;
using ProgressDirection = Syncfusion.Blazor.Notifications.ProgressDirection;

namespace SELVANO.Client.Pages.Browse;

[Authorize(Roles = "User")]
[Route("/activity/browse")]
public partial class ActivityBrowse
{
    [Inject] private SfToastService toastService { get; set; }
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private AppData appData { get; set; }
    [Inject] HttpClient Http { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    public SfGrid<Activity> Grid;
    private List<Employee> employees;
    /// <summary>
    /// Null means no employee criterion, so neither the grid query nor the export URL carries
    /// EmployeeId.
    /// </summary>
    private Guid? currentemployeeId;
    /// <summary>
    /// -1 means no type chosen; only values above zero are sent as ActivityType, so 0 and -1 both
    /// mean all types.
    /// </summary>
    public int currentActivityType { get; set; } = -1;
    public Query GridQuery { get; set; }
    public bool SearchMine { get; set; }
    public string SearchInfoText { get; set; }
    public string defaultEmployee { get; set; }

    private bool ExportingToExcel { get; set; }

    private bool ExportCheck { get; set; }

    [Inject] public IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Runs only on the first render, when the page's elements exist for the showToolTips script to
    /// attach to.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
            await JsRuntime.InvokeVoidAsync("showToolTips");
    }

    /// <summary>
    /// Rebuilds the value from its fields as UTC, dropping its Kind and any milliseconds, then
    /// converts it to the browser's local zone. For example, 14:30:15.500 becomes 14:30:15 UTC,
    /// which is 16:30:15 in a UTC+2 zone.
    /// </summary>
    public DateTime GetLocalTime(DateTime globalTime)
    {
        var t = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute,
            globalTime.Second, DateTimeKind.Utc);
        return t.ToLocalTime();
    }

    /// <summary>
    /// ExportActivities appends the search criteria to this address as query parameters.
    /// </summary>
    private string GetOdataAddress()
    {
        return Http.BaseAddress.AbsoluteUri +
               "odata/odactivities?$expand=ownernavigation,companynavigation, contactnavigation,projectnavigation,opportunitynavigation,categorynavigation";
    }

    /// <summary>
    /// ExportingToExcel is true for the duration of the export and is set back to false only after
    /// the export call returns.
    /// </summary>
    private async Task ExportToExcel()
    {
        ExportingToExcel = true;
        toastService.ShowToast(new ToastOptions
        {
            Title = Loc["Exporting"],
            Content = Loc["Exporting to Excel..."],
            ShowProgressBar = true,
            ProgressBarDirection = ProgressDirection.LTR
        });
        var prop = new ExcelExportProperties
        {
            DataSource = await ExportActivities(),
            IncludeTemplateColumn = true,
            FileName = "Activities.xlsx",
            IncludeHeaderRow = true
        };
        await Grid.ExportToExcelAsync(prop);
        ExportingToExcel = false;
    }

    private async Task<IEnumerable<Activity>> ExportActivities()
    {
        // Selected rows take priority, so the export runs without a server request when any are
        // selected.
        if (Grid.SelectedRecords.Count > 0) return await Grid.GetSelectedRecordsAsync();

        // NullValueHandling.Remove omits null values, so an empty search text or employee is left
        // out. ActivityType becomes null unless it is positive. SearchMine is a non-null bool, so
        // it is always sent.
        var path = new Url(GetOdataAddress())
            .SetQueryParam("SearchInfoText", SearchInfoText, false, NullValueHandling.Remove)
            .SetQueryParam("SearchMine", SearchMine, NullValueHandling.Remove)
            .SetQueryParam("EmployeeId", currentemployeeId, NullValueHandling.Remove)
            .SetQueryParam("ActivityType", currentActivityType > 0 ? (int?)currentActivityType : null,
                NullValueHandling.Remove);

        // The response stream is parsed as JSON into an ODataAxtivityResult, whose value list
        // holds the returned activities.
        var r = await JsonSerializer.DeserializeAsync<ODataAxtivityResult>(
            await (await Http.GetAsync(path)).Content.ReadAsStreamAsync());
        return r.value;
    }
    
    public  void SelectEmployee(object args)
    {
    }

    /// <summary>
    /// The current URI is pushed to the page history before navigating, and the row index stored
    /// here is what OnDataBound selects later.
    /// </summary>
    public void RecordClickHandler(RecordClickEventArgs<Activity> args)
    {
        var id = args.RowData.ID;

        appData.AddPageToHistory(navigationManager.Uri);

        appData.crmContext.activity = args.RowData;
        appData.crmContext.selectedrowindex = args.RowIndex;
        navigationManager.NavigateTo("/activity/edit/" + id.ToString());
    }

    /// <summary>
    /// If the employee request returns null, employees keeps its previous value. The page history
    /// is cleared, so this page becomes its first entry.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Console.WriteLine("TimeZone UTC: " + TimeZoneInfo.Utc.DisplayName);
        Console.WriteLine("TimeZone Local: " + TimeZoneInfo.Local.DisplayName);


        var tempemployees = await Http.GetFromJsonAsync<List<Employee>>("api/employees");
        if (tempemployees != null) employees = tempemployees;
        defaultEmployee = "Choose Employee";
        appData.ClearPageHistory();
        appData.AddPageToHistory(navigationManager.Uri);

        try
        {
            var temp = await JsRuntime.InvokeAsync<string>("localStorage.getItem", "ActiSearchMine");
            Console.WriteLine("Result from localStorage: " + temp);

            // An empty or missing value means false. "True" or "False" parse as expected, and
            // other text throws, which the catch also turns into false.
            SearchMine = !string.IsNullOrEmpty(temp) && Convert.ToBoolean(temp);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            SearchMine = false;
        }

        // Called last so the first query reflects the restored SearchMine value.
        SetGridQuery();
    }

    /// <summary>
    /// Resets every criterion to its starting value, rebuilds the query, then clears the grid's
    /// column filters, such as Completed and HasDocument.
    /// </summary>
    public async Task ClearCriteria()
    {
        currentActivityType = -1;
        SearchInfoText = null;
        currentemployeeId = null;
        defaultEmployee = "Choose Employee";
        SearchMine = false;
        SetGridQuery();
        await Grid.ClearFilteringAsync();
    }

    public async Task OnDataBound(object args)
    {
        if (appData.crmContext.activity != null)
            await Grid.SelectRowAsync((int)appData.crmContext.selectedrowindex);
    }

    /// <summary>
    /// A new Query is built on every call, so a cleared criterion simply drops out. SearchMine is
    /// added only when it is true.
    /// </summary>
    private void SetGridQuery()
    {
        Query q = new Query();
        if (SearchMine) q = q.AddParams("SearchMine", SearchMine);

        if (currentemployeeId != null) q = q.AddParams("EmployeeId", currentemployeeId);

        if (currentActivityType > 0) q = q.AddParams("ActivityType", currentActivityType);
        GridQuery = q;
        // Export is offered once a criterion narrows the list, as on the company browse.
        ExportCheck = SearchMine || currentemployeeId != null || currentActivityType > 0;
        // Grid is not assigned before the first render, so an early call only stores the query.
        if (Grid != null) Grid.Refresh();
    }


    public void OnActivityTypeChanged(int activitytype)
    {
        currentActivityType = activitytype;
        SetGridQuery();
    }

    public void OnChangeEmployee(Guid? employeeId)
    {
        currentemployeeId = employeeId;
        SetGridQuery();
    }

    public void SearchTextChanged()
    {
        SetGridQuery();
    }

    /// <summary>
    /// The flag is saved as "True" or "False", the text that OnInitializedAsync reads back with
    /// Convert.ToBoolean.
    /// </summary>
    public async void OnSearchMineChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
    {
      
        if (args.Checked)
            SearchMine = true;
        else

            SearchMine = false;
        await JsRuntime.InvokeVoidAsync("localStorage.setItem", "ActiSearchMine", SearchMine.ToString());
        SetGridQuery();
    }

    public void Refresh()
    {
        Grid.Refresh();
    }

    public void addActivity()
    {
        // A fresh CrmContext leaves activity null, so OnDataBound does not reselect a row. The new
        // activity defaults to a Task at the next half-hour slot from now, with duration 0, for
        // the current employee.
        appData.crmContext = new CrmContext();
        appData.crmContext.activityType = enumActivityType.Task;
        appData.crmContext.activityLocalStart = Utils.GetNextHalfHourSlotStart(DateTime.Now);
        appData.crmContext.activityDuration = 0;
        appData.crmContext.employee = appData.CurrentEmployee;
        navigationManager.NavigateTo("activity/edit/new");
    }

    /// <summary>
    /// Handles the page's own toolbar commands by name; any unknown name does nothing.
    /// </summary>
    public void toolbarClicked(string args)
    {
        if (args == "refresh")
        {
            Refresh();
            return;
        }

        if (args == "add")
        {
            addActivity();
            return;
        }

        if (args == "columns")
        {
            Grid.OpenColumnChooserAsync(400, 20);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Handles the grid's built-in toolbar items by id and exports only what the grid itself holds,
    /// under the Contacts file names.
    /// </summary>
    public void ToolbarClick(ClickEventArgs args)
    {
        if (args.Item.Id == "Grid_excelexport")
        {
            var prop = new ExcelExportProperties();
            prop.FileName = "Contacts.xlsx";
            prop.IncludeHeaderRow = true;
            Grid.ExportToExcelAsync(prop);
        }

        if (args.Item.Id == "Grid_csvexport")
        {
            var prop = new ExcelExportProperties();
            prop.FileName = "Contacts.csv";
            prop.IncludeHeaderRow = true;
            Grid.ExportToCsvAsync(prop);
        }
    }

    /// <summary>
    /// A tri-state checkbox: true or false filters Completed for equality, and null clears only
    /// that column's filter.
    /// </summary>
    private async Task OnCompletedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
    {
        if (args.Checked != null)
            await Grid.FilterByColumnAsync("Completed", "equal", args.Checked, null, null, null, null, null, null);
        else
            await Grid.ClearFilteringAsync("Completed");
    }

    /// <summary>
    /// Works like the Completed handler but on the HasDocument column.
    /// </summary>
    private async Task OnHasDocumentValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
    {
        if (args.Checked != null)
            await Grid.FilterByColumnAsync("HasDocument", "equal", args.Checked, null, null, null, null, null, null);
        else
            await Grid.ClearFilteringAsync("HasDocument");
    }
}
