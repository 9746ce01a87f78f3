// Stand-in for Syncfusion.Blazor.Adaptors: the only adaptor the client uses is OData v4.
namespace Syncfusion.Blazor
{
    public enum Adaptors
    {
        ODataV4Adaptor
    }
}
