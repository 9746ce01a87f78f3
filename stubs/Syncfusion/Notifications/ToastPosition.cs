// Stand-in for Syncfusion.Blazor.Notifications.ToastPosition: the corner (X Left/Center/Right, Y Top/Bottom)
// where the parent SfToast shows its toasts.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Notifications
{
    public class ToastPosition : ComponentBase
    {
        [CascadingParameter] internal SfToast Parent { get; set; }

        [Parameter] public string X { get; set; }
        [Parameter] public string Y { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Position = this;
            }
        }
    }
}
