// Stand-in for Syncfusion.Blazor.Grids.GridCommandColumns/GridCommandColumn: a button per row that raises CommandClicked.
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Grids
{
    public class GridCommandColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    /// <summary>
    /// Lacks the Type parameter of Syncfusion's GridCommandColumn, which picks a built-in edit,
    /// delete, save or cancel command.
    /// </summary>
    public class GridCommandColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] internal GridColumn Column { get; set; }

        [Parameter] public CommandButtonOptions ButtonOption { get; set; }
        [Parameter] public string Title { get; set; }

        protected override void OnInitialized()
        {
            Column?.Commands.Add(this);
        }

        public void Dispose()
        {
            Column?.Commands.Remove(this);
        }
    }
}
