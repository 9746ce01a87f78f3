/*
 * Relays toast requests: ShowToast raises ShowToastTrigger, handing the options to each subscribed
 * handler.
 */
using SELVANO.Shared.Models;

namespace SELVANO.Client.Services.Toasts
{
    public class SfToastService
    {
        public event Action<ToastOptions> ShowToastTrigger;

        public void ShowToast(ToastOptions options)
        {
            ShowToastTrigger.Invoke(options);
        }
    }
}
