/*
 * Shows toasts raised through SfToastService. On initialization it subscribes to the service's
 * event, and each incoming ToastOptions is copied field by field into this component's Options
 * before it rerenders and shows Toast.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Notifications;
namespace SELVANO.Client.Services.Toasts
{
    public partial class SfToastProvider : ComponentBase
    {
        [Inject] private SfToastService toastService { get; set; }

        private SfToast Toast { get; set; }

        private ToastOptions Options = new ToastOptions();

        protected override void OnInitialized()
        {
            toastService.ShowToastTrigger += toastOptions =>
            {
                // InvokeAsync runs the update on the component's renderer context, whoever raises
                // the event.
                InvokeAsync(() =>
                {
                    Options.Title = toastOptions.Title;
                    Options.Content = toastOptions.Content;
                    Options.ShowProgressBar = toastOptions.ShowProgressBar;
                    Options.ProgressBarDirection = toastOptions.ProgressBarDirection;

                    // Rerender first so the copied values are in place before the toast is shown.
                    StateHasChanged();
                    Toast.ShowAsync();
                });
            };
            base.OnInitialized();
        }
    }
}
