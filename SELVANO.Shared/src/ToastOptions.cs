using Syncfusion.Blazor.Notifications;

namespace SELVANO.Shared.Models;

/// <summary>
/// Holds the title, text and progress bar settings for a Syncfusion Blazor toast.
/// </summary>
public class ToastOptions
{
    public string Title { get; set; }
    public string Content { get; set; }
    public bool ShowProgressBar { get; set; }
    public ProgressDirection ProgressBarDirection { get; set; }
}
