// Stand-in for Syncfusion.Blazor.Layouts.ResizeArgs: the resized panel's Id and whether the user did it.
namespace Syncfusion.Blazor.Layouts
{
    public class ResizeArgs
    {
        public string Id { get; set; }
        public bool IsInteracted { get; set; }
    }
}
