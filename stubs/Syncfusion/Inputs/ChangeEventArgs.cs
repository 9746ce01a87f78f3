// Stand-in for Syncfusion.Blazor.Inputs.ChangeEventArgs<T>: raised by SfNumericTextBox when its value changes.
namespace Syncfusion.Blazor.Inputs
{
    public class ChangeEventArgs<T>
    {
        public T Value { get; set; }
        public T PreviousValue { get; set; }
    }
}
