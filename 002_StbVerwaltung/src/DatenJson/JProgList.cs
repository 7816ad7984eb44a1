using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Liste der Schaltprofile aus der Antwort des Stb (/obelisk/control/profiles)
    /// </summary>
    public class JProgList
    {
        public List<JProg> jProgList { get; set; } = new List<JProg>();

        public JProgList(string json)
        {
            foreach (JToken profile in JArray.Parse(json))
            {
                jProgList.Add(new JProg(profile.ToString()));
            }
        }
    }
}
