// Stand-in for Syncfusion.Blazor.ISyncfusionStringLocalizer: the localizer the app registers for the components' texts.
using System.Resources;

namespace Syncfusion.Blazor
{
    public interface ISyncfusionStringLocalizer
    {
        string GetText(string key);

        ResourceManager ResourceManager { get; }
    }
}
