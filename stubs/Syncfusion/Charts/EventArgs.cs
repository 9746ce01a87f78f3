// Stand-in for the event arguments of Syncfusion.Blazor.Charts the client reads.
namespace Syncfusion.Blazor.Charts
{
    /// <summary>A clicked point of an SfChart series: its index in the series' DataSource.</summary>
    public class PointEventArgs
    {
        public int PointIndex { get; set; }
    }

    /// <summary>A clicked point of an SfAccumulationChart series.</summary>
    public class AccumulationPointEventArgs
    {
        public AccumulationPoints Point { get; set; }
        public string Name { get; set; }
    }

    public class AccumulationPoints
    {
        public string Label { get; set; }
    }

    public class AxisLabelRenderEventArgs
    {
        public bool Cancel { get; set; }
    }
}
