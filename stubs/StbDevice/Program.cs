// Stand-in for an STB control box (its web service on port 8090 and its notifier): not the real box,
// a plain replacement so the project's code can run here. All state is held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StbDevice
{
    class Program
    {
        const string pathProfiles = "/obelisk/control/profiles";
        const string pathPrograms = "/obelisk/control/programs";
        const string pathDevices = "/config/devices";

        static readonly string[] relayNames = { "S1", "W1", "S2", "W2" };
        static readonly object sync = new object();
        static string address;
        static string serialNo;
        // Abstand der eigenen Uhr zur echten UTC-Uhr
        static TimeSpan clockOffset = TimeSpan.Zero;

        // Sammlungen: Pfad -> Schlüsselfeld und Dokumente nach Name
        static readonly Dictionary<string, string> keyFields = new Dictionary<string, string>
        {
            { pathProfiles, "name" },
            { pathPrograms, "deviceName" },
            { pathDevices, "deviceName" },
            { "/update/profiles", "name" },
            { "/certificates/store", "alias" },
            { "/config/communication", "name" },
        };
        static readonly Dictionary<string, Dictionary<string, JObject>> collections =
            keyFields.Keys.ToDictionary(k => k, k => new Dictionary<string, JObject>());
        // Einzeldokumente
        static readonly Dictionary<string, JObject> singles = new Dictionary<string, JObject>
        {
            { "/config/timezone", new JObject() },
            { "/obelisk/control/info", new JObject() },
        };
        // Laufzeitwerte der logischen Geräte
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        // Betriebsstunden bis zum Zeitpunkt in onSince (Uhr des Stb); danach zählt die Zeit, solange value nicht 0 ist
        static readonly Dictionary<string, double> hours = new Dictionary<string, double>();
        static readonly Dictionary<string, DateTime> onSince = new Dictionary<string, DateTime>();

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: StbDevice.exe ADDRESS SERIAL [SERVICE_URL]");
                return;
            }
            address = args[0];
            serialNo = args[1];
            ResetDevices();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + address + ":8090/");
            listener.Start();
            Console.WriteLine("StbDevice " + serialNo + " listening on http://" + address + ":8090/");

            if (args.Length > 2)
            {
                new Thread(() => Register(args[2])) { IsBackground = true }.Start();
            }
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        /// <summary>
        /// Meldet den Stb wie der Notifier beim Dienst an, beim Start und dann alle 30 s.
        /// </summary>
        static void Register(string serviceUrl)
        {
            string url = serviceUrl.TrimEnd('/') + "/api/StbData/deviceDetection";
            while (true)
            {
                try
                {
                    string json;
                    lock (sync)
                    {
                        json = InfoMessage().ToString(Formatting.None);
                    }
                    using (WebClient client = new WebClient())
                    {
                        client.Encoding = Encoding.UTF8;
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        client.UploadString(url, "POST", json);
                    }
                    Console.WriteLine("registered at " + url);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("registration at " + url + " failed: " + ex.Message);
                }
                Thread.Sleep(30000);
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string method = ctx.Request.HttpMethod;
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string reply;
            int status;
            try
            {
                lock (sync)
                {
                    status = Dispatch(method, path, body, out reply);
                }
            }
            catch (Exception ex)
            {
                status = 400;
                reply = ex.Message;
            }
            Console.WriteLine(method + " " + path + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static int Dispatch(string method, string path, string body, out string reply)
        {
            reply = "";
            string[] seg = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
            Dictionary<string, JObject> profiles = collections[pathProfiles];
            Dictionary<string, JObject> devices = collections[pathDevices];

            if (path == "/system/info")
            {
                reply = SystemInfo().ToString();
            }
            else if (path == "/system/devices")
            {
                reply = new JArray(devices.Keys.Select(DeviceInfo)).ToString();
            }
            else if (path == "/testsupport/datetime")
            {
                if (method == "POST")
                {
                    DateTime wanted = DateTime.Parse((string)JObject.Parse(body)["systemDate"], CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    clockOffset = wanted - DateTime.UtcNow;
                }
                reply = new JObject { { "systemDate", Now() } }.ToString();
            }
            else if (path == "/testsupport/reset-devices")
            {
                ResetDevices();
            }
            else if (path == "/testsupport/delete-profiles")
            {
                profiles.Clear();
            }
            else if (singles.ContainsKey(path))
            {
                if (method == "POST")
                {
                    singles[path] = JObject.Parse(body);
                }
                else if (method == "DELETE")
                {
                    singles[path] = new JObject();
                }
                else
                {
                    reply = singles[path].ToString();
                }
            }
            // /obelisk/control/operate/{device}/{0|1|off}
            else if (path.StartsWith("/obelisk/control/operate/") && seg.Length == 6)
            {
                if (!devices.ContainsKey(seg[4]))
                {
                    return NotFound(out reply);
                }
                // off: zurück zur Programmsteuerung, hier einfach 0
                hours[seg[4]] = Hours(seg[4]);
                onSince[seg[4]] = Clock();
                values[seg[4]] = seg[5] == "off" ? 0 : int.Parse(seg[5]);
                reply = DeviceInfo(seg[4]).ToString();
            }
            // /obelisk/control/profiles/{name}/activate/{true|false}
            else if (path.StartsWith(pathProfiles + "/") && seg.Length == 7 && seg[5] == "activate")
            {
                if (!profiles.ContainsKey(seg[4]))
                {
                    return NotFound(out reply);
                }
                profiles[seg[4]]["active"] = bool.Parse(seg[6]);
            }
            // /config/devices/{name}/resethours
            else if (path.StartsWith(pathDevices + "/") && seg.Length == 5 && seg[4] == "resethours")
            {
                if (!devices.ContainsKey(seg[3]))
                {
                    return NotFound(out reply);
                }
                hours[seg[3]] = 0;
                onSince[seg[3]] = Clock();
                reply = DeviceInfo(seg[3]).ToString();
            }
            else if (collections.ContainsKey(path))
            {
                Dictionary<string, JObject> docs = collections[path];
                if (method == "POST")
                {
                    JObject doc = JObject.Parse(body);
                    string name = (string)doc[keyFields[path]];
                    if (string.IsNullOrEmpty(name))
                    {
                        reply = "missing " + keyFields[path];
                        return 400;
                    }
                    docs[name] = doc;
                }
                else
                {
                    reply = new JArray(docs.Values).ToString();
                }
            }
            else
            {
                // Einzelnes Dokument: {Sammlung}/{name}
                int cut = path.LastIndexOf('/');
                string parent = cut > 0 ? path.Substring(0, cut) : "";
                string name = seg[seg.Length - 1];
                if (!collections.ContainsKey(parent) || !collections[parent].ContainsKey(name))
                {
                    return NotFound(out reply);
                }
                if (method == "DELETE")
                {
                    collections[parent].Remove(name);
                }
                else
                {
                    reply = collections[parent][name].ToString();
                }
            }
            return 200;
        }

        static int NotFound(out string reply)
        {
            reply = "not found";
            return 404;
        }

        static DateTime Clock()
        {
            return DateTime.UtcNow + clockOffset;
        }

        static string Now()
        {
            return Clock().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        static double Hours(string name)
        {
            double h = hours.ContainsKey(name) ? hours[name] : 0;
            int value = values.ContainsKey(name) ? values[name] : 0;
            return value != 0 && onSince.ContainsKey(name) ? h + (Clock() - onSince[name]).TotalHours : h;
        }

        /// <summary>
        /// Die vier logischen Geräte Kanal01..Kanal04 auf S1, W1, S2, W2.
        /// </summary>
        static void ResetDevices()
        {
            collections[pathDevices].Clear();
            values.Clear();
            hours.Clear();
            onSince.Clear();
            for (int i = 0; i < relayNames.Length; i++)
            {
                string name = "Kanal0" + (i + 1);
                collections[pathDevices][name] = new JObject
                {
                    { "deviceName", name },
                    { "deviceType", "ON_OFF" },
                    { "devices", new JArray(relayNames[i]) },
                    { "combinations", new JArray(new JArray(false), new JArray(true)) },
                    { "startUpValue", 0 },
                };
            }
        }

        /// <summary>
        /// LogicalDeviceInfo eines logischen Geräts; profileName ist das aktive Profil höchster Priorität seines Programms.
        /// </summary>
        static JObject DeviceInfo(string name)
        {
            JObject dev = collections[pathDevices][name];
            int value = values.ContainsKey(name) ? values[name] : 0;
            JArray relays = new JArray();
            JArray relayList = dev["devices"] as JArray ?? new JArray();
            for (int i = 0; i < relayList.Count; i++)
            {
                relays.Add(new JObject { { "name", (string)relayList[i] }, { "value", RelayValue(dev, value, i) } });
            }
            string profileName = "";
            JObject program;
            if (collections[pathPrograms].TryGetValue(name, out program))
            {
                Dictionary<string, JObject> profiles = collections[pathProfiles];
                JObject active = (program["profileNames"] ?? new JArray()).Select(n => (string)n)
                    .Where(profiles.ContainsKey).Select(n => profiles[n])
                    .Where(p => (bool?)p["active"] == true)
                    .OrderByDescending(p => (long?)p["priority"] ?? 0).FirstOrDefault();
                profileName = active == null ? "" : (string)active["name"];
            }
            return new JObject
            {
                { "deviceName", name },
                { "operatingHours", (long)Hours(name) },
                { "profileName", profileName },
                { "relays", relays },
                { "value", value },
            };
        }

        /// <summary>
        /// Relaiswert aus der Kombinationstabelle, sonst 1 für jeden Wert ungleich 0.
        /// </summary>
        static int RelayValue(JObject dev, int value, int i)
        {
            JArray combi = dev["combinations"] as JArray;
            if (combi != null && value >= 0 && value < combi.Count && combi[value] is JArray && i < combi[value].Count())
            {
                return (bool)combi[value][i] ? 1 : 0;
            }
            return value != 0 ? 1 : 0;
        }

        static JObject SystemInfo()
        {
            return new JObject
            {
                { "serialNo", serialNo },
                { "fwComponents", new JArray(Component("stb-notifier", "1.0.3"), Component("stb-kernel", "4.9.88"), Component("stb-application", "1.0.11")) },
                { "fwType", "STB" },
                { "fwVersion", new JObject { { "build", 11 }, { "majorVersion", 1 }, { "minorVersion", 0 } } },
                { "hwVersion", "1.0" },
                { "systemTime", Now() },
            };
        }

        static JObject Component(string name, string version)
        {
            return new JObject { { "name", name }, { "version", version } };
        }

        /// <summary>
        /// StbInfoMessage für deviceDetection; Relais S1, W1, S2, W2 mit den Werten ihrer logischen Geräte.
        /// </summary>
        static JObject InfoMessage()
        {
            Dictionary<string, int> relayValues = relayNames.ToDictionary(r => r, r => 0);
            foreach (string name in collections[pathDevices].Keys)
            {
                foreach (JObject relay in DeviceInfo(name)["relays"])
                {
                    relayValues[(string)relay["name"]] = (int)relay["value"];
                }
            }
            return new JObject
            {
                { "serialNo", serialNo },
                { "interfaces", new JArray(
                    new JObject { { "name", "lo" }, { "addresses", new JArray("127.0.0.1") } },
                    new JObject { { "name", "eth0" }, { "addresses", new JArray(address) } }) },
                { "relays", new JArray(relayValues.Select(r => new JObject { { "name", r.Key }, { "value", r.Value } })) },
            };
        }
    }
}
