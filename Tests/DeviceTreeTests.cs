/*
 * Tests registration reports, the saved device tree and the licence check through
 * StbDataController. To see what was stored, the tests read project.json and devices.json from the
 * application base directory. Test parallelization is switched off for the whole assembly because
 * these files, the box addresses and LicenseHelper.Instance are shared by all test classes. xUnit
 * runs the constructor before each test, and it deletes both files, so every test starts with no
 * registered devices and no saved tree.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using StbVerwaltung.NamespaceLicense;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Registration, device tree and licence through StbDataController (issue 3).
    /// </summary>
    public class DeviceTreeTests
    {
        readonly StbDataController api = new StbDataController();

        public DeviceTreeTests()
        {
            // File.Delete does nothing when the file is missing, so a first run needs no setup.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "project.json");
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "devices.json");
        }

        /// <summary>
        /// Builds a registration report whose second interface, eth0, carries the address; tests
        /// read it back at interfaces[1].
        /// </summary>
        public static JObject Report(string serial, string address)
        {
            return JObject.Parse("{serialNo:'" + serial + "',interfaces:[{name:'lo',addresses:['127.0.0.1']},{name:'eth0',addresses:['" + address + "']}],relays:[]}");
        }

        static JArray DevicesJson()
        {
            // The registered devices as stored: the array under devices.
            return (JArray)JObject.Parse(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "devices.json"))["devices"];
        }

        static JObject Tree(params Box[] boxes)
        {
            // Root group holding one node per box.
            return new JObject { { "name", "/" }, { "device", false }, { "group", new JArray(boxes.Select(b => b.Node())) } };
        }

        [Fact]
        public void DeviceDetectionAddsOnceWithServerTimeAndUpdatesAddress()
        {
            // Taken before the reports, so the stored server time has to lie between now and five
            // seconds later.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            api.PostDeviceDetection(Report("S1", "127.0.0.2"));
            // Same serial again: the expected result is still one entry, now with the new address.
            api.PostDeviceDetection(Report("S1", "127.0.0.9"));
            JArray devices = DevicesJson();
            Assert.Single(devices);
            Assert.InRange((long)devices[0]["timeStamp"], now, now + 5);
            Assert.Equal("127.0.0.9", (string)devices[0]["interfaces"][1]["addresses"][0]);
            // a report whose eth0 has no address (no link) still renews the time
            devices[0]["timeStamp"] = "1";
            // Writes the stored entry back with an old time, so the next check can show that the
            // time is renewed.
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "devices.json", new JObject { { "devices", devices } }.ToString());
            // An eth0 without any address renews the time but keeps the last known address.
            api.PostDeviceDetection(JObject.Parse("{serialNo:'S1',interfaces:[{name:'lo',addresses:['127.0.0.1']},{name:'eth0',addresses:[]}],relays:[]}"));
            Assert.InRange((long)DevicesJson()[0]["timeStamp"], now, now + 5);
            Assert.Equal("127.0.0.9", (string)DevicesJson()[0]["interfaces"][1]["addresses"][0]);
        }

        [Fact]
        public void ConcurrentReportsAreAllKept()
        {
            // Twenty controllers report different serials at once, and all twenty entries have to
            // survive the concurrent writes.
            System.Threading.Tasks.Parallel.For(0, 20, i => new StbDataController().PostDeviceDetection(Report("P" + i, "127.0.0.2")));
            Assert.Equal(20, DevicesJson().Count);
        }

        [Fact]
        public void WithoutLicenceGetMainDataAddsNoRegisteredBox()
        {
            // Without a valid licence, this registered box is expected not to appear in the tree.
            api.PostDeviceDetection(Report("S1", "127.0.0.2"));
            JObject root = JObject.Parse(api.GetMainData());
            Assert.Equal("/", (string)root["name"]);
            Assert.False((bool)root["licenseValid"]);
            Assert.Empty(root["group"]);
        }

        [Fact]
        public void MainStructureIsSavedAndShownOfflineWithoutLicence()
        {
            api.PostDeviceDetection(Report("S1", "127.0.0.2"));
            // Device A has a matching registration, while B sits in the nested group G and has
            // none.
            JObject tree = JObject.Parse("{name:'/',device:false,group:[{name:'A',device:true,deviceData:{IpAdress:'127.0.0.2',SerialNumber:'S1',TimeStamp:'1'}},{name:'G',device:false,group:[{name:'B',device:true,deviceData:{IpAdress:'127.0.0.3',SerialNumber:'S2'}}]}]}");
            Assert.Equal(0, (int)JObject.Parse(api.PostMainStructure(tree))["messageType"]);
            JObject root = JObject.Parse(api.GetMainData());
            JToken a = root["group"][0]["deviceData"];
            Assert.Equal("S1", (string)a["SerialNumber"]);
            Assert.Equal("S2", (string)root["group"][1]["group"][0]["deviceData"]["SerialNumber"]);
            // A is expected to be marked Offline with TimeStamp null, even though the posted node
            // had TimeStamp 1.
            Assert.True((bool)a["Offline"]);
            Assert.Equal(JTokenType.Null, a["TimeStamp"].Type);
        }

        [Fact]
        public void LoadDevicesSavesThePostedTree()
        {
            JObject tree = JObject.Parse("{name:'/',device:false,group:[{name:'A',device:true,deviceData:{IpAdress:'127.0.0.2',SerialNumber:'S1'}}]}");
            // LoadDevices answers with the root and its licence flag and stores the tree, which
            // GetMainData then returns.
            JObject root = JObject.Parse(api.LoadDevices(tree));
            Assert.False((bool)root["licenseValid"]);
            Assert.Equal("A", (string)JObject.Parse(api.GetMainData())["group"][0]["name"]);
        }

        [Fact]
        public void SetDeviceDataReplacesOnlyThatDevice()
        {
            api.PostMainStructure(JObject.Parse("{name:'/',device:false,group:[{name:'A',device:true,deviceData:{SerialNumber:'S1'}},{name:'B',device:true,deviceData:{SerialNumber:'S2'}}]}"));
            // The node is matched by SerialNumber S1, so its name and data replace A while B stays
            // unchanged.
            api.SetDeviceData(JObject.Parse("{name:'A2',device:true,deviceData:{SerialNumber:'S1',Note:'neu'}}"));
            JObject root = JObject.Parse(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "project.json"));
            Assert.Equal("A2", (string)root["group"][0]["name"]);
            Assert.Equal("neu", (string)root["group"][0]["deviceData"]["Note"]);
            Assert.Equal("B", (string)root["group"][1]["name"]);
        }

        [Fact]
        public void DeleteDevicesRemovesOnlyTheNamedSerials()
        {
            api.PostDeviceDetection(Report("S1", "127.0.0.2"));
            api.PostDeviceDetection(Report("S2", "127.0.0.3"));
            api.PostMainStructure(JObject.Parse("{name:'/',device:false,group:[{name:'A',device:true,deviceData:{SerialNumber:'S1'}},{name:'B',device:true,deviceData:{SerialNumber:'S2'}}]}"));
            // S9 is not known, yet the call is expected to return true and remove only S1 from
            // both files.
            Assert.True(api.PostDeleteDevices(JObject.Parse("{devices:[{device:true,deviceData:{SerialNumber:'S1'}},{device:true,deviceData:{SerialNumber:'S9'}}]}")));
            Assert.Equal(new[] { "S2" }, DevicesJson().Select(d => (string)d["serialNo"]));
            JObject root = JObject.Parse(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "project.json"));
            Assert.Equal(new[] { "B" }, root["group"].Select(g => (string)g["name"]));
        }

        [Fact]
        public void LicenceIsRefusedWithoutFileAndWithAKeyThatDoesNotVerify()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "License.test.xml";
            File.Delete(path);
            // There is no file at this path, so the constructor's catch leaves the licence
            // invalid.
            LicenseHelper missing = new LicenseHelper(path);
            Assert.False(missing.LicenseValid);
            File.WriteAllText(path, "<License><header>h</header><customer><customerID>1</customerID></customer><program><allowedDeviceCount>5</allowedDeviceCount></program><key>" +
                Convert.ToBase64String(new byte[256]) + "</key></License>");
            // The file parses but its key is not accepted, so the device count of 5 is not used.
            LicenseHelper forged = new LicenseHelper(path);
            Assert.False(forged.LicenseValid);
            Assert.Equal(0, forged.AllowedDevices);
            // The shared instance reads License.xml from the base directory and is expected to be
            // invalid in the test environment.
            Assert.False(LicenseHelper.Instance.LicenseValid);
        }
    }
}
