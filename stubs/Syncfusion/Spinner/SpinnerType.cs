// Stand-in for Syncfusion.Blazor.Spinner.SpinnerType: the spinner's look.
namespace Syncfusion.Blazor.Spinner
{
    public enum SpinnerType { Fabric }
}
