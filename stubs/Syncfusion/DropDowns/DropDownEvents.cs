// Stand-in for Syncfusion.Blazor.DropDowns.ComboBoxEvents<TValue,TItem>, DropDownListEvents<TValue,TItem> and
// ListBoxEvents<TValue,TItem>: the handlers the parent drop-down raises.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// This stub has only three of the events that Syncfusion's ComboBoxEvents offers. A handler
    /// for another event, such as Filtering, Focus or Blur, has no parameter to go to here.
    /// </summary>
    public class ComboBoxEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] internal SfComboBox<TValue, TItem> Parent { get; set; }

        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        [Parameter] public EventCallback<PopupEventArgs> Opened { get; set; }
        [Parameter] public EventCallback<PopupEventArgs> OnClose { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    /// <summary>
    /// This stub takes only ValueChange and OnValueSelect, while Syncfusion's DropDownListEvents
    /// also offers popup, focus and filtering events.
    /// </summary>
    public class DropDownListEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] internal SfDropDownList<TValue, TItem> Parent { get; set; }

        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    public class ListBoxEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] internal SfListBox<TValue, TItem> Parent { get; set; }

        [Parameter] public EventCallback<ListBoxChangeEventArgs<TValue, TItem>> ValueChange { get; set; }

        protected override void OnParametersSet()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }
}
