// Stand-in for Syncfusion.Blazor.Schedule.Internal: the client only imports this namespace and uses nothing from it.
namespace Syncfusion.Blazor.Schedule.Internal
{
    internal static class Namespace { }
}
