// Placeholder so the namespace exists until the stand-in types of Syncfusion.Blazor.Spinner are written.
namespace Syncfusion.Blazor.Spinner
{
    internal static class Namespace { }
}
