// Stand-in for the containers and events of Syncfusion.Blazor.CircularGauge (axes, pointers, ranges, events).
// The stand-in never resizes itself, so Resizing is accepted and not raised.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.CircularGauge
{
    public class CircularGaugeAxes : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class CircularGaugePointers : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class CircularGaugeRanges : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class CircularGaugeEvents : ComponentBase
    {
        [Parameter] public EventCallback<ResizeEventArgs> Resizing { get; set; }
    }

    public class ResizeEventArgs
    {
    }
}
