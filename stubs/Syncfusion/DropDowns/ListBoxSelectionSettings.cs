// Stand-in for Syncfusion.Blazor.DropDowns.ListBoxSelectionSettings: single or multiple selection, check boxes and a
// select-all row for the parent SfListBox.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    internal interface IListBoxSelectionHost
    {
        void SetSelection(ListBoxSelectionSettings settings);
    }

    public class ListBoxSelectionSettings : ComponentBase
    {
        [CascadingParameter] internal IListBoxSelectionHost Host { get; set; }

        [Parameter] public SelectionMode Mode { get; set; }
        [Parameter] public bool ShowCheckbox { get; set; }
        [Parameter] public bool ShowSelectAll { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetSelection(this);
        }
    }
}
