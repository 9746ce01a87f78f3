// Stand-in for Syncfusion.Blazor.Navigations.TabHeader: gives its TabItem the Text the tab shows in its header strip.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations
{
    public class TabHeader : ComponentBase
    {
        [CascadingParameter] internal TabItem Item { get; set; }

        [Parameter] public string Text { get; set; }

        protected override void OnParametersSet()
        {
            if (Item != null && Item.HeaderText != Text)
            {
                Item.HeaderText = Text;
                Item.Tab?.HeaderChanged();
            }
        }
    }
}
