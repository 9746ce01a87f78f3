// Stand-in for Syncfusion.Blazor.Inputs.UploaderEvents: the handlers the parent SfUploader raises when files are
// chosen (ValueChange) and when it has finished with them (OnActionComplete).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    public class UploaderEvents : ComponentBase
    {
        [CascadingParameter] internal SfUploader Parent { get; set; }

        [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }
        [Parameter] public EventCallback<ActionCompleteEventArgs> OnActionComplete { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }
}
