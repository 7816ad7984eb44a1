using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Firmware update through StbDataController, with nginx as the file server (issue 8).
    /// </summary>
    public class UpdateTests : IDisposable
    {
        readonly StbDataController api = new StbDataController();
        readonly Box box = new Box("127.0.0.12", "S12");
        readonly Process fileServer;
        static readonly string Files = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updatefiles");

        public UpdateTests()
        {
            Directory.CreateDirectory(Files + "/stb");
            // certData "MIIB" and the alias are what the first test later reads back from the
            // box's certificate store.
            File.WriteAllText(Files + "/mtg-sign-root.json", "{alias:'mtg-sign-root',certData:'MIIB',type:'SIGNROOT'}");
            File.WriteAllText(Files + "/comm-profile.json", "{name:'update-comm',purpose:'UPDATE'}");
            File.WriteAllText(Files + "/update-obelisk-1.json", "{name:'update-obelisk-1',commProfile:'update-comm'}");
            foreach (string name in new[] { "update-standard-1.json", "manifest-obelisk-1.json", "manifest-std-1.json", "stb/manifest-obelisk-1.cms",
                "stb/manifest-std-1.cms", "stb/stb-application-1.deb", "stb/stb-kernel-1.deb", "stb/stb-notifier-1.deb", "stb/stb-obelisk-1.deb" })
            {
                // These files only need to exist; "{}" as content is enough for the successful
                // update the first test expects.
                File.WriteAllText(Files + "/" + name, "{}");
            }
            string conf = Files + "/../nginx-test.conf";
            // Errors go to stderr and access logging is off; the pid file beside updatefiles is
            // what "-s stop" in Dispose uses to find the running server.
            File.WriteAllText(conf, "user root; pid " + Files + "/../nginx-test.pid; error_log stderr; events {} http { access_log off; server { listen 127.0.0.1:8091; root " + Files + "; } }");
            // daemon off keeps nginx in the foreground, so fileServer is the server process itself
            // and its WaitForExit in Dispose returns only once nginx has stopped.
            fileServer = Process.Start(new ProcessStartInfo("nginx", "-c " + conf + " -g \"daemon off;\"") { UseShellExecute = false });
            // The profile is posted to the box directly, and every test checks whether it survives
            // the update.
            box.Post("/update/profiles", JObject.Parse("{name:'old-update'}"));
            // Polls at most 50 times with 100 ms pauses, about 5 s; if nginx never answers, the
            // constructor still returns and the tests fail on their own asserts.
            for (int i = 0; i < 50 && !Answers(); i++)
            {
                Thread.Sleep(100);
            }
        }

        static bool Answers()
        {
            // Only a WebException counts as no answer; any other exception propagates out of the
            // constructor.
            try { new WebClient().DownloadString("http://127.0.0.1:8091/comm-profile.json"); return true; } catch (WebException) { return false; }
        }

        public void Dispose()
        {
            Process.Start("nginx", "-c " + Files + "/../nginx-test.conf -s stop").WaitForExit();
            fileServer.WaitForExit();
            box.Dispose();
        }

        string[] UpdateProfiles()
        {
            return JArray.Parse(api.LoadUpdateProfiles(box.Node())).Select(p => (string)p["name"]).ToArray();
        }

        string[] UpdateDevices()
        {
            return JArray.Parse(api.UpdateDevices(new JObject { { "devices", new JArray(box.Node()) } }))[0]["messages"].Select(m => (string)m["message"]).ToArray();
        }

        [Fact]
        public void UpdateReplacesTheBoxUpdateProfileAndStoresCertificateAndCommProfile()
        {
            Assert.Equal(new[] { "old-update" }, UpdateProfiles());
            Assert.Equal(new[] { "Alte Updateprofile wurden erfolgreich gelöscht.", "Zertifikat erfolgreich gesetzt.", "Kommunikationsprofil erfolgreich gesetzt.", "Updateprofil erfolgreich gesetzt." },
                UpdateDevices());
            Assert.Equal(new[] { "update-obelisk-1" }, UpdateProfiles());
            Assert.Equal("MIIB", (string)box.Get("/certificates/store/mtg-sign-root")["certData"]);
            Assert.Equal("UPDATE", (string)box.Get("/config/communication/update-comm")["purpose"]);
        }

        [Fact]
        public void AFileServerThatDoesNotAnswerStopsTheUpdate()
        {
            // The server is stopped before the update, so the downloads fail while the box still
            // holds old-update.
            Process.Start("nginx", "-c " + Files + "/../nginx-test.conf -s stop").WaitForExit();
            fileServer.WaitForExit();
            Assert.StartsWith("Update abgebrochen!", UpdateDevices().Single());
            Assert.Equal(new[] { "old-update" }, UpdateProfiles());
        }

        [Theory]
        [InlineData("stb/stb-kernel-1.deb", null)]
        [InlineData("comm-profile.json", "comm-profile-2.json")]
        public void AMissingOrDoubledFileStopsTheUpdate(string file, string copy)
        {
            // A null copy deletes the file; otherwise the file is copied under a second name,
            // giving two comm profiles with the same content.
            if (copy == null)
            {
                File.Delete(Files + "/" + file);
            }
            else
            {
                File.Copy(Files + "/" + file, Files + "/" + copy, true);
            }
            Assert.StartsWith("Update abgebrochen!", UpdateDevices().Single());
            Assert.Equal(new[] { "old-update" }, UpdateProfiles());
            // The constructor rewrites every fixture file, which restores a deleted package, but
            // it never removes comm-profile-2.json, so the copy is deleted here; File.Delete does
            // nothing when the file is absent.
            File.Delete(Files + "/comm-profile-2.json");
        }
    }
}
