// Stand-in for BlazorDialog's dialog service: keeps the Dialogs that are on the page by id and shows one
// on request.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BlazorDialog
{
    /// <summary>
    /// Dialogs register by Id, latest wins; Unregister drops only the held instance; an unknown id
    /// throws; a non-TResult result gives default.
    /// </summary>
    public class BlazorDialogService : IBlazorDialogService
    {
        private readonly Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();

        internal void Register(Dialog dialog)
        {
            dialogs[dialog.Id] = dialog;
        }

        internal void Unregister(Dialog dialog)
        {
            if (dialogs.TryGetValue(dialog.Id, out Dialog registered) && registered == dialog)
            {
                dialogs.Remove(dialog.Id);
            }
        }

        public Task<TResult> ShowDialog<TResult>(string dialogId, object input)
        {
            return ShowDialog<TResult>(dialogId, input, null);
        }

        public async Task<TResult> ShowDialog<TResult>(string dialogId, object input = null, object parameters = null)
        {
            if (!dialogs.TryGetValue(dialogId, out Dialog dialog))
            {
                throw new InvalidOperationException($"No dialog with id '{dialogId}' is on the page.");
            }
            object result = await dialog.Show(input ?? parameters);
            return result is TResult typed ? typed : default;
        }

        public Task ShowDialog(string dialogId, object input)
        {
            return ShowDialog<object>(dialogId, input, null);
        }
    }
}
