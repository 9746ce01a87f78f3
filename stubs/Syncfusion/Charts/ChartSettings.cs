// Stand-in for the settings components of Syncfusion.Blazor.Charts.SfChart (axes, grid and tick lines, tooltip,
// legend, marker, data label, sorting, events). The axes, sorting and events register with their chart, which
// uses their titles, label format, sort order and OnPointClick; the rest is accepted and not drawn.
using System;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Charts
{
    public class ChartPrimaryXAxis : ComponentBase
    {
        [CascadingParameter] internal SfChart Chart { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public ValueType ValueType { get; set; }
        [Parameter] public bool IsInversed { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public IntervalType IntervalType { get; set; }
        [Parameter] public LabelIntersectAction LabelIntersectAction { get; set; }
        [Parameter] public string LabelFormat { get; set; }
        [Parameter] public double Interval { get; set; }
        [Parameter] public string Format { get; set; }
        /// <summary>
        /// ChildContent is stored but never rendered, so grid-line, tick-line and axis-line tags
        /// nested in this axis are never created, whereas in Syncfusion they style the axis; the
        /// same holds for the Y axis and ChartMarker.
        /// </summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.XAxis = this;
            }
        }
    }

    public class ChartPrimaryYAxis : ComponentBase
    {
        [CascadingParameter] internal SfChart Chart { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public ValueType ValueType { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public double Interval { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.YAxis = this;
            }
        }
    }

    public class ChartAxisMajorGridLines : ComponentBase
    {
        [Parameter] public double Width { get; set; }
    }

    public class ChartAxisMajorTickLines : ComponentBase
    {
        [Parameter] public double Width { get; set; }
    }

    public class ChartAxisLineStyle : ComponentBase
    {
        [Parameter] public double Width { get; set; }
    }

    public class ChartTooltipSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
        [Parameter] public bool Shared { get; set; }
        [Parameter] public string Header { get; set; }
    }

    public class ChartLegendSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
    }

    public class ChartMarker : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    public class ChartDataLabel : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public LabelPosition Position { get; set; }
        [Parameter] public string Name { get; set; }
    }

    public class ChartSorting : ComponentBase
    {
        [CascadingParameter] internal SfChart Chart { get; set; }

        [Parameter] public string PropertyName { get; set; }
        [Parameter] public ListSortDirection Direction { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.Sorting = this;
            }
        }
    }

    public class ChartEvents : ComponentBase
    {
        [CascadingParameter] internal SfChart Chart { get; set; }

        [Parameter] public Action<PointEventArgs> OnPointClick { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.Events = this;
            }
        }
    }
}
