/*
 * Renders a contact report page: a toolbar above a Syncfusion grid of contacts loaded from an
 * OData endpoint. On initialization the component resets the page history and copies the current
 * report and its optional parameters from the shared AppData. It then turns them into a Query that
 * is attached to the grid. Toolbar clicks are routed by item Id through toolbarClicked to refresh,
 * filter clearing, export, print and column actions. All of these act on the Grid reference
 * captured during rendering. Clicking a row opens that contact's view page.
 */
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using static Syncfusion.Blazor.Navigations.ItemAlign;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;
using System.Net.Http;
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Helpers;
using static SELVANO.Client.Helpers.Utils;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Web;

namespace SELVANO.Client.Pages.Reports
{
    /// <summary>
    /// The route takes no route parameters, so every report input reaches this page through AppData
    /// rather than the URL; the attribute limits access to the "User" role.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/report/contact")]
    public class ReportContact : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree, so it is null until the
        /// first render has run; every toolbar action dereferences it.
        /// </summary>
        public SfGrid<Contact> Grid { get; set; }
        /// <summary>
        /// Rebuilt by SetGridQuery and handed to the grid's Query attribute on every render, so
        /// each data request carries these parameters.
        /// </summary>
        public Query GridQuery { get; set; }
        /// <summary>
        /// Set true in OnInitialized; while true, the grid content includes the SfDataManager that
        /// binds the grid to the OData endpoint.
        /// </summary>
        bool IsInitialRender { get; set; }
        /// <summary>
        /// The Report Parameters passed
        /// </summary>
        public Report report { get; set; }
        /// <summary>
        /// The four Param values are copied from AppData and are optional; a null value (or an
        /// empty string for ParamInfoText) leaves that criterion out of the query.
        /// </summary>
        public Guid? ParamRelation { get; set; }
        public string ParamInfoText { get; set; }
        public Guid? ParamKAM { get; set; }
        public DateTime? ParamStart { get; set; }
        /// <summary>
        /// Appends the OData path to the HttpClient base address, with $expand clauses so the
        /// related company, KAM, relation and country entities are returned along with each
        /// contact.
        /// </summary>
        private string GetOdataAddress()
        {
            // The nested $expand loads the company's own navigations, which the dotted column
            // fields such as EmployingCompanyNavigation.CountryNavigation.CountryName read.
            return Http.BaseAddress.AbsoluteUri + "odata/odreportcontacts?$expand=kamnavigation,EmployingCompanyNavigation($expand=relationprimnavigation,relationsecnavigation,countrynavigation)";
        }

        /// <summary>
        /// Order matters: the parameters and report must be copied before SetGridQuery runs,
        /// because SetGridQuery reads them and dereferences report.ID.
        /// </summary>
        protected override void OnInitialized()
        {
            // Clearing before adding makes this page's URI the only entry in the page history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            report = appData.currentReport;
            ParamRelation = appData.reportContactParamRelation;
            ParamInfoText = appData.reportContactParamInfoText;
            ParamKAM = appData.reportContactParamKAM;
            ParamStart = appData.reportContactParamStart;
            SetGridQuery();
            // Set last, so the data manager is included from the first render onward.
            IsInitialRender = true;
        }

        /// <summary>
        /// Navigates to the contact view for the clicked row; the path is the fixed prefix followed
        /// by the row's ID as text.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Contact> args)
        {
            var arg = args.RowData.ID;
            navigationManager.NavigateTo("/contact/view/" + arg.ToString());
        }

        /// <summary>
        /// Picks the Danish or US report name from the default thread UI culture; "da-DK"
        /// lowercases to "da-dk", starts with "da" and gives Name_da, while any other culture gives
        /// Name_us. The result is the toolbar title and the export file name.
        /// </summary>
        private string GetReportName()
        {
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
                return report.Name_da;
            else return report.Name_us;
        }

        /// <summary>
        /// For report ID 7 this yields "Report7"; it becomes the grid ID, which keys persisted
        /// layout, so each report keeps its own column state.
        /// </summary>
        private string GetReportID()
        {
            return "Report" + report.ID;
        }

