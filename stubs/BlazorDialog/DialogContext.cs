// Stand-in for BlazorDialog.DialogContext<TInput>: what a dialog's content gets: the input it was shown
// with and the Dialog to hide.
namespace BlazorDialog
{
    public class DialogContext<TInput>
    {
        public DialogContext(TInput input, Dialog dialog)
        {
            Input = input;
            Dialog = dialog;
        }

        public TInput Input { get; }

        public Dialog Dialog { get; }
    }
}
