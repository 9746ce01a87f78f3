// Stand-in for the settings components of Syncfusion.Blazor.Grids (paging, sorting, filtering, selection, editing,
// templates): each registers itself with the grid, which reads its values.
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Grids
{
    public abstract class GridPart : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IGrid Grid { get; set; }

        protected override void OnInitialized()
        {
            Grid?.Register(this);
        }

        public void Dispose()
        {
            Grid?.Unregister(this);
        }
    }

    public class GridPageSettings : GridPart
    {
        private int? lastSize;

        /// <summary>
        /// There are no CurrentPage or PageCount parameters here, unlike Syncfusion's
        /// GridPageSettings, which has both.
        /// </summary>
        [Parameter] public int PageSize { get; set; } = 12;
        [Parameter] public object PageSizes { get; set; }

        protected override void OnParametersSet()
        {
            if (lastSize.HasValue && lastSize != PageSize)
            {
                Grid?.PartChanged();
            }
            lastSize = PageSize;
        }
    }

    /// <summary>
    /// Declares no parameters of its own, while Syncfusion's GridSortSettings has some, such as
    /// AllowUnsort.
    /// </summary>
    public class GridSortSettings : ChildContentHost
    {
    }

    public class GridSortColumns : ChildContentHost
    {
    }

    // An initial sort: taken when the grid first loads.
    public class GridSortColumn : GridPart
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public SortDirection Direction { get; set; }
    }

    public class GridFilterSettings : GridPart
    {
        [Parameter] public bool EnableCaseSensitivity { get; set; }
        [Parameter] public FilterBarMode Mode { get; set; }
        [Parameter] public int ImmediateModeDelay { get; set; } = 1500;
        [Parameter] public FilterType Type { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridFilterColumns : ChildContentHost
    {
    }

    // An initial filter: taken when the grid first loads.
    public class GridFilterColumn : GridPart
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public Operator Operator { get; set; }
        [Parameter] public string Predicate { get; set; }
        [Parameter] public object Value { get; set; }
    }

    public class GridSelectionSettings : GridPart
    {
        [Parameter] public SelectionMode Mode { get; set; }
        [Parameter] public SelectionType Type { get; set; }
        [Parameter] public bool CheckboxOnly { get; set; }
    }

    public class GridEditSettings : GridPart
    {
        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public bool AllowNextRowEdit { get; set; }
        [Parameter] public EditMode Mode { get; set; }
    }

    public class GridTemplates : GridPart
    {
        [Parameter] public RenderFragment<EmptyRecordTemplateContext> EmptyRecordTemplate { get; set; }
        [Parameter] public RenderFragment<object> ToolbarTemplate { get; set; }
        [Parameter] public RenderFragment<object> DetailTemplate { get; set; }
    }
}
