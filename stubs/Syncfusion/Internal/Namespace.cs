// Stand-in for Syncfusion.Blazor.Internal: the client's models only import this namespace and use
// nothing from it, so it holds no public type.
namespace Syncfusion.Blazor.Internal
{
    internal static class Namespace { }
}
