// Stand-in for Syncfusion.Blazor.Popups.DialogPositionData: the dialog's position; the stand-in always centres
// the dialog, so it only takes the values.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups
{
    public class DialogPositionData : ComponentBase
    {
        [Parameter] public string X { get; set; }
        [Parameter] public string Y { get; set; }
    }
}
