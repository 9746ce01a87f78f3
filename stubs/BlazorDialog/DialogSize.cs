// Stand-in for BlazorDialog.DialogSize: the size a Dialog is shown in.
namespace BlazorDialog
{
    public enum DialogSize
    {
        Normal
    }
}
