// Stand-in for Syncfusion.Blazor.Notifications.ProgressDirection: the direction a toast's progress bar runs.
namespace Syncfusion.Blazor.Notifications
{
    public enum ProgressDirection { RTL, LTR }
}
