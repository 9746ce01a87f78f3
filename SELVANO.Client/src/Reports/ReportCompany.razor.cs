/*
 * Shows one company report in a Syncfusion grid that loads its rows from an OData endpoint.
 * OnInitialized copies the report and its filter values from the shared AppData and turns them
 * into the grid's query. BuildRenderTree then builds the toolbar and grid by hand, and the grid's
 * data manager sends that query with its requests. Toolbar clicks are routed by item Id to
 * refresh, filter clearing, export, print and column actions, and a row click opens the company's
 * detail page. All of these act on the Grid field, which is only set once the grid has rendered.
 */
using BlazorDialog;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Reports
{
    [Authorize(Roles = "User")]

    [Route("/report/company")]
    public class ReportCompany : ComponentBase
    {
        #region Injected

        /// <summary>
        /// Localized strings for button texts, tooltips, column headers and dialog messages.
        /// </summary>
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        #endregion

        #region Data

        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// first render has completed.
        /// </summary>
        public SfGrid<Company> Grid;
        /// <summary>
        /// Built by SetGridQuery and passed to the grid's Query attribute.
        /// </summary>
        public Syncfusion.Blazor.Data.Query GridQuery;
        /// <summary>
        /// BuildGridContent adds the OData data manager only while this is true; OnInitialized sets
        /// it.
        /// </summary>
        private bool IsInitialRender;
        /// <summary>
        /// Must be set before initialization, because SetGridQuery reads report.ID and the name
        /// methods read its name fields.
        /// </summary>
        public Report? report;

        #endregion

        #region Parameters

        /// <summary>
        /// Filter values copied once from AppData in OnInitialized; later changes in AppData are
        /// not seen until the page initializes again.
        /// </summary>
        public Guid? ParamRelation;
        public string? ParamInfoText;
        public Guid? ParamKAM;
        public string? ParamCountry;
        public DateTime? ParamStart;

        #endregion


        #region Get OdataAddress

        /// <summary>
        /// The base address and the path are joined directly, so the HttpClient base address must
        /// end with a slash. The expanded navigations are the ones the dotted column fields in
        /// BuildGridColumns read, such as CountryNavigation.CountryName.
        /// </summary>
        private string GetOdataAddress()
        {
            var opg = Http.BaseAddress.AbsoluteUri + "odata/odreportcompanies?$expand=";
            opg = opg + "relationprimnavigation,relationsecnavigation,countrynavigation,financecountrynavigation,kamnavigation";
            return opg;
        }

        #endregion

        #region Init

        protected override void OnInitialized()
        {
            // Clears the history first, so this page becomes the only entry in the page history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);

            report = appData.currentReport;
            ParamRelation = appData.reportCompanyParamRelation;
            ParamInfoText = appData.reportCompanyParamInfoText;
            ParamKAM = appData.reportCompanyParamKAM;
            ParamCountry = appData.reportCompanyParamCountry;
            ParamStart = appData.reportCompanyParamStart;
            // Needs report, which is assigned just above, because the query always carries the
            // report ID.
            SetGridQuery();

            IsInitialRender = true;
        }

        #endregion


        #region Record Options

        /// <summary>
        /// Navigates without forcing a reload and without replacing the current history entry, so
        /// going back returns to this report.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Company> args)
        {
            Guid? ID = args.RowData.ID;
            navigationManager.NavigateTo("/company/view/" + ID, false, false);
        }

        #endregion

       
        #region Grid

        /// <summary>
        /// Picks the Danish name when the default UI culture name starts with "da", for example
        /// "da-DK", and otherwise returns Name_us. An "en-US" culture, or any culture other than
        /// Danish, therefore gets the US name.
        /// </summary>
        private string GetReportName()
        {
            if (CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
            {
                return report.Name_da;
            }
            return report.Name_us;
        }

        /// <summary>
        /// Used as the grid ID. With persistence enabled, the grid stores its layout under this ID,
        /// so each report keeps its own saved column state.
        /// </summary>
        private string GetReportID()
        {
            return "Report" + report.ID;
        }

        /// <summary>
        /// Each filter is added only when it has a value. Null and empty strings are left out of
        /// the request rather than sent as empty parameters.
        /// </summary>
        private void SetGridQuery()
        {
            Syncfusion.Blazor.Data.Query q = new Syncfusion.Blazor.Data.Query();

            if (ParamRelation != null)
            {
                q = q.AddParams("ParamRelation", ParamRelation);
            }

            if (ParamInfoText != null && ParamInfoText != "")
            {
                // Text is escaped so that spaces and reserved characters survive as a single
                // parameter value.
                q = q.AddParams("ParamInfoText", Uri.EscapeDataString(ParamInfoText));
            }

            if (ParamKAM != null)
            {
                q = q.AddParams("ParamKAM", ParamKAM);
            }

            if (ParamCountry != null && ParamCountry != "")
            {
                q = q.AddParams("ParamCountry", Uri.EscapeDataString(ParamCountry));
            }

            if (ParamStart != null)
            {
                // Sent as year, month and day digits with no separators.
                q = q.AddParams("ParamStart", ParamStart.Value.ToString("yyyyMMdd"));
            }

            // Always added, so the server can tell which report's data is being requested.
            q = q.AddParams("Report", report.ID);
            GridQuery = q;          
        }

        /// <summary>
        /// Reloads the current page of data from the server, keeping the current sorting, filtering
        /// and paging.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

        #endregion


        #region Toolbar
        /// <summary>
        /// The query is rebuilt from the same stored parameters, which are not reset, so only the
        /// filters the user set in the grid are removed.
        /// </summary>
        public void ClearCriteria()
        {
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        /// <summary>
        /// Each case matches an Id given in BuildToolbarItems. The disabled title item and the
        /// separator have no Id, so they fall through and do nothing.
        /// </summary>
        public async Task toolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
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
            await Grid.OpenColumnChooserAsync(null, null);
        }


        /// <summary>
        /// The dialog gets the message and the title in one string, separated by ';'.
        /// </summary>
        private async Task ColumnsReset()
        {
            var res = await dialogService.ShowDialog<string>("confirm-dialog",
                Loc["Areyousureyouwanttoresetcolumns"] + "?;" + Loc["Confirm"]);

            // Only an "ok" result resets the layout. A cancel or any other result leaves the saved
            // columns as they are.
            if (res == "ok")
            {
                // Discards the persisted layout, such as order, width and visibility, and returns
                // to the columns defined in BuildGridColumns.
                await Grid.ResetPersistDataAsync();
            }
        }

        #endregion

        #region Export

        public async Task ExportToExcel()
        {
            // TotalItemCount counts all rows that match the query and the filters, not just the
            // current page. A count of 2001 shows the alert and stops, while exactly 2000 still
            // exports.
            if (Grid.TotalItemCount > 2000)
            {
                var r = await dialogService.ShowDialog<string>("alert-dialog",
                Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            // The file is named after the localized report name, with the header row as the first
            // row.
            var excelExportProperties = new ExcelExportProperties()
            {
                FileName = GetReportName() + ".xlsx",
                IncludeHeaderRow = true
            };
            await Grid.ExportToExcelAsync(excelExportProperties);
        }

        public async Task ExportToPDF()
        {
            // Uses the same 2000-row limit as the Excel export, with the same alert.
            if (Grid.TotalItemCount > 2000)
            {
                var r = await dialogService.ShowDialog<string>("alert-dialog",
                Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }
            var pdfExportProperties = new PdfExportProperties()
            {
                FileName = GetReportName() + ".pdf",
                IncludeHeaderRow = true
            };
            await Grid.ExportToPdfAsync(pdfExportProperties);
        }

        /// <summary>
        /// Only the current page is printed, because the grid is rendered with
        /// PrintMode.CurrentPage.
        /// </summary>
        public async Task ExportToPrint()
        {
            await Grid.PrintAsync();
        }

        #endregion

        #region Render

        /// <summary>
        /// Sequence numbers are fixed constants, so Blazor's diffing can match the toolbar and grid
        /// between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildToolbar);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "main-padded");
            builder.OpenComponent<SfGrid<Company>>(4);
            // A separate grid ID for each report keeps the persisted layouts of different reports
            // from overwriting each other.
            builder.AddAttribute(5, "ID", GetReportID());
            builder.AddAttribute(6, "AllowPaging", true);
            builder.AddAttribute(7, "RowHeight", 30d);
            builder.AddAttribute(8, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(9, "EnablePersistence", true);
            builder.AddAttribute(10, "AllowReordering", true);
            builder.AddAttribute(11, "AllowResizing", true);
            builder.AddAttribute(12, "ShowColumnChooser", true);
            builder.AddAttribute(13, "AllowSorting", true);
            builder.AddAttribute(14, "AllowFiltering", true);
            builder.AddAttribute(15, "AllowSelection", true);
            builder.AddAttribute(16, "AllowExcelExport", true);
            builder.AddAttribute(17, "AllowPdfExport", true);
            builder.AddAttribute(18, "PrintMode", PrintMode.CurrentPage);
            builder.AddAttribute(19, "Query", GridQuery);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildGridContent);
            // This callback is the only place Grid is assigned. Toolbar and export handlers depend
            // on it having run.
            builder.AddComponentReferenceCapture(21, value => Grid = (SfGrid<Company>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(22, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n</style>");
        }

        /// <summary>
        /// Connects the toolbar's Clicked event to toolbarClicked, which dispatches on the clicked
        /// item's Id.
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarEvents>(0);
            builder.AddAttribute(1, "Clicked", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, toolbarClicked));
            builder.CloseComponent();

            builder.OpenComponent<ToolbarItems>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildToolbarItems);
            builder.CloseComponent();
        }

        /// <summary>
        /// The first item is a disabled, text-only title showing the report name, followed by a
        /// separator and then the buttons.
        /// </summary>
        private void BuildToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(0);
            builder.AddAttribute(1, "Disabled", true);
            builder.AddAttribute(2, "Text", GetReportName());
            builder.AddAttribute(3, "CssClass", "e-txt-toolbar-title");
            builder.CloseComponent();

            builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(4);
            builder.AddAttribute(5, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
            builder.CloseComponent();

            AddToolbarButton(builder, 10, Loc["Columns"], "columnchooser", "e-icons sf-icon-columns", Loc["Column Chooser"]);
            AddToolbarButton(builder, 11, Loc["AutoFit"], "autofit", "e-icons sf-icon-autofit", Loc["AutoFitColumns"]);
            AddToolbarButton(builder, 12, Loc["ColumnsReset"], "columnsreset", "e-icons sf-icon-columns-reset", Loc["ColumnsResetToFactory"]);
            AddToolbarButton(builder, 13, Loc["Clear criteria"], "clearcriteria", "e-icons sf-icon-filter-remove", Loc["Clear criteria"]);
            AddToolbarButton(builder, 14, Loc["Excel"], "exporttoexcel", "e-icons sf-icon-excel", Loc["ExcelExport"]);
            // This button reuses the Excel icon class.
            AddToolbarButton(builder, 15, Loc["PDF"], "exporttopdf", "e-icons sf-icon-excel", Loc["PdfExport"]);
            AddToolbarButton(builder, 16, Loc["Print"], "exporttoprint", "e-icons sf-icon-print", Loc["Print"]);
            AddToolbarButton(builder, 17, Loc["Refresh"], "refresh", "e-icons sf-icon-refresh", Loc["Refresh Data"]);
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence scope, so the inner numbers 0 to 4 can
        /// repeat across buttons while the outer sequence keeps them apart.
        /// </summary>
        private void AddToolbarButton(RenderTreeBuilder builder, int sequence, string text, string id, string icon, string tooltip)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(0);
            builder.AddAttribute(1, "Text", text);
            builder.AddAttribute(2, "Id", id);
            builder.AddAttribute(3, "PrefixIcon", icon);
            builder.AddAttribute(4, "TooltipText", tooltip);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The data manager uses the OData v4 adaptor against GetOdataAddress, and the grid's Query
        /// parameters travel with its requests.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            if (IsInitialRender)
            {
                builder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(0);
                builder.AddAttribute(1, "Url", GetOdataAddress());
                builder.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                builder.CloseComponent();
            }

            builder.OpenComponent<GridPageSettings>(3);
            // Starts at 20 rows a page, with the other choices coming from Utils.GetPageSizes.
            builder.AddAttribute(4, "PageSize", 20);
            builder.AddAttribute(5, "PageSizes", (object)Utils.GetPageSizes());
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(6);
            // Filter matching is case-sensitive, so "abc" will not match "ABC".
            builder.AddAttribute(7, "EnableCaseSensitivity", true);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<Company>>(8);
            // Clicking a row opens that company through RecordClickHandler.
            builder.AddAttribute(9, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Company>>(this, RecordClickHandler));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();
        }

        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            // The ID column is hidden but marked as the primary key, which gives
            // RecordClickHandler and the grid a key for each row.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "ID");
            builder.AddAttribute(2, "HeaderText", "ID");
            builder.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(4, "Width", "20");
            builder.AddAttribute(5, "IsPrimaryKey", true);
            builder.AddAttribute(6, "Visible", false);
            builder.CloseComponent();

            AddColumn(builder, 10, "Name", Loc["Company"], "150");
            AddColumn(builder, 11, "Department", Loc["Department"], "150");
            AddColumn(builder, 12, "Street", Loc["Street"], "150");
            AddColumn(builder, 13, "Zip", Loc["Zip"], "80");
            AddColumn(builder, 14, "City", Loc["City"], "80");
            AddColumn(builder, 15, "State", Loc["State"], "80", false);
            // Dotted fields like this one read expanded navigation properties, which are only
            // filled because GetOdataAddress lists them in $expand.
            AddColumn(builder, 16, "CountryNavigation.CountryName", Loc["Country"], "80");
            AddColumn(builder, 17, "Mail", Loc["Mail"], "80", false);
            AddColumn(builder, 18, "Phone", Loc["Phone"], "80");
            AddColumn(builder, 19, "VAT", Loc["VAT"], "80");
            AddColumn(builder, 20, "Web", Loc["Web"], "80", false);
            AddColumn(builder, 21, "FinanceDepartment", Loc["Finance Department"], "150", false);
            AddColumn(builder, 22, "FinanceStreet", Loc["Finance Street"], "150", false);
            AddColumn(builder, 23, "FinanceZip", Loc["Finance Zip"], "80", false);
            AddColumn(builder, 24, "FinanceCity", Loc["Finance City"], "80", false);
            AddColumn(builder, 25, "FinanceState", Loc["Finance State"], "80", false);
            AddColumn(builder, 26, "FinanceCountryNavigation.CountryName", Loc["Finance Country"], "80", false);
            AddColumn(builder, 27, "FinanceMail", Loc["Finance Mail"], "80", false);
            AddColumn(builder, 28, "FinancePhone", Loc["Finance Phone"], "80", false);
            AddColumn(builder, 29, "FinanceKey", Loc["Finance#"], "80");
            AddColumn(builder, 30, "RelationPrimNavigation.Name", Loc["PrimRelation"], "100");
            AddColumn(builder, 31, "RelationSecNavigation.Name", Loc["SecRelation"], "100");
            AddColumn(builder, 32, "KAMNavigation.FullName", Loc["KAM"], "120");
            AddColumn(builder, 33, "PNo", Loc["ProduktionsEnhed"], "80", false);
            AddColumn(builder, 34, "NumEmployees", Loc["NoOfEmployees"], "80", false);

            // The boolean column is shown as a checkbox and cannot be filtered, unlike the columns
            // built by AddColumn.
            builder.OpenComponent<GridColumn>(40);
            builder.AddAttribute(41, "Field", "AdProtection");
            builder.AddAttribute(42, "DisplayAsCheckBox", true);
            builder.AddAttribute(43, "AllowFiltering", false);
            builder.AddAttribute(44, "HeaderText", (string)Loc["AdProtected"]);
            builder.AddAttribute(45, "Type", ColumnType.Boolean);
            builder.AddAttribute(46, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
            builder.AddAttribute(47, "Width", "70");
            builder.CloseComponent();

            AddColumn(builder, 50, "CreatedOn", Loc["Created"], "80", false);
            AddColumn(builder, 51, "CreatedBy", Loc["CreatedBy"], "80", false);
            AddColumn(builder, 52, "UpdatedOn", Loc["Updated"], "80", false);
            AddColumn(builder, 53, "UpdatedBy", Loc["Updated By"], "80", false);
        }

        /// <summary>
        /// Each column gets its own region like the toolbar buttons, so the repeated inner sequence
        /// numbers stay distinct.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string header, string width, bool visible = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", header);
            // Visible is written only when false, so columns are visible by default and persisted
            // layouts can still change this.
            if (!visible)
            {
                builder.AddAttribute(3, "Visible", false);
            }
            builder.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(5, "Width", width);
            builder.AddAttribute(6, "AllowFiltering", true);
            // Column filters match on "contains" rather than the default operator, so typing part
            // of a value finds the rows that include it.
            builder.AddAttribute(7, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

    }


}
