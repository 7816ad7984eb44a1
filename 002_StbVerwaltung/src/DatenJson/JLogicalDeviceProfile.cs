using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static StbServiceTool.StbTypes;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Logisches Gerät im Stb (/config/devices): Kanal i schaltet Relais i
    /// </summary>
    public class JLogicalDeviceProfile
    {
        public LogicalDeviceProfile logicalDeviceProfile { get; set; }

        public string Json { get; set; }

        public JLogicalDeviceProfile()
        {
        }

        public JLogicalDeviceProfile(int relais)
        {
            logicalDeviceProfile = new LogicalDeviceProfile
            {
                deviceName = JTools.GetNameKanal(relais),
                deviceType = e_deviceType.ON_OFF.ToString(),
                devices = new List<string> { ((eRelaisName)relais).ToString() }
            };
            Json = JsonConvert.SerializeObject(logicalDeviceProfile);
        }
    }

    /// <summary>
    /// Liste der logischen Geräte aus der Antwort des Stb
    /// </summary>
    public class JLogicalDeviceProfileList
    {
        public List<JLogicalDeviceProfile> jLogicalDeviceProfileList { get; set; } = new List<JLogicalDeviceProfile>();

        public JLogicalDeviceProfileList(string json)
        {
            foreach (JToken device in JArray.Parse(json))
            {
                jLogicalDeviceProfileList.Add(new JLogicalDeviceProfile { logicalDeviceProfile = device.ToObject<LogicalDeviceProfile>(), Json = device.ToString() });
            }
        }
    }

    /// <summary>
    /// Zustand eines logischen Geräts aus der Antwort des Stb
    /// </summary>
    public class JLogicalDeviceInfo
    {
        public LogicalDeviceInfo logicalDeviceInfo { get; set; }

        public JLogicalDeviceInfo(string json)
        {
            logicalDeviceInfo = JsonConvert.DeserializeObject<LogicalDeviceInfo>(json);
        }
    }
}
