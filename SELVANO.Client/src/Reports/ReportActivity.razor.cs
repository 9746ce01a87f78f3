/*
 * Code-behind for an authorized Blazor page that lists one report's activities in a Syncfusion
 * grid backed by an OData endpoint. On initialization it resets the page history, then copies the
 * current report and its filter values from the shared AppData service. It turns those values into
 * a Query of named parameters stored in GridQuery. A toolbar handler dispatches button ids to
 * refresh, criteria reset, export, print and column actions, and clicking a row opens that
 * activity's edit page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using SELVANO.Shared.Models;
using BlazorDialog;
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Navigations;
using SELVANO.Client.Helpers;
using Syncfusion.Blazor.Inputs;
using Newtonsoft.Json;

namespace SELVANO.Client.Pages.Reports
{
    [Authorize(Roles = "User")]
    public partial class ReportActivity
    {

        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private SELVANO.Client.Services.AppData appData { get; set; }

        [Inject]
        IBlazorDialogService dialogService { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        public SfGrid<Activity> Grid;
        public Query GridQuery;
        bool IsInitialRender;

        public Report report;
        public String ParamInfoText;
        public Guid? ParamKAM;
        public bool? ParamCompleted;
        public DateTime? ParamStart;
        public DateTime? ParamEnd;
        public String ParamTypeList;

        string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odreportactivities?$expand=ownernavigation,companynavigation, contactnavigation,projectnavigation,opportunitynavigation,categorynavigation";
        }

        protected override void OnInitialized()
        {
            // Clearing before adding leaves this page as the only entry in the history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            // report must be non-null here, because GetReportName, GetReportID and SetGridQuery
            // all read its members.
            report = appData.currentReport;

            ParamInfoText = appData.reportActivityParamInfoText;
            ParamKAM = appData.reportActivityParamKAM;
            ParamCompleted = appData.reportActivityParamCompleted;
            ParamStart = appData.reportActivityParamStart;
            ParamEnd = appData.reportActivityParamEnd;
            ParamTypeList = appData.reportActivityParamTypeList;

            // Runs after the parameters are copied because it reads them.
            SetGridQuery();
            IsInitialRender = true;
        }

        /// <summary>
        /// Rebuilds the value from its date and time fields and marks it as UTC, which drops
        /// fractional seconds and any existing Kind. For example, 10:30:15.500 becomes 10:30:15
        /// UTC, which is 12:30:15 in a UTC+2 zone.
        /// </summary>
        public DateTime GetLocalTime(DateTime globalTime)
        {
            var inTime = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute, globalTime.Second, DateTimeKind.Utc);
            return inTime.ToLocalTime();
        }

        public void RecordClickHandler(RecordClickEventArgs<Activity> args)
        {
            var id = args.RowData.ID;
            navigationManager.NavigateTo("/activity/edit/" + id.ToString(),false,false);
        }

        string GetReportName()
        {
            // Any UI culture whose name starts with "da", such as "da-DK", gets the Danish name.
            // Every other culture gets Name_us.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
            {
                return report.Name_da;
            }
            else
            {
                return report.Name_us;
            }
        }

        string GetReportID()
        {
            // A report with ID 7 yields "Report7".
            return "Report" + report.ID.ToString();
        }

        private void SetGridQuery()
        {
            Query qry = new Query();
            // Null and empty strings both leave the parameter out. Free text is percent-escaped,
            // so "a b" is sent as "a%20b".
            if (ParamInfoText != null && ParamInfoText != "")
            {
                qry = qry.AddParams("ParamInfoText", Uri.EscapeDataString(ParamInfoText));
            }
            if (ParamKAM != null)
            {
                qry = qry.AddParams("ParamKAM", ParamKAM);
            }
            if (ParamStart != null)
            {
                // Dates go out as eight digits (year, month, day) with no time part.
                qry = qry.AddParams("ParamStart", ParamStart.Value.ToString("yyyyMMdd"));
            }
            if (ParamEnd != null)
            {
                qry = qry.AddParams("ParamEnd", ParamEnd.Value.ToString("yyyyMMdd"));
            }
            if (ParamCompleted != null)
            {
                qry = qry.AddParams("ParamCompleted", ParamCompleted);
            }
            if (ParamTypeList != null && ParamTypeList != "")
            {
                // The type list is sent under the name "ParamType", not "ParamTypeList".
                qry = qry.AddParams("ParamType", Uri.EscapeDataString(ParamTypeList));
            }
            // The report ID is added unconditionally, so every query carries it.
            qry = qry.AddParams("Report", report.ID);
            GridQuery = qry;
        }

        public void Refresh()
        {
            Grid.Refresh();
        }

        public void ClearCriteria()
        {
            // The query is rebuilt from the unchanged Param fields, so only the grid's own column
            // filters are actually cleared.
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Ids that match no case are ignored.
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
        private async Task ShowColumnChooser()
        {
            await Grid.OpenColumnChooserAsync();
        }

        private async Task ColumnsReset()
        {
            // The dialog receives the message and title in one string joined by ';'. Only the
            // result "ok" continues; any other result, including null, cancels the reset.
            var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttoresetcolumns"] + "?;" + Loc["Confirm"]);
            if (result != "ok") return;
            await Grid.ResetPersistDataAsync();
        }


        public async Task ExportToExcel()
        {
            // Exports stop above 2000 rows; exactly 2000 is still allowed.
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            ExcelExportProperties excelProps = new ExcelExportProperties();
            // The file name follows the UI language through GetReportName.
            excelProps.FileName = GetReportName() + ".xlsx";
            excelProps.IncludeHeaderRow = true;
            await Grid.ExportToExcelAsync(excelProps);
        }

        public async Task ExportToPDF()
        {
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            PdfExportProperties pdfProps = new PdfExportProperties();
            pdfProps.FileName = GetReportName() + ".pdf";
            pdfProps.IncludeHeaderRow = true;
            await Grid.ExportToPdfAsync(pdfProps);
        }

        public async Task ExportToPrint()
        {
            // Printing skips the 2000-row check that both exports apply.
            await Grid.PrintAsync();
        }

    }
}
