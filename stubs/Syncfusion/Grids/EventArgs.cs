// Stand-in for the event-argument classes of Syncfusion.Blazor.Grids (the members the handlers read).
namespace Syncfusion.Blazor.Grids
{
    public class RecordClickEventArgs<T>
    {
        public T RowData { get; set; }
        public int RowIndex { get; set; }
        public int CellIndex { get; set; }
        public GridColumn Column { get; set; }
    }

    /// <summary>
    /// This class is empty in the stub, as is RowDeselectEventArgs, so handlers learn no row.
    /// Syncfusion's versions carry the row's Data and RowIndex.
    /// </summary>
    public class RowSelectEventArgs<T>
    {
    }

    public class RowDeselectEventArgs<T>
    {
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; }
        public RowDOM Row { get; set; }
    }

    public class QueryCellInfoEventArgs<T>
    {
        public T Data { get; set; }
        public GridColumn Column { get; set; }
        public CellDOM Cell { get; set; }
    }

    public class ExcelQueryCellInfoEventArgs<T>
    {
        public T Data { get; set; }
        public GridColumn Column { get; set; }
        public ExcelCell Cell { get; set; }
    }

    public class CommandClickEventArgs<T>
    {
        public T RowData { get; set; }
    }

    public class ContextMenuClickEventArgs<T>
    {
        public ContextMenuItemModel Item { get; set; }
    }

    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }
        public bool Cancel { get; set; }
        public T Data { get; set; }
    }
}
