// Stand-in for Syncfusion.Blazor.Buttons.ChangeEventArgs<T>: raised by SfCheckBox/SfSwitch with the new state.
namespace Syncfusion.Blazor.Buttons
{
    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; }
    }
}
