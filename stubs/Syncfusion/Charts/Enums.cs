// Stand-in for the enums of Syncfusion.Blazor.Charts the client sets.
namespace Syncfusion.Blazor.Charts
{
    /// <summary>
    /// Holds only some of Syncfusion's series types, so client code naming any other type fails to
    /// compile against this stub.
    /// </summary>
    public enum ChartSeriesType
    {
        Line,
        Column,
        Bar,
        Area,
        Spline
    }

    public enum ValueType
    {
        Double,
        DateTime,
        Category,
        Logarithmic
    }

    public enum ChartDrawType
    {
        Line,
        Column,
        RangeColumn,
        SplineArea
    }

    public enum IntervalType
    {
        Auto,
        Years,
        Months,
        Days,
        Hours,
        Minutes,
        Seconds
    }

    public enum LabelIntersectAction
    {
        None,
        Hide,
        Trim,
        Wrap,
        Rotate45,
        Rotate90
    }

    public enum LabelPosition
    {
        Outer,
        Top,
        Bottom,
        Middle,
        Auto
    }

    public enum AccumulationType
    {
        Pie,
        Funnel,
        Pyramid
    }

    public enum LegendPosition
    {
        Auto,
        Top,
        Left,
        Bottom,
        Right
    }

    public enum Alignment
    {
        Near,
        Center,
        Far
    }
}
