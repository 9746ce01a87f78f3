// Stand-in for Syncfusion.Blazor.Navigations.TabAnimationSettings/TabAnimationPrevious/TabAnimationNext: tab switch
// animations, accepted and not played (the stand-in switches at once).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations
{
    public class TabAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    public class TabAnimationPrevious : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
    }

    public class TabAnimationNext : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
    }
}
