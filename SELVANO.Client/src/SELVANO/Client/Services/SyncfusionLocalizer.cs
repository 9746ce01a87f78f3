using System.Resources;
using SELVANO.Client.Resources;
using Syncfusion.Blazor;

namespace SELVANO.Client.Services
{
    /// <summary>
    /// Gives the UI components their texts from the app's GlobalRes resources; null where there is no text,
    /// so a component keeps its own.
    /// </summary>
    public class SyncfusionLocalizer : ISyncfusionStringLocalizer
    {
        public ResourceManager ResourceManager { get; } = new ResourceManager(typeof(GlobalRes));

        public string GetText(string key)
        {
            return ResourceManager.GetString(key);
        }
    }
}
