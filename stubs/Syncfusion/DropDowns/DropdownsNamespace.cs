// Stand-in for the namespace Syncfusion.Blazor.Dropdowns (lower-case d) that one client file imports; it uses
// nothing from it.
namespace Syncfusion.Blazor.Dropdowns
{
    internal static class Namespace { }
}
