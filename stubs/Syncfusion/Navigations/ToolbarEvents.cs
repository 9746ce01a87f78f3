// Stand-in for Syncfusion.Blazor.Navigations.ToolbarEvents: hands its Clicked callback to the enclosing SfToolbar.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations
{
    public class ToolbarEvents : ComponentBase
    {
        [CascadingParameter] internal SfToolbar Toolbar { get; set; }

        [Parameter] public EventCallback<ClickEventArgs> Clicked { get; set; }

        protected override void OnParametersSet()
        {
            if (Toolbar != null)
            {
                Toolbar.Events = this;
            }
        }
    }
}
