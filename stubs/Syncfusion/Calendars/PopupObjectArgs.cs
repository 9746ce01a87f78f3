// Stand-in for Syncfusion.Blazor.Calendars.PopupObjectArgs: the argument of a date picker's popup open/close handler.
// Its one caller (CVRSegmentEdit.OnUpdatedSinceCloseHandler) reads no member of it.
namespace Syncfusion.Blazor.Calendars
{
    public class PopupObjectArgs
    {
    }
}
