// Stand-in for Syncfusion.Blazor.Inputs.NumericTextBoxEvents<TValue>: the ValueChange handler of the parent
// SfNumericTextBox.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    public class NumericTextBoxEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfNumericTextBox<TValue> Parent { get; set; }

        /// <summary>
        /// Only ValueChange here; Syncfusion's version also has Blur and Focus.
        /// </summary>
        [Parameter] public EventCallback<ChangeEventArgs<TValue>> ValueChange { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }
}
