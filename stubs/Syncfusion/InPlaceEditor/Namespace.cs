// Stand-in for Syncfusion.Blazor.InPlaceEditor: the client only imports this namespace and uses nothing from it.
namespace Syncfusion.Blazor.InPlaceEditor
{
    internal static class Namespace { }
}