        /// <summary>
        /// Always starts from a new Query, so criteria from an earlier call do not accumulate.
        /// </summary>
        private void SetGridQuery()
        {
            var query = new Query();
            if (ParamRelation != null)
                query = query.AddParams("ParamRelation", ParamRelation);
            // Both null and empty text are skipped; the text is URI-escaped before it is added, so
            // "A&B" is sent as "A%26B".
            if (ParamInfoText != null && ParamInfoText != "")
                query = query.AddParams("ParamInfoText", Uri.EscapeDataString(ParamInfoText));
            if (ParamKAM != null)
                query = query.AddParams("ParamKAM", ParamKAM);
            // Only the date part is sent, as eight digits ordered year, month, day.
            if (ParamStart != null)
                query = query.AddParams("ParamStart", ParamStart.Value.ToString("yyyyMMdd"));
            // The report ID is added unconditionally, unlike the optional criteria above.
            query = query.AddParams("Report", report.ID);
            GridQuery = query;
        }

        /// <summary>
        /// Reloads the grid from its data source using the current query and filters.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

        /// <summary>
        /// Rebuilds the query from the stored report parameters, which are unchanged, and then
        /// removes only the filters the user set on grid columns.
        /// </summary>
        public void ClearCriteria()
        {
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        #region Toolbar
        /// <summary>
        /// Dispatches on the toolbar item Id, which must match the id strings passed to
        /// AddToolbarButton; an unmatched Id does nothing.
        /// </summary>
        public async Task toolbarClicked(ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh":
                    {
                        Refresh();
                        break;
                    }
                case "clearcriteria":
                    {
                        ClearCriteria();
                        break;
                    }
                case "exporttoexcel":
                    {
                        await ExportToExcel();
                        break;
                    }
                case "exporttopdf":
                    {
                        await ExportToPDF();
                        break;
                    }
                case "exporttoprint":
                    {
                        await ExportToPrint();
                        break;
                    }
                case "columnchooser":
                    {
                        await ShowColumnChooser();
                        break;
                    }
                case "columnsreset":
                    {
                        await ColumnsReset();
                        break;
                    }

                case "autofit":
                    {
                        await Grid.AutoFitColumnsAsync();
                        break;
                    }
            }
        }

        async Task ShowColumnChooser()
        {
            await Grid.OpenColumnChooserAsync();
        }

        async Task ColumnsReset()
        {
            // The dialog receives the message and the title joined by a semicolon.
            var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttoresetcolumns"] + "?;" + Loc["Confirm"]);
            // Any result other than "ok", including a cancelled dialog, leaves the saved layout
            // untouched.
            if (result != "ok")
            {
                return;
            }

            // Discards the persisted column layout stored under the grid ID.
            await Grid.ResetPersistDataAsync();
        }

