// Stand-in for Syncfusion.Blazor.Popups.SfDialogService: Confirm/Alert dialogs that an SfDialogProvider shows;
// each task completes when the user answers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Popups
{
    public class SfDialogService
    {
        internal sealed class Request
        {
            public bool IsConfirm;
            public string Content;
            public string Title;
            public TaskCompletionSource<bool> Answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private readonly List<Request> open = new List<Request>();

        internal IReadOnlyList<Request> Open => open;

        internal event Action Changed;

        public SfDialogService()
        {
        }

        // True when the user clicks OK, false on Cancel or close.
        public Task<bool> ConfirmAsync(string content, string title = null, DialogOptions options = null)
        {
            return Ask(true, content, title);
        }

        // Completes when the user clicks OK or closes the dialog.
        public Task AlertAsync(string content, string title = null, DialogOptions options = null)
        {
            return Ask(false, content, title);
        }

        private Task<bool> Ask(bool isConfirm, string content, string title)
        {
            var request = new Request { IsConfirm = isConfirm, Content = content, Title = title };
            open.Add(request);
            Changed?.Invoke();
            return request.Answer.Task;
        }

        internal void Answer(Request request, bool result)
        {
            if (open.Remove(request))
            {
                Changed?.Invoke();
                request.Answer.TrySetResult(result);
            }
        }
    }
}
