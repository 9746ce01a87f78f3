// Stand-in for the enums of Syncfusion.Blazor.Grids that the client sets (only the members it uses).
namespace Syncfusion.Blazor.Grids
{
    public enum TextAlign { Left, Right, Center }

    // 0 means "not set": the grid then takes the type from the row's property.
    public enum ColumnType { String = 1, Double, Decimal, Boolean, Date, DateOnly, CheckBox, CommandColumn }

    public enum ClipMode { Ellipsis = 1, EllipsisWithTooltip }

    public enum SortDirection { Ascending, Descending }

    public enum FilterBarMode { OnEnter, Immediate }

    public enum FilterType { FilterBar, Excel, Menu, CheckBox }

    public enum GridLine { Default, Both, Horizontal, Vertical }

    public enum PrintMode { CurrentPage = 1 }

    public enum SelectionType { Single, Multiple }

    public enum SelectionMode { Row }

    public enum EditMode { Normal }

    public enum EditType { NumericEdit = 1 }

    public enum PageOrientation { Landscape = 1 }

    public enum Action { Save = 1 }
}
