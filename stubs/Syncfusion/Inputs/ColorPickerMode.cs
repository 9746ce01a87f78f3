// Stand-in for Syncfusion.Blazor.Inputs.ColorPickerMode: how an SfColorPicker opens.
namespace Syncfusion.Blazor.Inputs
{
    public enum ColorPickerMode { Palette }
}
