// Stand-in for the Syncfusion.Blazor.DropDowns event arguments the handlers take, and the list box selection mode.
namespace Syncfusion.Blazor.DropDowns
{
    // Raised by SfComboBox/SfDropDownList when the value changes: the new value and its item.
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TItem ItemData { get; set; }
    }

    // Raised by SfDropDownList when the user picks an item.
    public class SelectEventArgs<T>
    {
        public T ItemData { get; set; }
    }

    // Raised when a drop-down's popup opens or closes.
    public class PopupEventArgs
    {
    }

    // Raised by a multi-select when its value changes.
    public class MultiSelectChangeEventArgs<T>
    {
    }

    // Raised by SfListBox when its selection changes.
    public class ListBoxChangeEventArgs<TValue, TItem>
    {
    }

    public enum SelectionMode { Multiple, Single }
}
