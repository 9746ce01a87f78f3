/*
 * Supplies localized strings through the IStringLocalizer contract. The indexers look names up in
 * a fixed in-memory table, while GetAllStrings enumerates the GlobalRes resources for the current
 * UI culture, so the two draw on separate sources. WithCulture logs and returns the same instance.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace SELVANO.Client.Shared
{
    public class LabelStringLocalizer<T> : IStringLocalizer<T>
    {
        private readonly ILogger<LabelStringLocalizer<T>> _logger;

        private readonly Dictionary<string, string> _localizations;
        private readonly ResourceManager _resourceManager;
        public LabelStringLocalizer(ILogger<LabelStringLocalizer<T>> logger)
        {
            _logger = logger;
            _resourceManager = new ResourceManager(typeof(Resources.GlobalRes));

            _localizations = new Dictionary<string, string>
            {
                { "Hello", "Hello from custom localizer" },
                { "Goodbye", "Goodbye from custom localizer" }
            };
        }

        public LocalizedString this[string name]
        {
            get
            {
                // An unknown name falls back to itself, so "Title" yields "Title".
                string value = _localizations.ContainsKey(name) ? _localizations[name] : name;
                return new LocalizedString(name, value);
            }
        }

        public LocalizedString this[string name, params object[] arguments]
        {
            get
            {
                _logger.LogInformation($"Localizing string with arguments: {name}");
                // Only known entries are formatted; an unknown name is returned as is and its
                // arguments are dropped.
                string value = _localizations.ContainsKey(name) ? string.Format(_localizations[name], arguments) : name;
                return new LocalizedString(name, value);
            }
        }

        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
        {
            _logger.LogInformation("Getting all localized strings.");

            // With tryParents, a lookup for "fr-CA" can fall back to "fr" and then to the neutral
            // resources.
            ResourceSet resourceSet = _resourceManager.GetResourceSet(CultureInfo.CurrentUICulture, createIfNotExists: true, tryParents: true);

            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                yield return new LocalizedString((string)entry.Key, (string)entry.Value);
            }
        }

        public IStringLocalizer WithCulture(CultureInfo culture)
        {
            _logger.LogInformation($"Setting culture: {culture.Name}");
            // The culture is only logged, so later lookups still use the in-memory table and
            // CurrentUICulture.
            return this;
        }
    }
}
