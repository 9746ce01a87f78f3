// Stand-in for Syncfusion.Blazor.Lists: the client only imports this namespace and uses nothing from it.
namespace Syncfusion.Blazor.Lists
{
    internal static class Namespace { }
}
