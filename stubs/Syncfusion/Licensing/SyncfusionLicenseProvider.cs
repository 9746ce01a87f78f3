// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider: keeps the key it is given; it holds no valid
// keys and treats none as valid.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            RegisteredKey = licenseKey;
        }
    }
}
