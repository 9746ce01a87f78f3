// Stand-in for Syncfusion.Blazor.DropDowns.DropDownListFieldSettings: the item properties the parent SfDropDownList shows
// (Text) and binds (Value).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldSettingsHost Host { get; set; }

        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string IconCss { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetFields(Text, Value, IconCss);
        }
    }
}
