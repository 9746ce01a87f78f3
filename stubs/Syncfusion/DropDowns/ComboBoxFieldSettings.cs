// Stand-in for Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings: the item properties the parent SfComboBox shows
// (Text) and binds (Value).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    public class ComboBoxFieldSettings : ComponentBase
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
