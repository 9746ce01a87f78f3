// Placeholder so the namespace exists until the stand-in types of Syncfusion.Blazor.Navigations are written.
namespace Syncfusion.Blazor.Navigations
{
    internal static class Namespace { }
}
