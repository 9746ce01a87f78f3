// Placeholder so the namespace exists until the stand-in types of Syncfusion.Blazor.Charts are written.
namespace Syncfusion.Blazor.Charts
{
    internal static class Namespace { }
}
