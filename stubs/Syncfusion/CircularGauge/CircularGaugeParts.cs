// Stand-in for the containers and events of Syncfusion.Blazor.CircularGauge (axes, pointers, ranges, events).
// The stand-in never resizes itself, so Resizing is accepted and not raised.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.CircularGauge
{
    public class CircularGaugeAxes : ChildContentHost
    {
    }

    public class CircularGaugePointers : ChildContentHost
    {
    }

    public class CircularGaugeRanges : ChildContentHost
    {
    }

    public class CircularGaugeEvents : ComponentBase
    {
        [Parameter] public EventCallback<ResizeEventArgs> Resizing { get; set; }
    }

    public class ResizeEventArgs
    {
    }
}
