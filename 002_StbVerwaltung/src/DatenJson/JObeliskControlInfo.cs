using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Informationen zur OT2-Datei im Stb (/obelisk/control/info). Json hält das Dokument des Stb,
    /// so bleiben dessen weitere Felder beim Zurückschreiben erhalten.
    /// </summary>
    public class JObeliskControlInfo
    {
        public string Filename { get; set; }
        public string VersionOt2 { get; set; }
        public string Ot2Content { get; set; }
        public string Device { get; set; }
        public string DateTime_ { get; set; }
        public string Company { get; set; }
        public string Json { get; set; }

        public JObeliskControlInfo()
        {
        }

        /// <summary>
        /// Liest das Dokument des Stb; ein leerer Text gibt leere Felder.
        /// </summary>
        public JObeliskControlInfo(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, this);
            }
            Json = json;
        }

        /// <summary>
        /// Kopie, deren Json die Felder der Kopie trägt
        /// </summary>
        public JObeliskControlInfo(JObeliskControlInfo info)
        {
            Filename = info.Filename;
            VersionOt2 = info.VersionOt2;
            Ot2Content = info.Ot2Content;
            Device = info.Device;
            DateTime_ = info.DateTime_;
            Company = info.Company;
            Json = info.Json;
            Json = ConvertObjectToString(this);
        }

        public string ConvertObjectToString(JObeliskControlInfo info)
        {
            JObject document = string.IsNullOrEmpty(info.Json) ? new JObject() : JObject.Parse(info.Json);
            document.Merge(JObject.FromObject(info), new JsonMergeSettings { MergeNullValueHandling = MergeNullValueHandling.Merge });
            document.Remove("Json");
            return document.ToString(Formatting.None);
        }
    }
}
