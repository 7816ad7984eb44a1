using Newtonsoft.Json;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Schaltprofil mit seinem Json
    /// </summary>
    public class JProg
    {
        public ObeliskControlProfile obeliskControlProfile { get; set; }

        public string Json { get; set; }

        /// <summary>
        /// Json keeps the given text unchanged, and the profile is parsed from it.
        /// </summary>
        public JProg(string profileJson)
        {
            Json = profileJson;
            obeliskControlProfile = JsonConvert.DeserializeObject<ObeliskControlProfile>(profileJson);
        }

        /// <summary>
        /// Serializing and parsing back makes obeliskControlProfile a new object, not the instance
        /// that was passed in.
        /// </summary>
        public JProg(ObeliskControlProfile profile) : this(JsonConvert.SerializeObject(profile))
        {
        }
    }
}
