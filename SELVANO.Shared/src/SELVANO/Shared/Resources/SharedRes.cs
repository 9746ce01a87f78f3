using System.Globalization;
using System.Resources;

namespace SELVANO.Shared.Resources
{
    /// <summary>
    /// The validation messages of the shared models, read from SharedRes.resx for the current UI
    /// culture.
    /// </summary>
    public class SharedRes
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(SharedRes).FullName, typeof(SharedRes).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string RequiredError => ResourceManager.GetString(nameof(RequiredError), Culture);

        public static string LengthError => ResourceManager.GetString(nameof(LengthError), Culture);
    }
}
