// Stand-in for Syncfusion.Blazor.Notifications.ToastTemplates: Title and Content fragments the parent SfToast shows
// in place of its Title/Content strings.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Notifications
{
    public class ToastTemplates : ComponentBase
    {
        [CascadingParameter] internal SfToast Parent { get; set; }

        [Parameter] public RenderFragment Title { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Templates = this;
            }
        }
    }
}
