// Stand-in for Syncfusion.Blazor.Data.ListSortDirection (used by the chart sorting).
namespace Syncfusion.Blazor.Data
{
    public enum ListSortDirection
    {
        Descending = 1
    }
}
