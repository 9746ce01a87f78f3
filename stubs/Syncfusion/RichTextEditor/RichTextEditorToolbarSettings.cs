// Stand-in for Syncfusion.Blazor.RichTextEditor.RichTextEditorToolbarSettings: the editor's toolbar switch; the
// stand-in shows no toolbar either way.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.RichTextEditor
{
    public class RichTextEditorToolbarSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
    }
}
