// Stand-in for BlazorDialog.IBlazorDialogService: shows a registered Dialog by its id and hands back the
// result the dialog is hidden with.
using System.Threading.Tasks;

namespace BlazorDialog
{
    public interface IBlazorDialogService
    {
        Task<TResult> ShowDialog<TResult>(string dialogId, object input);

        // A caller passes its input by the name "parameters"; the dialog gets it as its input.
        Task<TResult> ShowDialog<TResult>(string dialogId, object input = null, object parameters = null);

        Task ShowDialog(string dialogId, object input);
    }
}
