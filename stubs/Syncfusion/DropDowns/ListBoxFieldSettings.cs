// Stand-in for Syncfusion.Blazor.DropDowns.ListBoxFieldSettings: the item properties the parent SfListBox shows
// (Text) and binds (Value).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    public class ListBoxFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldSettingsHost Host { get; set; }

        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetFields(Text, Value, null);
        }
    }
}
