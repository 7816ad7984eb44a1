/*
 * Checks reading data back from a box and writing box settings to it through StbDataController,
 * parsing each reply as JSON and comparing its messages and device data. xUnit builds a new
 * instance for each test, so every test gets a fresh controller and box. The constructor copies
 * the Windows zone mapping file next to the test binaries and posts a main structure that holds
 * this box, and Dispose releases the box. Upload sends Sample.OT2 through PostSendList, so
 * read-back tests start from known content. Messages pulls the message texts out of a reply.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using StbVerwaltung.DatenObelisk;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Read-back and box settings through StbDataController against box stand-ins (issue 5).
    /// </summary>
    public class ReadBackTests : IDisposable
    {
        readonly StbDataController api = new StbDataController();
        readonly Box box = new Box("127.0.0.12", "S12");
        /// <summary>
        /// Target of the copy in the constructor; the SetDateTime theory also holds this file open
        /// for reading while the controller runs.
        /// </summary>
        static readonly string zones = AppDomain.CurrentDomain.BaseDirectory + "Helper/TimeZone/windowsZones.xml";

        public ReadBackTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zones));
            // Overwrite is set because every test constructs the class again: without it, the
            // second test's copy would throw an IOException on the file the first one left.
            File.Copy(Box.Root + "/002_StbVerwaltung/Helper/TimeZone/windowsZones.xml", zones, true);
            // Registers the box as the only group member under a main structure named "/" before
            // any test talks to it.
            api.PostMainStructure(new JObject { { "name", "/" }, { "group", new JArray(box.Node()) } });
        }

        public void Dispose()
        {
            box.Dispose();
        }

        void Upload()
        {
            // The sample file's bytes go base64-encoded under the key "path", so that key carries
            // the content itself, not a file location.
            string path = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.OT2")));
            api.PostSendList(new JObject { { "devices", new JArray(box.Node()) }, { "path", path } });
        }

        static string[] Messages(JToken result)
        {
            // A reply without a "messages" array makes the Select throw, so the test fails rather
            // than getting an empty list.
            return result["messages"].Select(m => (string)m["message"]).ToArray();
        }

        [Fact]
        public void Ot2ReadBackHoldsWhatWasSent()
        {
            // Before any upload the same read reports an unknown device, so the success checked
            // below comes from the upload.
            Assert.Contains("Unbekanntes Gerät", Messages(JObject.Parse(api.LoadOt2ContentFromDevice(box.Node())))[0]);
            Upload();
            JObject result = JObject.Parse(api.LoadOt2ContentFromDevice(box.Node()));
            Assert.Equal(new[] { "Die ot2-Daten wurden erfolgreich gelesen" }, Messages(result));
            cData data = new cData();
            // The returned text is split at CRLF and parsed again with cData.GetOT2, so the
            // asserts compare parsed channels and programs instead of raw lines.
            data.GetOT2(((string)result["device"]["deviceData"]["ot2FileString"]).Split(new[] { "\r\n" }, StringSplitOptions.None).ToList());
            Assert.Equal(cKanal.kfAstro, data.Kanal[2].KanalFunktion);
            Assert.Equal(15, data.Kanal[2].Astro.offsetMorgens);
            // Read as seconds, 21600, 28800 and 79200 are 6, 8 and 22 hours.
            Assert.Equal(new[] { 21600, 28800, 79200 }, data.Kanal[1].Prog[0].Sz.Select(s => s.Zeit.ToSek()));
            Assert.Equal(96, data.Kanal[1].Prog[0].Sz[1].WeekDay.Value);
            Assert.Equal(new[] { cDB.TypFixJJ }, data.Kanal[1].Prog[2].Db.Select(d => d.Typ));
            Assert.Equal(new[] { cDB.TypOstern }, data.Kanal[2].Prog[3].Db.Select(d => d.Typ));
        }

        [Fact]
        public void LoadDeviceDataReadsEverythingOrOnlyReportsASilentBox()
        {
            Upload();
            JObject result = JObject.Parse(api.LoadDeviceData(box.Node()));
            // A full read yields five messages, all of messageType 0; their texts are not checked.
            Assert.Equal(5, Messages(result).Length);
            Assert.All(result["messages"], m => Assert.Equal(0, (int)m["messageType"]));
            JToken data = result["device"]["deviceData"];
            Assert.Equal("0stb-kernel", (string)data["systemInformation"]["fwComponents"][0]["name"]);
            Assert.Equal(4, data["logicalDevicesInfo"].Count());
            Assert.Equal("1", (string)data["obeliskControlInfo"]["Device"]);
            Assert.Equal(2, data["obeliskControlProgramList"].Count());
            // test.sh drops ICMP echo to 127.0.0.99
            JObject silent = JObject.Parse(api.LoadDeviceData(JObject.Parse("{device:true,deviceData:{IpAdress:'127.0.0.99',SerialNumber:'S99'}}")));
            // For the unreachable address the reply carries just this one message and nothing from
            // the other reads.
            Assert.Equal(new[] { "Gerät nicht erreichbar." }, Messages(silent));
            // Replacing the box's control info with one whose Filename is an object instead of a
            // string makes the next full read report globalMsgType 3.
            box.Post("/obelisk/control/info", JObject.Parse("{Filename:{}}"));
            Assert.Equal(3, (int)JObject.Parse(api.LoadDeviceData(box.Node()))["globalMsgType"]);
        }

        [Fact]
        public void SetOffsetServiceIntervallAndTimezoneReachTheBox()
        {
            Upload();
            // node is the device object from the reply; the test edits its deviceData in place and
            // hands the same node to each setter below, so each later call also carries the
            // earlier edits.
            JObject node = (JObject)JObject.Parse(api.LoadDeviceData(box.Node()))["device"];
            JToken data = node["deviceData"];
            foreach (JToken program in data["obeliskControlProgramList"])
            {
                program["obeliskControlProgram"]["astroConfig"]["offsetMorning"] = 20;
            }
            Assert.Equal("Die Offsets wurden erfolgreich gesetzt", Messages(JObject.Parse(api.SetOffset(node)))[0]);
            // Only Kanal02 is read back, though every program in the list got offsetMorning 20.
            Assert.Equal(20, (int)box.Get("/obelisk/control/programs/Kanal02")["astroConfig"]["offsetMorning"]);

            // The value must reach the box's info document as exactly the same string, format
            // included.
            data["obeliskControlInfo"]["DateTime_"] = "01.01.2027 00:00:00";
            api.SetServiceIntervall(node);
            Assert.Equal("01.01.2027 00:00:00", (string)box.Get("/obelisk/control/info")["DateTime_"]);

            // Only latitude and longitude change; the expected Europe/Vienna shows that the zone
            // id is derived from these coordinates.
            data["timezoneConfiguration"]["latitude"] = 48.21;
            data["timezoneConfiguration"]["longitude"] = 16.37;
            api.SetTimezone(node);
            Assert.Equal("Europe/Vienna", (string)box.Get("/config/timezone")["zoneId"]);
        }

        /// <summary>
        /// The "local" strings carry a Z, yet the expected UTC treats them as wall time in the
        /// zone. Berlin is UTC+1 in December and on 28 March 2026, so 12:00 gives 11:00, but UTC+2
        /// from 29 March, giving 10:00. New York in July is UTC-4, so 08:30 gives 12:30. Bahia
        /// stays at UTC-3, giving 11:30.
        /// </summary>
        [Theory]
        [InlineData("Europe/Berlin", "2026-12-14T12:00:00Z", "2026-12-14T11:00:00Z")]
        [InlineData("Europe/Berlin", "2026-03-28T12:00:00Z", "2026-03-28T11:00:00Z")]
        [InlineData("Europe/Berlin", "2026-03-29T12:00:00Z", "2026-03-29T10:00:00Z")]
        [InlineData("America/New_York", "2027-07-01T08:30:00Z", "2027-07-01T12:30:00Z")]
        [InlineData("America/Bahia", "2027-07-01T08:30:00Z", "2027-07-01T11:30:00Z")]
        public void SetDateTimeTurnsLocalTimeIntoUtcAcrossSummerTime(string zone, string local, string utc)
        {
            JObject node = box.Node();
            node["deviceData"]["systemInformation"] = new JObject { { "systemTime", local } };
            node["deviceData"]["timezoneConfiguration"]["zoneId"] = zone;
            JObject result;
            // another request reads the zone file at the same time
            using (new FileStream(zones, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // While this handle with FileShare.Read is open, the controller can still open the
                // file for reading, but an open that asks for write access or refuses to share
                // reading would throw.
                result = JObject.Parse(api.SetDateTime(new JObject { { "devices", new JArray(node) } }));
            }
            Assert.Equal("Systemzeit erfolgreich gesetzt.", Messages(result)[0]);
            // The box's own clock and GetDateTime, which looks the box up by serial number S12,
            // must both give the expected UTC.
            Assert.Equal(utc, (string)box.Get("/testsupport/datetime")["systemDate"]);
            Assert.Equal(utc, api.GetDateTime("S12"));
        }
    }
}
