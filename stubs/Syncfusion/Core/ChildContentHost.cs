// Stand-in base for the Syncfusion container tags (GridColumns, PivotViewRows, CircularGaugeAxes, ...) that only
// hold their child tags: it renders its ChildContent and nothing else.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor
{
    public abstract class ChildContentHost : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }
}
