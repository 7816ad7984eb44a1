/*
 * Tests location lookup and the city list through StbDataController while a Geocoder process
 * answers lookups on port 8092 from the repository's cities.csv. Each test starts its own geocoder
 * and saves a tree with the single device S1. Dispose kills the geocoder. The address outcome is
 * checked both in the answer and in project.json.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Location and cities through StbDataController with the geocoder stand-in (issue 7).
    /// </summary>
    public class LocationTests : IDisposable
    {
        readonly StbDataController api = new StbDataController();
        readonly Process geocoder;
        static readonly string Project = AppDomain.CurrentDomain.BaseDirectory + "project.json";

        public LocationTests()
        {
            geocoder = Process.Start(new ProcessStartInfo("mono", Box.Root + "/stubs/Geocoder/bin/Debug/net48/Geocoder.exe http://127.0.0.1:8092/ " +
                Box.Root + "/002_StbVerwaltung/assets/js/cities.csv") { UseShellExecute = false, RedirectStandardOutput = true });
            // Waits for the geocoder's first output line before any request is sent.
            geocoder.StandardOutput.ReadLine();
            api.PostMainStructure(JObject.Parse("{name:'/',group:[{name:'A',device:true,deviceData:{SerialNumber:'S1'}}]}"));
        }

        public void Dispose()
        {
            geocoder.Kill();
            geocoder.WaitForExit();
        }

        JObject SetLocation(string city, string streetAndNumber)
        {
            // Request body: country, city, and street with number, plus the device node the
            // address is saved to.
            return JObject.Parse(api.SetLocation(new JObject { { "country", "Germany" }, { "city", city }, { "streetAndNumber", streetAndNumber },
                { "device", JObject.Parse("{name:'A',device:true,deviceData:{SerialNumber:'S1'}}") } }));
        }

        [Fact]
        public void GetAllCitiesAnswersTheShippedList()
        {
            Assert.StartsWith("country,city,latitude,longitude", api.GetAllCities());
        }

        /// <summary>
        /// The last space-separated word is the house number and the rest is the street, so Unter
        /// den Linden 12a gives Unter den Linden and 12a.
        /// </summary>
        [Theory]
        [InlineData("Unter 12", "Unter", "12")]
        [InlineData("Unter den Linden 12a", "Unter den Linden", "12a")]
        public void FoundAddressIsSavedWithTheDevice(string streetAndNumber, string street, string number)
        {
            JObject device = SetLocation("Berlin", streetAndNumber);
            Assert.Equal(number, (string)device["deviceData"]["Address"]["StreetNo"]);
            JToken address = JObject.Parse(File.ReadAllText(Project))["group"][0]["deviceData"]["Address"];
            Assert.Equal(new[] { "Germany", "Berlin", street, number }, new[] { (string)address["Country"], (string)address["City"], (string)address["Street"], (string)address["StreetNo"] });
        }

        /// <summary>
        /// An unknown city, or a street without a number, gives the message checked below, and the
        /// saved City stays null.
        /// </summary>
        [Theory]
        [InlineData("Atlantis", "Unter 12")]
        [InlineData("Berlin", "Unter")]
        public void UnknownCityOrMissingNumberSavesNothing(string city, string streetAndNumber)
        {
            JObject result = SetLocation(city, streetAndNumber);
            Assert.Equal("No repsonse from google", (string)result["messages"][0]["message"]);
            Assert.Equal(JTokenType.Null, JObject.Parse(File.ReadAllText(Project))["group"][0]["deviceData"]["Address"]["City"].Type);
        }
    }
}
