// Stand-in for the enums of Syncfusion.Blazor.Navigations the client sets: toolbar item kind and alignment,
// tab content loading, sidebar position and type, accordion expand mode.
namespace Syncfusion.Blazor.Navigations
{
    public enum ItemType
    {
        Button,
        Separator,
        Input
    }

    public enum ItemAlign
    {
        Left,
        Center,
        Right
    }

    public enum ContentLoad
    {
        Dynamic,
        Init,
        Demand
    }

    public enum SidebarPosition
    {
        Left,
        Right
    }

    public enum SidebarType
    {
        Over,
        Push,
        Slide,
        Auto
    }

    public enum ExpandMode
    {
        Single,
        Multiple
    }
}
