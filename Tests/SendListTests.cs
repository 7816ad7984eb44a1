/*
 * Checks an OT2 upload to boxes through PostSendList and through the console program Test.exe.
 * Base64 builds the upload from the sample lines after a per-line change, so a test can swap the
 * name line to make a foreign file. The PostSendList tests check the reply message for each box,
 * then read profiles, programs, info and timezone back from both boxes. The console test runs
 * Test.exe under mono with a German locale and looks for a +++n+++ code in its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// OT2 upload: sendList through StbDataController to two boxes, and the 003 console (issue 4).
    /// </summary>
    public class SendListTests
    {
        /// <summary>
        /// Applies change to each sample line, joins the lines with CRLF and base64-encodes the
        /// UTF-8 bytes; l =&gt; l yields the sample unchanged.
        /// </summary>
        static string Base64(Func<string, string> change)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join("\r\n", Ot2Tests.Sample().Select(change))));
        }

        static JArray SendList(string path, params Box[] boxes)
        {
            // Every box's node goes into "devices" with the content under "path"; the reply is
            // parsed as an array whose entries are checked one by one.
            JObject request = new JObject { { "devices", new JArray(boxes.Select(b => b.Node())) }, { "path", path } };
            return JArray.Parse(new StbDataController().PostSendList(request));
        }

        [Fact]
        public void SendListUploadsProfilesProgramsAndInfoToEveryBox()
        {
            using (Box box2 = new Box("127.0.0.12", "S12"))
            using (Box box3 = new Box("127.0.0.13", "S13"))
            {
                JArray result = SendList(Base64(l => l), box2, box3);
                Assert.All(result, r => Assert.Equal("Die ot2-Datei wurde erfolgreich übertragen...", (string)r["messages"][0]["message"]));
                foreach (Box box in new[] { box2, box3 })
                {
                    // The names are compared in order, so each box must hold Kanal01's five
                    // profile names in exactly this sequence.
                    Assert.Equal(new[] { "Kanal01Prog0", "Kanal01Prog1", "Kanal01Prog2", "Kanal01DauerEin", "Kanal01DauerAus" },
                        box.Get("/obelisk/control/programs/Kanal01")["profileNames"].Select(n => (string)n));
                    Assert.Equal("ASTRO", (string)box.Get("/obelisk/control/programs/Kanal02")["programFunction"]);
                    // 21600 is 6 × 3600.
                    Assert.Equal(21600, (int)box.Get("/obelisk/control/profiles/Kanal01Prog0")["entries"][0]["time"]);
                    Assert.Equal(500000, (int)box.Get("/obelisk/control/profiles/Kanal02DauerEin")["priority"]);
                    Assert.Equal("1", (string)box.Get("/obelisk/control/info")["Device"]);
                    Assert.Equal("Europe/Berlin", (string)box.Get("/config/timezone")["zoneId"]);
                }
            }
        }

        [Fact]
        public void ForeignOt2ReachesNoBox()
        {
            using (Box box2 = new Box("127.0.0.12", "S12"))
            using (Box box3 = new Box("127.0.0.13", "S13"))
            {
                // Only the line "Name=OBELISK top2" is swapped for "Name=Fremd"; that alone makes
                // each box report unknown data, and the empty profile lists show nothing was
                // stored on either box.
                JArray result = SendList(Base64(l => l == "Name=OBELISK top2" ? "Name=Fremd" : l), box2, box3);
                Assert.All(result, r => Assert.Equal("Unbekannte Daten in der Datei", (string)r["messages"][0]["message"]));
                Assert.Empty(box2.Get("/obelisk/control/profiles"));
                Assert.Empty(box3.Get("/obelisk/control/profiles"));
            }
        }

        /// <summary>
        /// Runs Test.exe under mono with the given arguments; stdout is read to its end before
        /// WaitForExit, so a full output pipe cannot stall the child while this process waits.
        /// </summary>
        static string RunTest(string args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Box.Root + "/003_Test/bin/Debug/net48/Test.exe " + args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true
            };
            // a German desktop: comma as decimal separator
            start.EnvironmentVariables["LANG"] = "de_DE.UTF-8";
            Process p = Process.Start(start);
            p.StandardInput.WriteLine();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        [Fact]
        public void ConsoleTransfersTheFileToTheBoxOnLocalhost()
        {
            using (Box box = new Box("localhost", "S9"))
            {
                // The valid call has six arguments: file name, base64 content, serial S9, two
                // coordinates and a zone, and its output must contain +++0+++.
                Assert.Contains("+++0+++", RunTest("Sample.OT2 " + Base64(l => l) + " S9 13.40 52.52 Europe/Berlin"));
                Assert.Equal("Sample.OT2", (string)box.Get("/obelisk/control/info")["Filename"]);
                // With LANG set to German, the dot-decimal 52.52 must still reach the box as
                // 52.52.
                Assert.Equal(52.52, (double)box.Get("/config/timezone")["latitude"]);
                string foreign = RunTest("Sample.OT2 " + Base64(l => l == "Name=OBELISK top2" ? "Name=Fremd" : l) + " S9 13.40 52.52 Europe/Berlin");
                // The foreign file gives the unknown-data text together with code 3.
                Assert.Contains("Unbekannte Daten in der Datei", foreign);
                Assert.Contains("+++3+++", foreign);
                // Five arguments give +++2+++ and seven give +++1+++, so each wrong count is
                // reported with its own code.
                Assert.Contains("+++2+++", RunTest("a b c d e"));
                Assert.Contains("+++1+++", RunTest("a b c d e f g"));
            }
        }
    }
}
