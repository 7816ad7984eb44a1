using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Channel and box commands through StbDataController against box stand-ins (issue 6).
    /// </summary>
    public class ChannelTests : IDisposable
    {
        readonly StbDataController api = new StbDataController();
        readonly Box box = new Box("127.0.0.12", "S12");

        public ChannelTests()
        {
            // The path field carries the file content as base64, not a file name.
            string path = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.OT2")));
            api.PostSendList(new JObject { { "devices", new JArray(box.Node()) }, { "path", path } });
            api.PostMainStructure(new JObject { { "name", "/" }, { "group", new JArray(box.Node()) } });
        }

        public void Dispose()
        {
            box.Dispose();
        }

        /// <summary>
        /// Request body of the channel commands: the device node in a one-element devices array,
        /// plus the index of the channel.
        /// </summary>
        static JObject Request(JObject node, int channelIndex)
        {
            return new JObject { { "devices", new JArray(node) }, { "channelIndex", channelIndex } };
        }

        bool Active(string profile)
        {
            // Reads the active flag of one profile directly from the box.
            return (bool)box.Get("/obelisk/control/profiles/" + profile)["active"];
        }

        [Fact]
        public void RelayValueSwitchesTheOverridesAndOperatesTheChannel()
        {
            JObject node = box.Node();
            // Targets per channel: 1 switches the DauerEin override on, 0 switches the DauerAus
            // override on, and 2 switches neither; here channel 0 gets 1 and channel 1 gets 0.
            node["deviceData"]["relaysStatusTarget"] = new JArray(1, 0, 2, 2);
            JObject result = JObject.Parse(api.SetDeviceRelayValue(Request(node, 0)));
            Assert.Equal(1, (int)result["device"]["deviceData"]["logicalDevicesInfo"][0]["value"]);
            Assert.True(Active("Kanal01DauerEin"));
            Assert.False(Active("Kanal01DauerAus"));

            api.SetDeviceRelayValue(Request(node, 1));
            Assert.True(Active("Kanal02DauerAus"));
            Assert.False(Active("Kanal02DauerEin"));

            // Setting channel 0 back to 2 turns off both of its overrides, and the reported value
            // drops to 0.
            node["deviceData"]["relaysStatusTarget"][0] = 2;
            result = JObject.Parse(api.SetDeviceRelayValue(Request(node, 0)));
            Assert.False(Active("Kanal01DauerEin") || Active("Kanal01DauerAus"));
            Assert.Equal(0, (int)result["device"]["deviceData"]["logicalDevicesInfo"][0]["value"]);
        }

        [Fact]
        public void OperatingHoursOfTheSwappedChannelAreReset()
        {
            box.Get("/obelisk/control/operate/Kanal02/1");
            // Moves the box clock 5.1 hours ahead after switching Kanal02 on, so the operating
            // hours read back at index 1 are the integer 5.
            box.Post("/testsupport/datetime", new JObject { { "systemDate", DateTime.UtcNow.AddHours(5.1).ToString("yyyy-MM-ddTHH:mm:ssZ") } });
            JObject node = (JObject)JObject.Parse(api.LoadLogicalDeviceInformation(box.Node()))["device"];
            Assert.Equal(5, (int)node["deviceData"]["logicalDevicesInfo"][1]["operatingHours"]);
            // The reset is sent with channelIndex 0 but is expected to clear the hours at index 1,
            // both in the answer and on the box.
            JObject result = JObject.Parse(api.ResetOperatingHours(Request(node, 0)));
            Assert.Equal(0, (int)result["device"]["deviceData"]["logicalDevicesInfo"][1]["operatingHours"]);
            Assert.Equal(0, (int)box.Get("/system/devices")[1]["operatingHours"]);
        }

        [Fact]
        public void ResetDeviceDeletesProfilesAndClearsTheFileInfo()
        {
            // Adds a fifth device on the box; after the reset the box is expected to list four
            // devices and no profiles.
            box.Post("/config/devices", JObject.Parse("{deviceName:'Extra',devices:['S1']}"));
            JObject node = (JObject)JObject.Parse(api.LoadDeviceData(box.Node()))["device"];
            JArray result = JArray.Parse(api.ResetDevice(node));
            Assert.Equal("Schaltprofile wurden erfolgreich gelöscht", (string)result[0]["messages"].Last()["message"]);
            Assert.Empty(box.Get("/obelisk/control/profiles"));
            Assert.Equal(4, box.Get("/system/devices").Count());
            JToken info = box.Get("/obelisk/control/info");
            Assert.Equal("", (string)info["VersionOt2"]);
            Assert.Equal("", (string)info["Filename"]);
        }

        [Fact]
        public void ABoxThatDoesNotAnswerEndsInErrorMessages()
        {
            JObject node = JObject.Parse("{device:true,deviceData:{IpAdress:'127.0.0.98',SerialNumber:'S98',relaysStatusTarget:[1,1,1,1],logicalDevicesInfo:[{deviceName:'Kanal01'},{deviceName:'Kanal02'}]}}");
            foreach (string answer in new[] { api.SetDeviceRelayValue(Request(node, 0)), api.ResetOperatingHours(Request(node, 0)), api.LoadLogicalDeviceInformation(node),
                api.LoadOt2ContentFromDevice(node) })
            {
                Assert.Equal(3, (int)JObject.Parse(answer)["globalMsgType"]);
            }
            Assert.Equal(3, (int)JArray.Parse(api.ResetDevice(node))[0]["globalMsgType"]);
        }
    }
}
