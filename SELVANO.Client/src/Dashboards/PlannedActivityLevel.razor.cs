/*
 * Renders a column chart of planned activity levels for the current employee. On initialization it
 * waits for the shared AppData to have a current employee, fetches that employee's weekly levels
 * from the dashboard API and stores them in ChartData. The hand-built render tree binds that list
 * to a single column series. It also captures the SfChart instance so RefreshChartAsync can redraw
 * it later.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Shared;
using Syncfusion.Blazor.Charts;


namespace SELVANO.Client.Pages.Dashboards
{
    public class PlannedActivityLevel : ComponentBase {
        // Injecting HttpClient in the blazor component.
        [Inject]
        private HttpClient http { get; set; }

        [Inject]
        private AppData appData { get; set; }


        [Parameter]
        public string Title { get; set; }

        SfChart Chart { get; set; }
        List<DashActivityPlannedLevel> ChartData { get; set; }

        /// <summary>
        /// Polls once a second with no upper limit, so if CurrentEmployee is never set no request
        /// is made and ChartData stays null. The chart renders empty meanwhile, and Blazor renders
        /// again once this method returns.
        /// </summary>
        protected override async Task OnInitializedAsync() {
            // initial data load waits until CurrentEmployee has been set.
            while(appData.CurrentEmployee == null)
                await Task.Delay(1000);

           // A null response body leaves ChartData null too; otherwise the new list reaches the
           // series on the next render.
           List<DashActivityPlannedLevel> t = await http.GetFromJsonAsync<List<DashActivityPlannedLevel>>($"api/Dashboards/GetPlannedActivityLevels/{{{ appData.CurrentEmployee.ID }}}");
            ChartData = t;

        }


        /// <summary>
        /// Chart is set only by the reference capture in BuildRenderTree, so this works only after
        /// the component has rendered once.
        /// </summary>
        public async Task RefreshChartAsync() {
            await this.Chart.RefreshAsync();
        }

        /// <summary>
        /// Each sequence number must stay constant for its call site so Blazor can diff renders.
        /// Attribute names are matched as strings against the Syncfusion parameter names.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<SfChart>(0);
            builder.AddAttribute(1, "Height", "100%");
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(chart => {
                chart.OpenComponent<ChartPrimaryXAxis>(4);
                chart.AddAttribute(5, "Title", "Uger fra nu");
                chart.AddAttribute(6, "ChildContent", (RenderFragment)(axis => {
                    axis.OpenComponent<ChartAxisMajorGridLines>(7);
                    axis.AddAttribute(8, "Width", 0d);
                    axis.CloseComponent();
                    axis.OpenComponent<ChartAxisMajorTickLines>(10);
                    axis.AddAttribute(11, "Width", 0d);
                    axis.CloseComponent();
                }));
                chart.CloseComponent();

                chart.OpenComponent<ChartPrimaryYAxis>(13);
                // Puts a Y tick at every whole unit, which suits counts. The zero widths below
                // hide the tick marks and the axis line.
                chart.AddAttribute(14, "Interval", 1d);
                chart.AddAttribute(15, "ChildContent", (RenderFragment)(axis => {
                    axis.OpenComponent<ChartAxisMajorTickLines>(16);
                    axis.AddAttribute(17, "Width", 0d);
                    axis.CloseComponent();
                    axis.OpenComponent<ChartAxisLineStyle>(19);
                    axis.AddAttribute(20, "Width", 0d);
                    axis.CloseComponent();
                }));
                chart.CloseComponent();

                chart.OpenComponent<ChartSeriesCollection>(22);
                chart.AddAttribute(23, "ChildContent", (RenderFragment)(series => {
                    series.OpenComponent<ChartSeries>(24);
                    series.AddAttribute(25, "DataSource", ChartData);
                    // XName and YName pick properties of DashActivityPlannedLevel by name, so
                    // renaming Week or Count there breaks the binding.
                    series.AddAttribute(26, "XName", "Week");
                    series.AddAttribute(27, "YName", "Count");
                    series.AddAttribute(28, "Type", ChartSeriesType.Column);
                    series.AddAttribute(29, "TooltipFormat", "Aktivitetsniveau: ${point.y}");
                    series.CloseComponent();
                }));
                chart.CloseComponent();

                chart.OpenComponent<ChartLegendSettings>(31);
                chart.AddAttribute(32, "Visible", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartTooltipSettings>(34);
                chart.AddAttribute(35, "Enable", true);
                chart.AddAttribute(36, "Shared", true);
                chart.AddAttribute(37, "Header", "Planlagt niveau");
                chart.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(38, value => Chart = (SfChart)value);
            builder.CloseComponent();
        }
    }
}
