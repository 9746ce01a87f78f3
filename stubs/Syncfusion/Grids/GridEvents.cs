// Stand-in for Syncfusion.Blazor.Grids.GridEvents<TValue>: the grid's event callbacks, read by the grid when it raises them.
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public class GridEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfGrid<TValue> Grid { get; set; }

        /// <summary>
        /// Only these events exist here, while Syncfusion's GridEvents has more, such as Created
        /// and OnLoad, which a page cannot bind to this stub.
        /// </summary>
        [Parameter] public EventCallback<RecordClickEventArgs<TValue>> OnRecordClick { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnToolbarClick { get; set; }
        [Parameter] public EventCallback<object> DataBound { get; set; }
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
        [Parameter] public EventCallback<CommandClickEventArgs<TValue>> CommandClicked { get; set; }
        [Parameter] public EventCallback<ContextMenuClickEventArgs<TValue>> ContextMenuItemClicked { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public System.Action<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }
        [Parameter] public System.Action<QueryCellInfoEventArgs<TValue>> QueryCellInfo { get; set; }
        [Parameter] public System.Action<ExcelQueryCellInfoEventArgs<TValue>> ExcelQueryCellInfoEvent { get; set; }

        protected override void OnInitialized()
        {
            if (Grid != null)
            {
                Grid.Events = this;
            }
        }
    }
}
