/*
 * Loads and shows KPI data for the signed-in employee. On initialization it gets the global
 * settings (cached in AppData after the first fetch) and waits until a current employee exists. It
 * then fetches that employee's KPI results, opportunities and sales budgets from the API.
 * Opportunities and budgets dated within one year of the business-year start become per-item and
 * running-total ChartDataPoint series. BuildRenderTree renders a toast, a chart whose series are
 * shown or hidden by the checked flags, and a paged grid of KPI results, capturing references to
 * all three for later calls such as RefreshGrid.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System.Net.Http;
using System.Net.Http.Json;
namespace SELVANO.Client.Pages.KPI
{
    /// <summary>
    /// Only users in one of these three roles can open the page.
    /// </summary>
    [Authorize(Roles = "User, Admin, Config")]
    [Route("/kpi/results")]
    public class KpiResults : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        protected NavigationManager navigationManager { get; set; }

        [Inject]
        private HttpClient Http { get; set; }
        /// <summary>
        /// The current employee's opportunities inside the business-year window, sorted by close
        /// date; assigned in OnInitializedAsync.
        /// </summary>
        private List<Opportunity> opportunities;
        /// <summary>
        /// The current employee's sales budgets inside the same window, sorted by budget date.
        /// </summary>
        private List<SalesBudget> budgets;
        /// <summary>
        /// One x/y pair for a chart series; AddSeries binds the series to the property names "Date"
        /// and "Value" as strings, so renaming either property breaks the chart binding.
        /// </summary>
        public class ChartDataPoint
        {
            public DateTime Date { get; set; }
            public decimal Value { get; set; }

            public ChartDataPoint(DateTime date, decimal value)
            {
                Date = date;
                Value = value;
            }
        }


        /// <summary>
        /// Raw series: one point per opportunity, in close-date order.
        /// </summary>
        public List<ChartDataPoint> WeightedData { get; set; } = new List<ChartDataPoint>();

        public List<ChartDataPoint> UnweightedData { get; set; } = new List<ChartDataPoint>();
        public List<ChartDataPoint> BilledData { get; set; } = new List<ChartDataPoint>();
        public List<ChartDataPoint> BudgetData { get; set; } = new List<ChartDataPoint>();
        /// <summary>
        /// Running totals: each point holds the sum of its own raw value and all earlier ones, so
        /// weighted values 100, 50, 25 become 100, 150, 175.
        /// </summary>
        public List<ChartDataPoint> WeightedToDateData { get; set; } = new List<ChartDataPoint>();
        public List<ChartDataPoint> UnweightedToDateData { get; set; } = new List<ChartDataPoint>();
        public List<ChartDataPoint> BilledToDateData { get; set; } = new List<ChartDataPoint>();
        public List<ChartDataPoint> BudgetToDateData { get; set; } = new List<ChartDataPoint>();
        /// <summary>
        /// Passed as each series's Visible attribute; Weighted, Unweighted and Budget start
        /// visible, and the others start hidden.
        /// </summary>
        bool WeightedChecked = true;
        bool UnweightedChecked = true;
        bool BilledChecked = false;
        bool BudgetChecked = true;
        bool WeightedToDateChecked = false;
        bool UnweightedToDateChecked = false;
        bool BilledToDateChecked = false;
        bool BudgetToDateChecked = false;
        /// <summary>
        /// Set by the reference captures in BuildRenderTree, so they are null until the first
        /// render.
        /// </summary>
        SfChart Chart;
        SfToast ToastObj;
        Employee curEmployee { get; set; }
        KpiResult[] userKpiResults { get; set; }
        /// <summary>
        /// Start of the business year; OnInitializedAsync replaces it with the year and month from
        /// the global settings, on day 1.
        /// </summary>
        DateTime date = new DateTime(2018,1,1);
        /// <summary>
        /// Set once every fetch in OnInitializedAsync has finished.
        /// </summary>
        bool isDataLoaded = false;
        protected override async Task OnInitializedAsync()
        {
            // Settings are fetched only when AppData has none, so later visits reuse the cached
            // copy.
            if (AppData.SettingsGlobalCache == null)
            {
                AppData.SettingsGlobalCache = await Http.GetFromJsonAsync<SettingsGlobal?>("api/settingsglobal");
            }
            // Needs the settings to be non-null, and BusinessYearStartMonth must be in 1–12, or
            // the DateTime constructor throws.
            date = new DateTime(AppData.SettingsGlobalCache.BusinessYearStartYear, AppData.SettingsGlobalCache.BusinessYearStartMonth, 1);

            // Polls once per second until CurrentEmployee is set elsewhere; no data loads before
            // then.
            while (AppData.CurrentEmployee is null)
                await Task.Delay(1000);
            // KPI results are addressed by the employee ID in the request path.
            var result2 = await Http.GetFromJsonAsync<KpiResult[]>("api/kpiresults/" + AppData.CurrentEmployee.ID);
            if (result2 != null)
            {
                userKpiResults = result2;
                // scoreCss is a single field that is overwritten on each pass, so after the loop
                // it reflects only the last result's score.
                foreach (var r in userKpiResults)
                {
                    if (r.Score >= 25)
                    {
                        scoreCss = "color: red";
                    }
                    if (r.Score <= 26 && r.Score >= 75)
                    {
                        scoreCss = "color: orange";
                    }
                    if (r.Score <= 76)
                    {
                        scoreCss = "color: green";
                    }
                }
            }
            else
            {
                // Runs on a null response: shows the toast with the danger style.
                ToastObj.Content = "Error";
                CssClass = CssClass = "e-toast-danger";
                await this.ToastObj.ShowAsync();
            }

            var res = await Http.GetFromJsonAsync<List<Opportunity>>("api/opportunities");
            if (res != null)
            {
                // Keeps opportunities whose KAM is this employee and whose close date falls in the
                // window, with both ends included. With a start of April 1, a close date of April
                // 1 in the following year still counts. Ordering by close date makes the running
                // totals build up chronologically.
                opportunities = res.Where(o =>
                    o.KAM == AppData.CurrentEmployee.ID && o.CloseDate >= date && o.CloseDate <= date.AddYears(1)).OrderBy(o => o.CloseDate).ToList();

                foreach (var opportunity in opportunities)
                {
                    // Each opportunity gives one unweighted and one weighted point at its close
                    // date.
                    ChartDataPoint dataPointUnweighted = new ChartDataPoint(opportunity.CloseDate, opportunity.EstimatedValue);
                    ChartDataPoint dataPointWeighted = new ChartDataPoint(opportunity.CloseDate, opportunity.wEstimatedValue);
                    UnweightedData.Add(dataPointUnweighted);
                    WeightedData.Add(dataPointWeighted);
                }

                // Compute cumulative totals
                decimal cumulativeWeightedTotal = 0;
                decimal cumulativeUnweightedTotal = 0;

                // Builds the weighted running total in close-date order.
                foreach (var dataPoint in WeightedData)
                {

                    cumulativeWeightedTotal += dataPoint.Value;
                    // Moves the point to the 15th of its month; for example, a close on the 3rd
                    // becomes the 15th. The point object is shared, so this also changes
                    // WeightedData, not only the new running-total point.
                    dataPoint.Date = new DateTime(dataPoint.Date.Year, dataPoint.Date.Month, 15);
                    ChartDataPoint dataPointWeighted = new ChartDataPoint(dataPoint.Date, cumulativeWeightedTotal);
                    WeightedToDateData.Add(dataPointWeighted);
                }
                // Same running total and mid-month shift, for the unweighted values.
                foreach (var dataPoint in UnweightedData)
                {

                    cumulativeUnweightedTotal += dataPoint.Value;
                    dataPoint.Date = new DateTime(dataPoint.Date.Year, dataPoint.Date.Month, 15);
                    ChartDataPoint dataPointUnweighted = new ChartDataPoint(dataPoint.Date, cumulativeUnweightedTotal);
                    UnweightedToDateData.Add(dataPointUnweighted);
                }
            }
            
            // List<T>.ToString prints the type name, not the points.
            Console.WriteLine(UnweightedData.ToString());

            var resBudget = await Http.GetFromJsonAsync<List<SalesBudget>>("api/salesbudgets");
            if (resBudget != null)
            {
                // Same owner filter and inclusive one-year window as the opportunities, ordered by
                // BudgetDate.
                budgets = resBudget.Where(b => b.Owner == AppData.CurrentEmployee.ID && b.BudgetDate >= date && b.BudgetDate <= date.AddYears(1)).OrderBy(o => o.BudgetDate).ToList();
                decimal cumulativeBudget = 0;
                foreach (var budget in budgets)
                {
                    // Shifts the fetched budget object's own date to the 15th, which matches the
                    // opportunity points.
                    budget.BudgetDate = new DateTime(budget.BudgetDate.Year, budget.BudgetDate.Month, 15);
                    DateTime budgetDate = ((System.DateTime)budget.BudgetDate);
                    decimal budg = ((decimal)budget.Budget);
                    ChartDataPoint dataPointBudget = new ChartDataPoint(budgetDate, budg);
                    BudgetData.Add(dataPointBudget);
                }
                // Running budget total; monthly budgets of 1000 and 1200 give 1000 and 2200.
                foreach (var dataPoint in BudgetData)
                {

                    cumulativeBudget += dataPoint.Value;
                    ChartDataPoint dataPointBudget = new ChartDataPoint(dataPoint.Date, cumulativeBudget);
                    BudgetToDateData.Add(dataPointBudget);
                }
            }
            isDataLoaded = true;
            // Started without being awaited. It fetches the KPI results again and redraws the grid
            // on its own schedule.
            RefreshGrid();
        }

        /// <summary>
        /// Maps a score to one of the CSS classes defined in the style block at the end of
        /// BuildRenderTree. 75 and above gives positive-value, 25 up to but not including 75 gives
        /// neutral-value, and anything lower gives negative-value; for example, 80, 50 and 10 map
        /// in that order.
        /// </summary>
        private string GetCellClass(decimal score)
        {
            if (score >= 75)
            {
                
                return "positive-value";
            }
            else if (score >= 25)
            {
                return "neutral-value";
            }
            else
            {
                return "negative-value";
            }
        }
        protected void Back()
        {
            // A relative URI, so it resolves against the app's base address.
            navigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Needs GridKpi, which is captured only after the grid has rendered once; before that the
        /// Refresh call has no target.
        /// </summary>
        protected async void RefreshGrid()
        {
            var result3 = await Http.GetFromJsonAsync<KpiResult[]>("api/kpiresults/" + AppData.CurrentEmployee.ID);
            userKpiResults = result3;
            await this.GridKpi.Refresh();
            this.StateHasChanged();
        }





        string CssClass;
        string ToastContent;
        Syncfusion.Blazor.Grids.SfGrid<KpiResult> GridKpi;

        /// <summary>
        /// Flips the flag passed by reference and asks the chart to refresh without awaiting it,
        /// then writes the budget, weighted, unweighted and budget-to-date points to the console.
        /// Series visibility is read from the flags in BuildRenderTree, so the change appears only
        /// when the component renders again.
        /// </summary>
        private void ToggleCheckedState(ref bool isChecked)
        {
            isChecked =!isChecked;
            this.Chart.RefreshAsync(true);
            Console.WriteLine();
            Console.Write("Budgetdata: ");
            foreach (var dataPoint in BudgetData)
            {
                Console.Write(". Value: " + dataPoint.Value.ToString() + ". Date: " + dataPoint.Date.ToShortDateString());
            }
            Console.WriteLine();
            Console.Write("WeightedData: ");
            foreach (var dataPoint in WeightedData)
            {
                Console.Write(". Value: " + dataPoint.Value.ToString() + ". Date: " + dataPoint.Date.ToShortDateString());
            }
            Console.WriteLine();
            Console.WriteLine("UnweightedData: ");
            foreach (var dataPoint in UnweightedData)
            {
                Console.Write(". Value: " + dataPoint.Value.ToString() + ". Date: " + dataPoint.Date.ToShortDateString());
            }
            Console.WriteLine();

            Console.Write("Budgetdatatodate: ");
            foreach (var dataPoint in BudgetToDateData)
            {
                Console.Write(". Value: " + dataPoint.Value.ToString() + ". Date: " + dataPoint.Date.ToShortDateString());
            }
        }
        string scoreCss;

        /// <summary>
        /// Sequence numbers must stay fixed for each position so Blazor's diff can match frames
        /// between renders. Each nested RenderFragment builder starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToast>(0);
            builder.AddAttribute(1, "Title", "Response");
            builder.AddAttribute(2, "Content", ToastContent);
            builder.AddAttribute(3, "Timeout", 2000);
            builder.AddAttribute(4, "ShowCloseButton", true);
            builder.AddAttribute(5, "CssClass", CssClass);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<ToastPosition>(0);
                toast.AddAttribute(1, "X", "Right");
                toast.AddAttribute(2, "Y", "Bottom");
                toast.CloseComponent();
            }));
            // Stores the toast instance so code outside rendering can set its content and call
            // ShowAsync.
            builder.AddComponentReferenceCapture(7, value => ToastObj = (SfToast)value);
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "container");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "padding: 8px;");
            builder.OpenElement(12, "h3");
            // The text comes from the localizer using this key; a key with no entry is shown as
            // the key itself.
            builder.AddContent(13, Loc["Key Perfomance Personal Data"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(14, " <br>");
            builder.CloseElement();

            builder.OpenComponent<SfChart>(15);
            builder.AddAttribute(16, "Height", "400px");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartPrimaryYAxis>(0);
                chart.AddAttribute(1, "Title", "Forecast");
                chart.AddAttribute(2, "ValueType", Syncfusion.Blazor.Charts.ValueType.Double);
                chart.CloseComponent();
                chart.OpenComponent<ChartPrimaryXAxis>(3);
                chart.AddAttribute(4, "Title", "Date");
                chart.AddAttribute(5, "IntervalType", IntervalType.Months);
                chart.AddAttribute(6, "LabelIntersectAction", LabelIntersectAction.Rotate45);
                chart.AddAttribute(7, "ValueType", Syncfusion.Blazor.Charts.ValueType.DateTime);
                chart.AddAttribute(8, "LabelFormat", "MMM yyyy");
                chart.CloseComponent();
                chart.OpenComponent<ChartTooltipSettings>(9);
                chart.AddAttribute(10, "Enable", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesCollection>(11);
                chart.AddAttribute(12, "ChildContent", (RenderFragment)(series =>
                {
                    // The series are ordered 0–7 here; AddSeries wraps each one in a region so its
                    // inner attribute numbers do not clash.
                    AddSeries(series, 0, WeightedData, "Weighted", ChartSeriesType.Column, "#007BFF", WeightedChecked, null);
                    AddSeries(series, 1, UnweightedData, "Unweighted", ChartSeriesType.Column, "#28A745", UnweightedChecked, null);
                    AddSeries(series, 2, BilledData, "Billed", ChartSeriesType.Column, "#DC3545", BilledChecked, null);
                    AddSeries(series, 3, BudgetData, "Budget", ChartSeriesType.Column, "#FFC107", BudgetChecked, null);
                    AddSeries(series, 4, WeightedToDateData, "Weighted to Date", ChartSeriesType.Line, "#6F42C1", WeightedToDateChecked, null);
                    // Only the last three line series pass a DrawType; a null value leaves the
                    // attribute out entirely.
                    AddSeries(series, 5, UnweightedToDateData, "Unweighted to Date", ChartSeriesType.Line, "#6C757D", UnweightedToDateChecked, ChartDrawType.Line);
                    AddSeries(series, 6, BilledToDateData, "Billed to Date", ChartSeriesType.Line, "#000000", BilledToDateChecked, ChartDrawType.RangeColumn);
                    AddSeries(series, 7, BudgetToDateData, "Budget to Date", ChartSeriesType.Line, "#006400", BudgetToDateChecked, ChartDrawType.SplineArea);
                }));
                chart.CloseComponent();
            }));
            // Keeps the chart instance that ToggleCheckedState refreshes.
            builder.AddComponentReferenceCapture(18, value => Chart = (SfChart)value);
            builder.CloseComponent();
            builder.AddMarkupContent(19, "<div class=\"button-group\"></div>");
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "style", "margin-top: 20px;");
            builder.OpenElement(22, "h3");
            builder.AddContent(23, Loc["KPI Results"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfGrid<KpiResult>>(24);
            builder.AddAttribute(25, "ID", "GridKpi");
            // userKpiResults is null until results arrive; RefreshGrid replaces it and refreshes
            // the grid.
            builder.AddAttribute(26, "DataSource", userKpiResults);
            builder.AddAttribute(27, "AllowPaging", true);
            builder.AddAttribute(28, "AllowSorting", true);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridTemplates>(0);
                // Rendered in place of rows when the data source has no records.
                grid.AddAttribute(1, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.OpenElement(0, "span");
                    empty.AddAttribute(1, "style", "text-align: center");
                    empty.AddContent(2, Loc["No Kpi results yet"].Value);
                    empty.CloseElement();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(2);
                grid.AddAttribute(3, "ChildContent", (RenderFragment)(columns =>
                {
                    // The ID column is hidden but marked as the primary key, so the grid can
                    // identify rows without showing them.
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "ID");
                    columns.AddAttribute(2, "IsPrimaryKey", true);
                    columns.AddAttribute(3, "Visible", false);
                    columns.AddAttribute(4, "HeaderText", "No");
                    columns.CloseComponent();
                    AddColumn(columns, 5, "Name", Loc["KPI"].Value, "100", null);
                    AddColumn(columns, 6, "Text", Loc["Text"].Value, "250", null);
                    // Numeric columns use format N2 (two decimals); AddColumn also right-aligns
                    // any column that has a format.
                    AddColumn(columns, 7, "Result", Loc["Result"].Value, "50", "N2");
                    AddColumn(columns, 8, "Goal", Loc["Goal"].Value, "50", "N2");
                    AddColumn(columns, 9, "Score", Loc["Score"].Value, "50", "N2");
                }));
                grid.CloseComponent();
            }));
            // Keeps the grid instance that RefreshGrid calls Refresh on.
            builder.AddComponentReferenceCapture(30, value => GridKpi = (SfGrid<KpiResult>)value);
            builder.CloseComponent();

            // Defines the positive, neutral and negative classes returned by GetCellClass, plus
            // the layout and pager styling.
            builder.AddMarkupContent(31, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n        font-size: 13px;\n        font-family: 'Roboto', sans-serif;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n\n    .positive-value {\n        color: green; /* Set your desired color for positive values */\n    }\n\n    .neutral-value {\n        color: orange; /* Set your desired color for values between 25 and 75 */\n    }\n\n    .negative-value {\n        color: red; /* Set your desired color for values less than 25 */\n    }\n\n    .e-numericcontainer .e-numericitem.e-active, .e-numericcontainer .e-numericitem.e-active:hover {\n        border-radius: 50%;\n        border-color: lightgrey !important;\n        background-color: lightgrey !important;\n    }\n\n</style>");
        }

        /// <summary>
        /// The region gives the series its own sequence space, so the caller's sequence only orders
        /// the series and the fixed numbers 0–8 inside stay stable across calls. The DrawType
        /// attribute is added only when a value is given, so otherwise the chart keeps its default.
        /// </summary>
        private static void AddSeries(RenderTreeBuilder builder, int sequence, List<ChartDataPoint> data, string name, ChartSeriesType type, string fill, bool visible, ChartDrawType? drawType)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ChartSeries>(0);
            builder.AddAttribute(1, "DataSource", data);
            builder.AddAttribute(2, "XName", "Date");
            builder.AddAttribute(3, "YName", "Value");
            builder.AddAttribute(4, "Name", name);
            if (drawType.HasValue)
            {
                builder.AddAttribute(5, "DrawType", drawType.Value);
            }
            builder.AddAttribute(6, "Type", type);
            builder.AddAttribute(7, "Fill", fill);
            builder.AddAttribute(8, "Visible", visible);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one grid column inside its own region. A non-null format also sets TextAlign to
        /// Right, so formatted numbers line up, while text columns keep the default alignment.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string header, string width, string? format)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", header);
            if (format != null)
            {
                builder.AddAttribute(3, "Format", format);
                builder.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            }
            builder.AddAttribute(5, "Width", width);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
