// Stand-in for Syncfusion.Blazor.Inputs.InputType: the type of an SfTextBox's <input>.
namespace Syncfusion.Blazor.Inputs
{
    public enum InputType { Text, Email, Tel }
}