        /// <summary>
        /// Exports to an .xlsx named after the localized report name, with a header row.
        /// </summary>
        public async Task ExportToExcel()
        {
            // TotalItemCount is the row count of the whole filtered result, not just the current
            // page; exactly 2000 rows still export, while 2001 shows the alert and stops.
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }
            var exportProperties = new ExcelExportProperties();
            exportProperties.FileName = GetReportName() + ".xlsx";
            exportProperties.IncludeHeaderRow = true;
            await Grid.ExportToExcelAsync(exportProperties);
        }

        /// <summary>
        /// Same 2000-row limit and naming as ExportToExcel, producing a PDF.
        /// </summary>
        public async Task ExportToPDF()
        {
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }
            var exportProperties = new PdfExportProperties();
            exportProperties.FileName = GetReportName() + ".pdf";
            exportProperties.IncludeHeaderRow = true;
            await Grid.ExportToPdfAsync(exportProperties);
        }

        /// <summary>
        /// No row limit is checked here, since PrintMode is CurrentPage and only the visible page
        /// is printed.
        /// </summary>
        public async Task ExportToPrint()
        {
            await Grid.PrintAsync();
        }
        #endregion

        #region Layout
        /// <summary>
        /// Builds the markup by hand: a toolbar whose items are created in code, then the grid
        /// inside a padded div. Sequence numbers are constant per call site, which Blazor's diffing
        /// relies on; each helper method numbers its own calls starting from zero.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarEvents>(2);
                // All toolbar clicks reach toolbarClicked through this single Clicked handler.
                toolbar.AddAttribute(3, "Clicked", EventCallback.Factory.Create<ClickEventArgs>(this, toolbarClicked));
                toolbar.CloseComponent();
                toolbar.OpenComponent<ToolbarItems>(4);
                toolbar.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(6);
                    // The first item is disabled, so it serves only as a title showing the report
                    // name.
                    items.AddAttribute(7, "Disabled", true);
                    items.AddAttribute(8, "Text", GetReportName());
                    items.AddAttribute(9, "CssClass", "e-txt-toolbar-title");
                    items.CloseComponent();
                    items.OpenComponent<ToolbarItem>(10);
                    items.AddAttribute(11, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
                    items.CloseComponent();
                    AddToolbarButton(items, Loc["Columns"], "columnchooser", "e-icons sf-icon-columns", Loc["Column Chooser"]);
                    AddToolbarButton(items, Loc["AutoFit"], "autofit", "e-icons sf-icon-autofit", Loc["AutoFitColumns"]);
                    AddToolbarButton(items, Loc["ColumnsReset"], "columnsreset", "e-icons sf-icon-columns-reset", Loc["ColumnsResetToFactory"]);
                    AddToolbarButton(items, Loc["Clear criteria"], "clearcriteria", "e-icons sf-icon-filter-remove", Loc["Clear criteria"]);
                    AddToolbarButton(items, Loc["Excel"], "exporttoexcel", "e-icons sf-icon-excel", Loc["ExcelExport"]);
                    AddToolbarButton(items, Loc["PDF"], "exporttopdf", "e-icons sf-icon-excel", Loc["PdfExport"]);
                    AddToolbarButton(items, Loc["Print"], "exporttoprint", "e-icons sf-icon-print", Loc["Print"]);
                    AddToolbarButton(items, Loc["Refresh"], "refresh", "e-icons sf-icon-refresh", Loc["Refresh Data"]);
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "main-padded");
            builder.OpenComponent<SfGrid<Contact>>(22);
            builder.AddAttribute(23, "ID", GetReportID());
            builder.AddAttribute(24, "AllowPaging", true);
            builder.AddAttribute(25, "RowHeight", 30d);
            builder.AddAttribute(26, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            // Persistence stores sorting, filtering and column state under the grid ID from
            // GetReportID.
            builder.AddAttribute(27, "EnablePersistence", true);
            builder.AddAttribute(28, "AllowReordering", true);
            builder.AddAttribute(29, "AllowResizing", true);
            builder.AddAttribute(30, "ShowColumnChooser", true);
            builder.AddAttribute(31, "AllowSorting", true);
            builder.AddAttribute(32, "AllowFiltering", true);
            builder.AddAttribute(33, "AllowSelection", true);
            builder.AddAttribute(34, "AllowExcelExport", true);
            builder.AddAttribute(35, "AllowPdfExport", true);
            builder.AddAttribute(36, "PrintMode", Syncfusion.Blazor.Grids.PrintMode.CurrentPage);
            // Passing GridQuery here is what attaches the parameters built by SetGridQuery to the
            // grid's requests.
            builder.AddAttribute(37, "Query", GridQuery);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(grid =>
            {
                // The data manager is emitted only while IsInitialRender is true.
                if (IsInitialRender)
                {
                    grid.OpenComponent<SfDataManager>(39);
                    grid.AddAttribute(40, "Url", GetOdataAddress());
                    grid.AddAttribute(41, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(42);
                // The grid opens at 20 rows per page; the selectable sizes come from
                // Utils.GetPageSizes.
                grid.AddAttribute(43, "PageSize", 20);
                grid.AddAttribute(44, "PageSizes", (object)Utils.GetPageSizes());
                grid.CloseComponent();
                grid.OpenComponent<GridFilterSettings>(45);
                // Filtering is case-sensitive, which also applies to the Contains filters set up
                // in AddColumn.
                grid.AddAttribute(46, "EnableCaseSensitivity", true);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<Contact>>(47);
                grid.AddAttribute(48, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Contact>>(this, RecordClickHandler));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(49);
                grid.AddAttribute(50, "ChildContent", (RenderFragment)(columns =>
                {
                    // The hidden ID column is the primary key the grid uses to identify rows.
                    columns.OpenComponent<GridColumn>(51);
                    columns.AddAttribute(52, "Field", "ID");
                    columns.AddAttribute(53, "HeaderText", "ID");
                    columns.AddAttribute(54, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(55, "Width", "20");
                    columns.AddAttribute(56, "IsPrimaryKey", true);
                    columns.AddAttribute(57, "Visible", false);
                    columns.CloseComponent();
                    // The boolean argument sets initial visibility; hidden columns can still be
                    // turned on through the column chooser.
                    AddColumn(columns, "FirstNames", Loc["First Names"], "150", true);
                    AddColumn(columns, "LastNames", Loc["Last Names"], "150", true);
                    AddColumn(columns, "Title", Loc["Title"], "100", true);
                    AddColumn(columns, "EmployingCompanyNavigation.Name", Loc["Company"], "150", true);
                    AddColumn(columns, "EmployingCompanyNavigation.Department", Loc["Department"], "100", true);
                    AddColumn(columns, "PhoneMobile", Loc["PhoneMobile"], "100", true);
                    AddColumn(columns, "PhoneDirect", Loc["PhoneDirect"], "100", true);
                    AddColumn(columns, "Email1", Loc["Mail"], "150", true);
                    AddColumn(columns, "KAMNavigation.FullName", Loc["KAM"], "100", true);
                    AddColumn(columns, "EmployingCompanyNavigation.Street", Loc["Street"], "150", false);
                    AddColumn(columns, "EmployingCompanyNavigation.Zip", Loc["Zip"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.City", Loc["City"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.State", Loc["State"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.CountryNavigation.CountryName", Loc["Country"], "80", true);
                    AddColumn(columns, "EmployingCompanyNavigation.Mail", Loc["Mail"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.Phone", Loc["Phone"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.VAT", Loc["VAT"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.Web", Loc["Web"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.RelationPrimNavigation.name", Loc["PrimRelation"], "100", true);
                    AddColumn(columns, "EmployingCompanyNavigation.RelationSecNavigation.name", Loc["SecRelation"], "100", true);
                    AddColumn(columns, "EmployingCompanyNavigation.PNo", Loc["ProduktionsEnhed"], "80", false);
                    AddColumn(columns, "EmployingCompanyNavigation.NumEmployees", Loc["NoOfEmployees"], "80", false);
                    // Built inline rather than through AddColumn because it must render as a
                    // checkbox with filtering disabled, whereas AddColumn always enables a
                    // Contains text filter.
                    columns.OpenComponent<GridColumn>(60);
                    columns.AddAttribute(61, "Field", "EmployingCompanyNavigation.AdProtection");
                    columns.AddAttribute(62, "DisplayAsCheckBox", true);
                    columns.AddAttribute(63, "AllowFiltering", false);
                    columns.AddAttribute(64, "HeaderText", (string)Loc["AdProtected"]);
                    columns.AddAttribute(65, "Type", ColumnType.Boolean);
                    columns.AddAttribute(66, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddAttribute(67, "Width", "70");
                    columns.CloseComponent();
                    AddColumn(columns, "CreatedOn", Loc["Created"], "80", false);
                    AddColumn(columns, "CreatedBy", Loc["CreatedBy"], "80", false);
                    AddColumn(columns, "UpdatedOn", Loc["Updated"], "80", false);
                    AddColumn(columns, "UpdatedBy", Loc["Updated By"], "80", false);
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid so the toolbar methods can call it.
            builder.AddComponentReferenceCapture(70, value => Grid = (SfGrid<Contact>)value);
            builder.CloseComponent();
            builder.CloseElement();
            // Appended after the grid as raw markup with a fixed style rule.
            builder.AddMarkupContent(71, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n</style>");
        }

        /// <summary>
        /// The id becomes the ToolbarItem Id that toolbarClicked switches on, so changing it here
        /// requires the matching case to change too.
        /// </summary>
        private static void AddToolbarButton(RenderTreeBuilder items, string text, string id, string prefixIcon, string tooltipText)
        {
            items.OpenComponent<ToolbarItem>(0);
            items.AddAttribute(1, "Text", text);
            items.AddAttribute(2, "Id", id);
            items.AddAttribute(3, "PrefixIcon", prefixIcon);
            items.AddAttribute(4, "TooltipText", tooltipText);
            items.CloseComponent();
        }

        /// <summary>
        /// Every column built here is left-aligned and filterable with the Contains operator;
        /// combined with case-sensitive filtering, entering "sen" on last names matches "Hansen"
        /// but not "HANSEN".
        /// </summary>
        private static void AddColumn(RenderTreeBuilder columns, string field, string headerText, string width, bool visible)
        {
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", field);
            columns.AddAttribute(2, "HeaderText", headerText);
            columns.AddAttribute(3, "Visible", visible);
            columns.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            columns.AddAttribute(5, "Width", width);
            columns.AddAttribute(6, "AllowFiltering", true);
            columns.AddAttribute(7, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            columns.CloseComponent();
        }
        #endregion

    }
}
