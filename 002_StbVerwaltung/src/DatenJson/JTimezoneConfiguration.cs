using Newtonsoft.Json;
using StbVerwaltung.Data.DatenStb;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Zeitzonen-Konfiguration für den Stb (/config/timezone)
    /// </summary>
    public class JTimezoneConfiguration
    {
        public string Json { get; set; }

        public JTimezoneConfiguration(TimezoneConfiguration timezoneConfiguration)
        {
            // Only the text is kept, so later changes to timezoneConfiguration are not reflected
            // in Json.
            Json = JsonConvert.SerializeObject(timezoneConfiguration);
        }
    }
}
