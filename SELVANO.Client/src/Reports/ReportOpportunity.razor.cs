/*
 * Backs an opportunity report page built on a Syncfusion grid, open only to users in the "User"
 * role. On initialization it resets the page history, reads the current report and its saved
 * filter values from the shared AppData, and builds the grid Query, which carries those values and
 * the report ID as extra parameters. The OData address asks the server to expand the related
 * contact, KAM, sales stage and company (with its country). Toolbar clicks go through
 * toolbarClicked to refresh, reset, export, print or column actions, and a row click opens that
 * opportunity's view page.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Syncfusion.Blazor;
using BlazorDialog;

namespace SELVANO.Client.Pages.Reports
{
    [Authorize(Roles = "User")]
    [Route("/report/opportunity")]
    public partial class ReportOpportunity
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        /// <summary>
        /// Shared application state that supplies the current report, the saved report parameters
        /// and the page history.
        /// </summary>
        [Inject]
        private AppData appData { get; set; } = default!;
        [Inject]
        private IBlazorDialogService dialogService { get; set; } = default!;
        [Inject]
        private HttpClient Http { get; set; } = default!;
        [Inject]
        NavigationManager navigationManager { get; set; } = default!;

        public SfGrid<Opportunity> Grid = default!;
        public Query GridQuery = default!;
        private bool IsInitialRender = false;
        public Report report = default!;

        public String ParamInfoText = default!;
        public Guid? ParamKAM;
        public bool? ParamOpen;
        public bool? ParamWon;
        public DateTime? ParamStart;
        public DateTime? ParamEnd;
         
         
        private string GetOdataAddress()
        {
            // BaseAddress is asserted non-null, and the path is appended to the absolute URI of
            // the base address.
            return Http.BaseAddress!.AbsoluteUri + "odata/" + "odreportopportunities?$expand=contactnavigation,kamnavigation,salesstagenavigation,companynavigation($expand=countrynavigation)";
        }
        protected override void OnInitialized()
        {
            // Clearing first leaves this page as the only history entry.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            // currentReport must already be set, because SetGridQuery reads report.ID straight
            // after this.
            report = appData.currentReport!;
            ParamInfoText = appData.reportOpportunityParamInfoText;
            ParamKAM = appData.reportOpportunityParamKAM;
            ParamOpen = appData.reportOpportunityParamOpen;
            ParamWon = appData.reportOpportunityParamWon;
            ParamStart = appData.reportOpportunityParamStart;
            ParamEnd = appData.reportOpportunityParamEnd;

            // Builds the query during initialization, so the grid has its parameters before the
            // first render.
            SetGridQuery();
            IsInitialRender = true;

        }
        public void RecordClickHandler(RecordClickEventArgs<Opportunity> args)
        {
            Guid id = args.RowData.ID;
            // The false argument means no forced page reload.
            navigationManager.NavigateTo("/opportunity/view/" + id, false);
        }

        private String GetReportName()
        {
            // Any UI culture whose name starts with "da", such as "da-DK", gets the Danish name,
            // and every other culture gets the US name.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture!.Name.ToLower().StartsWith("da")) 
                return report.Name_da;
            else
                return report.Name_us;
        }
        private String GetReportID()
        {
            // A report with ID 7 gives "Report7".
            return "Report" + report.ID;
        }

        private void SetGridQuery()
        {
            Query query = new Query();
            // Null and empty info text are both left out, and any other text is URL-escaped before
            // it is added.
            if (ParamInfoText != null)
              if (ParamInfoText != "" )
                    query = query.AddParams("ParamInfoText", Uri.EscapeDataString(ParamInfoText));
            if (ParamKAM != null)
               query = query.AddParams("ParamKAM", ParamKAM);
            if (ParamOpen != null)
                query = query.AddParams("ParamOpen", ParamOpen.Value);
            if (ParamWon != null)
                query = query.AddParams("ParamWon", ParamWon.Value);
            if (ParamStart != null)
                query = query.AddParams("ParamStart", ParamStart.GetValueOrDefault().ToString("yyyyMMdd"));
            if (ParamEnd != null)
                query = query.AddParams("ParamEnd", ParamEnd.GetValueOrDefault().ToString("yyyyMMdd"));
            // The report ID is always added, even when no filter values are set.
            query = query.AddParams("Report", report.ID);
            GridQuery = query;
        }

        public void Refresh()
        {
            Grid.Refresh();
        }

        public void ClearCriteria()
        {
            // Rebuilds the query from the stored parameters, which nothing here changes, and then
            // removes the filters set on the grid.
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        public async Task toolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Item IDs that match no case fall through to the default branch and do nothing.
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
                default:
                    break;
            }
        }

        private async Task OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            // A null value from the three-state checkbox removes the Closed filter, and true or
            // false filters for rows where Closed equals that value.
            if (args.Checked.HasValue)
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
            await Grid.OpenColumnChooserAsync();
        }
        private async Task ColumnsReset()
        {
            // The message and the dialog title go in one argument, joined by a semicolon.
            var answer = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttoresetcolumns"] + "?;" + Loc["Confirm"]);
            // The persisted grid layout is reset only when the answer is exactly "ok".
            if (answer == "ok")
                await Grid.ResetPersistDataAsync();
        }

        public async Task ExportToExcel()
        {
   
            // The limit is strict, so exactly 2000 rows still export, while 2001 rows show the
            // alert and stop.
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            ExcelExportProperties excelProperties = new();
            // The file is named after the report name in the current UI language.
            excelProperties.FileName = GetReportName() + ".xlsx";
            excelProperties.IncludeHeaderRow = true;
            await Grid.ExportToExcelAsync(excelProperties);
        }
        public async Task ExportToPDF()
        {
            // Uses the same 2000-row limit and alert as the Excel export.
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            PdfExportProperties pdfProperties = new();
            pdfProperties.FileName = GetReportName() + ".pdf";
            pdfProperties.IncludeHeaderRow = true;
            await Grid.ExportToPdfAsync(pdfProperties);
        }

        public async Task ExportToPrint()
        {
            // Printing has no row-count check, unlike the two exports.
            await Grid.PrintAsync();
        }
    }
}
