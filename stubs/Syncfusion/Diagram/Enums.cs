// Stand-in for the enums of Syncfusion.Blazor.Diagram the client sets.
using System;

namespace Syncfusion.Blazor.Diagram
{
    [Flags]
    public enum DiagramConstraints
    {
        None = 0,
        Tooltip = 1,
        Default = 2
    }

    [Flags]
    public enum NodeConstraints
    {
        None = 0,
        AllowDrop = 1,
        Default = 2
    }

    public enum DiagramInteractions
    {
        Default,
        ZoomPan
    }

    public enum LayoutType
    {
        None,
        HierarchicalTree,
        OrganizationalChart
    }

    public enum SnapConstraints
    {
        None,
        ShowLines,
        SnapToLines,
        All
    }

    public enum SubTreeAlignmentType
    {
        Left,
        Right,
        Center,
        Alternate,
        Balanced
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum DecoratorShape
    {
        None,
        Arrow
    }

    public enum ConnectorSegmentType
    {
        Straight,
        Orthogonal
    }

    public enum NodeShapes
    {
        Basic
    }

    /// <summary>
    /// Syncfusion's NodeBasicShapes has many more shapes, such as Ellipse and Triangle, but this
    /// stub has only Rectangle.
    /// </summary>
    public enum NodeBasicShapes
    {
        Rectangle
    }
}
