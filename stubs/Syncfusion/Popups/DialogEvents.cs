// Stand-in for Syncfusion.Blazor.Popups.DialogEvents: the handlers the parent SfDialog raises on close and on a
// click on its modal overlay.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups
{
    public class DialogEvents : ComponentBase
    {
        [CascadingParameter] internal SfDialog Parent { get; set; }

        [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
        [Parameter] public EventCallback<OverlayModalClickEventArgs> OnOverlayModalClick { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }
}
