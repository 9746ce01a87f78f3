// Stand-in for the Syncfusion.Blazor.Popups event arguments the dialog handlers take.
namespace Syncfusion.Blazor.Popups
{
    // Raised before an SfDialog closes; Cancel keeps it open when it was closed from the dialog itself.
    public class BeforeCloseEventArgs
    {
        public bool Cancel { get; set; }
    }

    // Raised when the modal overlay behind an SfDialog is clicked.
    public class OverlayModalClickEventArgs
    {
    }
}
