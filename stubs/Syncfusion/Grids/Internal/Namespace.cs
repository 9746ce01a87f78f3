// Stand-in for Syncfusion.Blazor.Grids.Internal: the client only imports this namespace and uses nothing from it.
namespace Syncfusion.Blazor.Grids.Internal
{
    internal static class Namespace { }
}
