// Stand-in for Syncfusion.Blazor.Inputs.NumericBlurEventArgs<T>: raised when an SfNumericTextBox loses focus.
namespace Syncfusion.Blazor.Inputs
{
    public class NumericBlurEventArgs<T>
    {
    }
}
