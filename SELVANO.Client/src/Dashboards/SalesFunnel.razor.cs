/*
 * Renders a funnel chart of the current employee's estimated sales value, split into five
 * probability buckets. On initialization it fetches funnel rows from the dashboard API and looks
 * up the value for each pentile from 1 to 5. It appends one SalesData per bucket to salesDataList,
 * which the render tree binds as the funnel's data source. The captured SfAccumulationChart is
 * refreshed once the list is filled, and point clicks reach PointClick through the chart's events
 * component.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Charts;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Shared;

namespace SELVANO.Client.Pages.Dashboards
{
    public class SalesFunnel : ComponentBase {
        [Inject]
        private AppData appData { get; set; }

        //The property is property decorated with the [Inject] attribute used to perform property injection. 
        //Using the below code, we can get the instance of the HttpClient
        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }



        /// <summary>
        /// The same list instance is handed to the series as its DataSource. It is filled once in
        /// OnInitializedAsync and stays empty if the API returns null.
        /// </summary>
        public List<SalesData> salesDataList = new List<SalesData>();
        SfAccumulationChart Chart;

        [Parameter]
        public string Title { get; set; }


        /// <summary>
        /// Returns a new fixed list of five sample entries on each call, in the shape the funnel
        /// binds to.
        /// </summary>
        public List<SalesData> LoadChartData()
        {
            var SalesData = new List<SalesData> {
                 new SalesData  () { PentileName = "Company 3", Forecast = 96400},
                 new SalesData  () { PentileName = "Company 2", Forecast = 108000 },
                 new SalesData  () { PentileName = "Company 4", Forecast = 89000},
                 new SalesData  () { PentileName = "Company 7", Forecast = 50000 },
                  new SalesData  () { PentileName = "Company 1", Forecast = 5000000 }
             };
            return SalesData;
        }

        /// <summary>
        /// Chart comes from the reference capture in BuildRenderTree, so it is set only after the
        /// first render.
        /// </summary>
        public void RefreshChart()
        {
            Chart.Refresh();

        }

        /// <summary>
        /// Setting Cancel stops the label that raised the event from being drawn.
        /// </summary>
        public void AxisLabelEvent(AxisLabelRenderEventArgs args)
        {
            args.Cancel = true;
        }

        /// <summary>
        /// Reads CurrentEmployee.ID directly, so AppData must already have a current employee when
        /// this component initializes.
        /// </summary>
        protected override async Task OnInitializedAsync() {
            List<FunnelData> funnelData = new List<FunnelData>();
            funnelData = await Http.GetFromJsonAsync<List<FunnelData>>($"api/Dashboards/GetFunnelData/{appData.CurrentEmployee.ID}");
            if(funnelData != null) {
                // The order of these adds fixes the funnel order: pentile 1 maps to 0-19%, and so
                // on up to pentile 5 for 80-100%.
                salesDataList.Add(new SalesData() { PentileName = "0-19%", Forecast=GetForecastValue(funnelData,1)});
                salesDataList.Add(new SalesData() { PentileName = "20-39%", Forecast = GetForecastValue(funnelData, 2) });
                salesDataList.Add(new SalesData() { PentileName = "40-59%", Forecast = GetForecastValue(funnelData, 3) });
                salesDataList.Add(new SalesData() { PentileName = "60-79%", Forecast = GetForecastValue(funnelData, 4) });
                salesDataList.Add(new SalesData() { PentileName = "80-100%", Forecast = GetForecastValue(funnelData, 5) });
            }

            Chart.Refresh();
            
        }

        /// <summary>
        /// Returns the EstimatedValue of the first row whose Pentile equals index, or 0 when none
        /// does. Rows with a null Pentile never match. For rows {Pentile 3, 1200} and {Pentile 3,
        /// 500}, index 3 gives 1200 and index 1 gives 0.
        /// </summary>
        private double GetForecastValue(List<FunnelData> funnelData, int index) {
            foreach(FunnelData funnel in funnelData) {
                if(funnel.Pentile == index)
                    return funnel.EstimatedValue;
            }
            return 0;
        }



        /// <summary>
        /// Wired to OnPointClick below. It reads the clicked point's label and series name, then
        /// writes a line to the console.
        /// </summary>
        public void PointClick(AccumulationPointEventArgs args)
        {
            var label = args.Point.Label;
            var seriesname = args.Name; 

            Console.WriteLine("Click");
        }

        /// <summary>
        /// Sequence numbers must stay fixed per call site for Blazor's diffing, and attribute names
        /// must match the Syncfusion parameters exactly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<SfAccumulationChart>(0);
            builder.AddAttribute(1, "Height", "100%");
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(chart => {
                chart.OpenComponent<AccumulationChartEvents>(4);
                chart.AddAttribute(5, "OnPointClick", new Action<AccumulationPointEventArgs>(PointClick));
                chart.CloseComponent();

                chart.OpenComponent<AccumulationChartSeriesCollection>(7);
                chart.AddAttribute(8, "ChildContent", (RenderFragment)(collection => {
                    collection.OpenComponent<AccumulationChartSeries>(9);
                    collection.AddAttribute(10, "DataSource", salesDataList);
                    // PentileName and Forecast are looked up on SalesData by name, so renaming
                    // those properties breaks the binding.
                    collection.AddAttribute(11, "XName", "PentileName");
                    collection.AddAttribute(12, "YName", "Forecast");
                    collection.AddAttribute(13, "Type", AccumulationType.Funnel);
                    // Zero neck height and width make the funnel taper to its tip with no straight
                    // neck section.
                    collection.AddAttribute(14, "NeckHeight", "0%");
                    collection.AddAttribute(15, "NeckWidth", "0%");
                    collection.AddAttribute(16, "ChildContent", (RenderFragment)(series => {
                        // Styles any point the chart treats as empty with a pale fill and a
                        // 2-pixel red border.
                        series.OpenComponent<AccumulationChartEmptyPointSettings>(17);
                        series.AddAttribute(18, "Fill", "#c0faf4");
                        series.AddAttribute(19, "ChildContent", (RenderFragment)(emptyPoint => {
                            emptyPoint.OpenComponent<AccumulationChartEmptyPointBorder>(20);
                            emptyPoint.AddAttribute(21, "Color", "red");
                            emptyPoint.AddAttribute(22, "Width", 2d);
                            emptyPoint.CloseComponent();
                        }));
                        series.CloseComponent();
                    }));
                    collection.CloseComponent();
                }));
                chart.CloseComponent();

                chart.OpenComponent<AccumulationChartTooltipSettings>(24);
                chart.AddAttribute(25, "Enable", true);
                chart.CloseComponent();
                chart.OpenComponent<AccumulationChartLegendSettings>(27);
                chart.AddAttribute(28, "Visible", true);
                chart.AddAttribute(29, "Position", LegendPosition.Top);
                chart.AddAttribute(30, "Alignment", Alignment.Center);
                chart.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(31, value => Chart = (SfAccumulationChart)value);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Holds one row from the funnel endpoint. Pentile selects its bucket in GetForecastValue, and
    /// EstimatedValue supplies the bucket's size.
    /// </summary>
    public class FunnelData {
        public Guid? Employee_id { get; set; }
        public double EstimatedValue { get; set; }
        public int? Pentile { get; set; }
    }
}
