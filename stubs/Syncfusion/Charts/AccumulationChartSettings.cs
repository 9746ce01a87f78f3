// Stand-in for the settings components of Syncfusion.Blazor.Charts.SfAccumulationChart (events, series collection,
// empty-point settings, tooltip, legend). AccumulationChartEvents registers with its chart; the rest is accepted
// and not drawn.
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Charts
{
    public class AccumulationChartEvents : ComponentBase
    {
        [CascadingParameter] internal SfAccumulationChart Chart { get; set; }

        [Parameter] public Action<AccumulationPointEventArgs> OnPointClick { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.Events = this;
            }
        }
    }

    public class AccumulationChartSeriesCollection : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    public class AccumulationChartEmptyPointSettings : ComponentBase
    {
        [Parameter] public string Fill { get; set; }
        /// <summary>
        /// ChildContent is stored but never rendered, so a nested AccumulationChartEmptyPointBorder
        /// is never created; in Syncfusion it is, and it sets the empty points' border.
        /// </summary>
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    public class AccumulationChartEmptyPointBorder : ComponentBase
    {
        [Parameter] public string Color { get; set; }
        [Parameter] public double Width { get; set; }
    }

    public class AccumulationChartTooltipSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
    }

    public class AccumulationChartLegendSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public LegendPosition Position { get; set; }
        [Parameter] public Alignment Alignment { get; set; }
    }
}
