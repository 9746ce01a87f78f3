// Stand-in for BlazorDialog.DialogAnimation: how a Dialog appears.
namespace BlazorDialog
{
    public enum DialogAnimation
    {
        Zoom
    }
}
