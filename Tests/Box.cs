/*
 * Starts one StbDevice process from the repository's stubs folder with a given loopback address
 * and serial, then waits until its HTTP interface answers. Get and Post talk to that process on
 * port 8090. Node builds the JSON device node the controller expects for this box. Dispose kills
 * the process and waits for its exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>
    /// Starts the box stand-in (stubs/StbDevice) on one loopback address and reads its state.
    /// </summary>
    public sealed class Box : IDisposable
    {
        /// <summary>
        /// Four levels up from the test output directory, used to find the stubs and assets;
        /// LocationTests uses it as well.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        readonly Process process;
        public readonly string Address;
        public readonly string Serial;

        public Box(string address, string serial)
        {
            Address = address;
            Serial = serial;
            process = Process.Start(new ProcessStartInfo("mono", Root + "/stubs/StbDevice/bin/Debug/net48/StbDevice.exe " + address + " " + serial)
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            // Output is redirected and read asynchronously with an empty handler, which drains it
            // so the child does not block on a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            // Polls /system/info up to 100 times with 100 ms pauses, about 10 seconds in all,
            // retrying while the connection fails.
            for (int i = 0; i < 100; i++)
            {
                try { Get("/system/info"); return; } catch (WebException) { Thread.Sleep(100); }
            }
            throw new Exception("box " + address + " did not start");
        }

        public JToken Get(string path)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // DateParseHandling.None keeps date strings as strings instead of turning them
                // into DateTime values.
                return JsonConvert.DeserializeObject<JToken>(client.DownloadString("http://" + Address + ":8090" + path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
        }

        public void Post(string path, JToken body)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString("http://" + Address + ":8090" + path, body.ToString());
            }
        }

        /// <summary>
        /// The device node of the service's tree for this box.
        /// </summary>
        public JObject Node()
        {
            // Fixed Berlin coordinates and zone, so every box node carries the same timezone data.
            return JObject.FromObject(new
            {
                name = Serial, device = true,
                deviceData = new
                {
                    IpAdress = Address, SerialNumber = Serial,
                    timezoneConfiguration = new { latitude = 52.52, longitude = 13.40, zoneId = "Europe/Berlin" }
                }
            });
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
