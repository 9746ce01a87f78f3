// Stand-in for Syncfusion.Blazor.Popups.DialogOptions: extra settings for SfDialogService dialogs; the callers pass
// none (null), so it has no members.
namespace Syncfusion.Blazor.Popups
{
    public class DialogOptions
    {
    }
}
