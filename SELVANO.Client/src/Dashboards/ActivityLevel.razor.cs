/*
 * Blazor component that charts one employee's daily activity. On initialization it polls once a
 * second until the shared app data has a current employee, then fetches that employee's per-day
 * counts over HTTP into ChartData. BuildRenderTree builds a Syncfusion column chart by hand from
 * that list, with three series (meetings, phone calls, mails) sharing a date X axis. The chart
 * instance is captured by reference so RefreshChartAsync can redraw it.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Charts;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Dashboards;

public class ActivityLevel : ComponentBase
{
    [Inject]
    private HttpClient http { get; set; } = null!;
    [Inject]
    private Services.AppData appData { get; set; } = null!;
    [Parameter]
    public string Title { get; set; }
    /// <summary>
    /// Set by the reference capture during the first render, so it is null until then.
    /// </summary>
    private Syncfusion.Blazor.Charts.SfChart Chart { get; set; }
    /// <summary>
    /// Null until the HTTP fetch completes, so the first render binds the series to a null data
    /// source.
    /// </summary>
    private List<DashActivityLevel> ChartData { get; set; } = null!;
    /// <summary>
    /// Callers must wait until after the first render; before that Chart is null and this throws.
    /// </summary>
    public async Task RefreshChartAsync()
    {
        await Chart.RefreshAsync(true);
    }
    protected override async Task OnInitializedAsync()
    {
        // If no employee is ever set, initialization never finishes and the chart never gets data.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }
        // The employee ID is wrapped in literal braces in the path as built here.
        List<DashActivityLevel> dash = await http.GetFromJsonAsync<List<DashActivityLevel>>("api/Dashboards/GetActivityLevels/{" + appData.CurrentEmployee.ID + "}");
        ChartData = dash;
    }

    /// <summary>
    /// Sequence numbers are fixed constants per source position so Blazor's diffing can match
    /// frames between renders; gaps between them are allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfChart>(0);
        builder.AddAttribute(1, "Height", "100%");
        builder.AddAttribute(2, "Width", "100%");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(chart =>
        {
            chart.OpenComponent<ChartPrimaryXAxis>(4);
            // Days are shown every two days; "dd-M" renders, for example, the 5th of March as
            // "05-3".
            chart.AddAttribute(5, "ValueType", Syncfusion.Blazor.Charts.ValueType.DateTime);
            chart.AddAttribute(6, "IntervalType", IntervalType.Days);
            chart.AddAttribute(7, "Interval", 2d);
            chart.AddAttribute(8, "Format", "dd-M");
            chart.AddAttribute(9, "LabelIntersectAction", LabelIntersectAction.Rotate45);
            chart.AddAttribute(10, "ChildContent", (RenderFragment)(axis =>
            {
                axis.OpenComponent<ChartAxisMajorGridLines>(11);
                // Width 0 hides the grid and tick lines rather than removing the elements.
                axis.AddAttribute(12, "Width", 0d);
                axis.CloseComponent();
                axis.OpenComponent<ChartAxisMajorTickLines>(14);
                axis.AddAttribute(15, "Width", 0d);
                axis.CloseComponent();
            }));
            chart.CloseComponent();

            chart.OpenComponent<ChartPrimaryYAxis>(17);
            // An interval of 1 gives a Y tick for every whole count.
            chart.AddAttribute(18, "Interval", 1d);
            chart.AddAttribute(19, "ChildContent", (RenderFragment)(axis =>
            {
                axis.OpenComponent<ChartAxisMajorTickLines>(20);
                axis.AddAttribute(21, "Width", 0d);
                axis.CloseComponent();
                axis.OpenComponent<ChartAxisLineStyle>(23);
                axis.AddAttribute(24, "Width", 0d);
                axis.CloseComponent();
            }));
            chart.CloseComponent();

            chart.OpenComponent<ChartSeriesCollection>(26);
            chart.AddAttribute(27, "ChildContent", (RenderFragment)(series =>
            {
                series.OpenComponent<ChartSeries>(28);
                // The list is cast to IEnumerable<object>, which reference-type element covariance
                // allows. XName and YName are property names the chart reads from each
                // DashActivityLevel.
                series.AddAttribute(29, "DataSource", (IEnumerable<object>)ChartData);
                series.AddAttribute(30, "XName", "Day");
                series.AddAttribute(31, "YName", "CountMeeting");
                series.AddAttribute(32, "Type", ChartSeriesType.Column);
                series.AddAttribute(33, "TooltipFormat", "Møder: ${point.y}");
                series.CloseComponent();

                series.OpenComponent<ChartSeries>(35);
                series.AddAttribute(36, "DataSource", (IEnumerable<object>)ChartData);
                series.AddAttribute(37, "XName", "Day");
                series.AddAttribute(38, "YName", "CountPhoneCall");
                series.AddAttribute(39, "Type", ChartSeriesType.Column);
                series.AddAttribute(40, "TooltipFormat", "Opkald: ${point.y}");
                series.CloseComponent();

                series.OpenComponent<ChartSeries>(42);
                series.AddAttribute(43, "DataSource", (IEnumerable<object>)ChartData);
                series.AddAttribute(44, "XName", "Day");
                series.AddAttribute(45, "YName", "CountMail");
                series.AddAttribute(46, "Type", ChartSeriesType.Column);
                series.AddAttribute(47, "TooltipFormat", "Mails: ${point.y}");
                series.CloseComponent();
            }));
            chart.CloseComponent();

            chart.OpenComponent<ChartLegendSettings>(49);
            chart.AddAttribute(50, "Visible", true);
            chart.CloseComponent();

            chart.OpenComponent<ChartTooltipSettings>(52);
            chart.AddAttribute(53, "Enable", true);
            // Shared shows all three series' values for the hovered day in one tooltip.
            chart.AddAttribute(54, "Shared", true);
            chart.CloseComponent();
        }));
        // The reference capture comes after all attributes and before the component is closed.
        builder.AddComponentReferenceCapture(55, value => Chart = (SfChart)value);
        builder.CloseComponent();
    }
}
