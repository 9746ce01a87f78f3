/*
 * Serves UI text from an in-memory dictionary filled through SetString. A lookup returns the
 * stored translation or, for an unknown key, the key itself.
 */
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace SELVANO.Client.Services
{
    public class CustomStringLocalizer : IStringLocalizer
    {
        private Dictionary<string, string> _localizationDictionary = new Dictionary<string, string>();

        public LocalizedString this[string name]
        {
            get
            {
                // Return static translation
                var value = _localizationDictionary.TryGetValue(name, out var translated)
                    ? translated
                    : name;

                return new LocalizedString(name, value);
            }
        }
        /// <summary>
        /// Format arguments are ignored, so this returns the same unformatted text as the
        /// single-name indexer.
        /// </summary>
        public LocalizedString this[string name, params object[] arguments] => this[name];

        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
        {
            return _localizationDictionary.Select(kv => new LocalizedString(kv.Key, kv.Value));
        }

        /// <summary>
        /// Returns the same instance, so every culture reads the one shared dictionary.
        /// </summary>
        public IStringLocalizer WithCulture(CultureInfo culture) => this;

        public void SetString(string key, string value)
        {
            // Overwrites any earlier value for the key.
            _localizationDictionary[key] = value;
        }
    }
}
