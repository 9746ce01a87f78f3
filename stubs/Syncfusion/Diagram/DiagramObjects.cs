// Stand-in for the object model of Syncfusion.Blazor.Diagram the client fills in: nodes (one per data row, with
// its row as a Dictionary in Data), connectors (child to parent), their styles, shapes and annotations, the
// selection and the tree-layout info.
using System.Collections.Generic;

namespace Syncfusion.Blazor.Diagram
{
    public interface IDiagramObject
    {
    }

    public class DiagramObjectCollection<T> : List<T>
    {
    }

    public class Node : IDiagramObject
    {
        public string ID { get; set; }
        public double? OffsetX { get; set; }
        public double? OffsetY { get; set; }
        public double? Width { get; set; }
        public double? Height { get; set; }
        public Shape Shape { get; set; }
        public ShapeStyle Style { get; set; } = new ShapeStyle();
        public NodeConstraints Constraints { get; set; } = NodeConstraints.Default;
        public object Data { get; set; }
        public DiagramObjectCollection<ShapeAnnotation> Annotations { get; set; } = new DiagramObjectCollection<ShapeAnnotation>();
    }

    public class Connector : IDiagramObject
    {
        public string SourceID { get; set; }
        public string TargetID { get; set; }
        public ShapeStyle Style { get; set; } = new ShapeStyle();
        public ConnectorSegmentType Type { get; set; }
        public DecoratorSettings SourceDecorator { get; set; } = new DecoratorSettings();
        public DecoratorSettings TargetDecorator { get; set; } = new DecoratorSettings { Shape = DecoratorShape.Arrow };
    }

    public class ShapeStyle
    {
        public string Fill { get; set; }
        public string StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
        public string StrokeDashArray { get; set; }
    }

    public class TextStyle
    {
        public string Color { get; set; }
    }

    public class ShapeAnnotation
    {
        public string Content { get; set; }
        public TextStyle Style { get; set; } = new TextStyle();
    }

    public class DecoratorSettings
    {
        public DecoratorShape Shape { get; set; }
    }

    public class Shape
    {
        public NodeShapes Type { get; set; }
    }

    public class BasicShape : Shape
    {
        public NodeBasicShapes Shape { get; set; }
        public double CornerRadius { get; set; }
    }

    public class CommonElement
    {
    }

    /// <summary>The selected nodes (the element of a drag and drop).</summary>
    public class DiagramSelectionSettings : IDiagramObject
    {
        public DiagramObjectCollection<Node> Nodes { get; set; } = new DiagramObjectCollection<Node>();
    }

    /// <summary>Layout info of one node of a tree layout.</summary>
    public class TreeInfo
    {
        public int[] Rows { get; set; }
        public bool HasSubTree { get; set; }
        public SubTreeAlignmentType AlignmentType { get; set; }
        public Orientation Orientation { get; set; }
        public double Offset { get; set; }
    }

    /// <summary>A drop of the dragged Element (the selection) on Target (a node).</summary>
    public class DropEventArgs
    {
        public IDiagramObject Element { get; set; }
        public IDiagramObject Target { get; set; }
    }
}
