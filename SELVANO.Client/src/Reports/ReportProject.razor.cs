/*
 * Shows a project report in a Syncfusion grid that loads rows from an OData endpoint and opens a
 * project when a row is clicked. On initialization it resets the page history, copies the current
 * report and its filter parameters from the shared AppData, and builds the Query passed to the
 * grid from them. Toolbar clicks go through toolbarClicked to refresh, clear criteria, export,
 * print or change columns. Excel and PDF exports are refused when the grid holds more than 2000
 * rows. Every grid action needs Grid to be bound by the page markup first.
 */
using BlazorDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Buttons;
using Microsoft.AspNetCore.Authorization;
using Utils = SELVANO.Client.Helpers.Utils;

namespace SELVANO.Client.Pages.Reports;

[Authorize(Roles = "User")]
[Route("/report/project")]
public partial class ReportProject
{
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private AppData appData { get; set; }
    [Inject] private IBlazorDialogService dialogService { get; set; }
    [Inject] private HttpClient Http { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }

    // Grid
    public SfGrid<Project> Grid;
    /// <summary>
    /// Replaced as a whole by SetGridQuery rather than changed in place.
    /// </summary>
    public Query GridQuery;
    private bool IsInitialRender = false;

    // Report specific parameters
    public SELVANO.Shared.Models.Report report;
    public string ParamInfoText;
    public Guid? ParamKAM;
    public bool? ParamOpen;
    public DateTime? ParamStart;

    private string GetOdataAddress()
    {
        // Expands the related type, country, KAM, contact and company records, and the company's
        // own country through a nested expand.
        return Http.BaseAddress.AbsoluteUri + "odata/odreportprojects?$expand=typenavigation,countrynavigation,kamnavigation,contactnavigation,companynavigation($expand=countrynavigation)";
    }

    protected override void OnInitialized()
    {
        // Clearing the history before adding this URI makes the report page the first entry of the
        // history.
        appData.ClearPageHistory();
        appData.AddPageToHistory(navigationManager.Uri);

        // The report must not be null, because GetReportName, GetReportID and SetGridQuery read
        // its members.
        report = appData.currentReport;
        ParamInfoText = appData.reportProjectParamInfoText;
        ParamKAM = appData.reportProjectParamKAM;
        ParamOpen = appData.reportProjectParamOpen;
        ParamStart = appData.reportProjectParamStart;

        // Runs after the parameters are copied, because the query is built from them.
        SetGridQuery();

        IsInitialRender = true;
    }

    public void RecordClickHandler(RecordClickEventArgs<Project> args)
    {
        // A row with ID 42 leads to "/project/view/42".
        var ID = args.RowData.ID;
        navigationManager.NavigateTo("/project/view/" + ID.ToString(), false);
    }

    private string GetReportName()
    {
        // A UI culture such as "da-DK" or "DA" picks the Danish name, and every other culture
        // picks Name_us.
        if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture!.Name.ToLower().StartsWith("da"))
        {
            return report.Name_da!;
        }
        else
        {
            return report.Name_us!;
        }
    }

    private string GetReportID()
    {
        // A report with ID 7 gives "Report7".
        return "Report" + report.ID;
    }

    private void SetGridQuery()
    {
        var q = new Query();
        // An empty text is skipped just like null. Otherwise the text is URL-escaped, so "a b" is
        // sent as "a%20b".
        if (ParamInfoText != null && ParamInfoText != "")
        {
            q = q.AddParams("ParamInfoText", Uri.EscapeDataString(ParamInfoText));
        }
        if (ParamKAM != null)
        {
            q = q.AddParams("ParamKAM", ParamKAM);
        }
        if (ParamOpen != null)
        {
            q = q.AddParams("ParamOpen", (bool)ParamOpen);
        }
        if (ParamStart != null)
        {
            // Sent as eight digits: year, month, day.
            q = q.AddParams("ParamStart", ((DateTime)ParamStart).ToString("yyyyMMdd"));
        }
        // The report ID is always added, whatever other parameters are set.
        q = q.AddParams("Report", report.ID);

        GridQuery = q;
    }

    public void Refresh()
    {
        Grid.Refresh();
    }

    public void ClearCriteria()
    {
        // The stored parameters are only copied during initialization, so this rebuilds the same
        // query before the column filters are cleared.
        SetGridQuery();             // Set Query
        Grid.ClearFilteringAsync();
    }

    public async Task toolbarClicked(ClickEventArgs args)
    {
        // Ids must match exactly. Unknown ids do nothing.
        switch (args.Item.Id)
        {
            case "refresh":
                Refresh();
                break;
            case "clearcriteria":
                ClearCriteria();
                break;
            case "exporttoexcel":
                await ExportToExcel();
                break;
            case "exporttopdf":
                await ExportToPDF();
                break;
            case "exporttoprint":
                await ExportToPrint();
                break;
            case "columnchooser":
                await ShowColumnChooser();
                break;
            case "columnsreset":
                await ColumnsReset();
                break;
            case "autofit":
                await Grid.AutoFitColumnsAsync();
                break;
        }
    }

    private async Task OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
    {
        // A three-state checkbox: true or false filters Closed for that value, and null removes
        // the Closed filter.
        if (args.Checked != null)
        {
            await Grid.FilterByColumnAsync("Closed", "equal", args.Checked);
        }
        else
        {
            await Grid.ClearFilteringAsync("Closed");
        }
    }

    private async Task ShowColumnChooser()
    {
        await this.Grid.OpenColumnChooserAsync();
    }

    private async Task ColumnsReset()
    {
        // The dialog text and its title are joined with ";". Only an "ok" result resets the saved
        // column layout.
        var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttoresetcolumns"] + "?;" + Loc["Confirm"]);
        {
            if (result == "ok")
            {
                await Grid.ResetPersistDataAsync();
                return;
            }
        }
    }

    public async Task ExportToExcel()
    {
        // Up to 2000 rows are allowed. 2001 or more shows an alert and stops the export.
        if (Grid.TotalItemCount > 2000)
        {
            await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
            return;
        }

        ExcelExportProperties ExportProperties = new ExcelExportProperties();
        // The file name comes from the report name in the current culture.
        ExportProperties.FileName = GetReportName() + ".xlsx";
        ExportProperties.IncludeHeaderRow = true;
        await Grid.ExportToExcelAsync(ExportProperties);
    }

    public async Task ExportToPDF()
    {
        if (Grid.TotalItemCount > 2000)
        {
            await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
            return;
        }

        var pdfExportProperties = new PdfExportProperties();
        pdfExportProperties.FileName = GetReportName() + ".pdf";
        pdfExportProperties.IncludeHeaderRow = true;
        await Grid.ExportToPdfAsync(pdfExportProperties);
    }

    public async Task ExportToPrint()
    {
        // Printing has no row limit, unlike the exports.
        await this.Grid.PrintAsync();
    }
}
