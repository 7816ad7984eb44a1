/*
 * Maps each backend operation of the device to a fixed relative path appended to a caller-supplied
 * base url. The call is then delegated to a new HttpRequest. Reads use GET and return the raw
 * response text unparsed, stores use POST with JSON built by the caller, and removals mostly use
 * DELETE. Some state-changing actions, such as activating profiles, resetting hours, resetting
 * devices and deleting profiles, are also triggered by GET. Every HTTP method wraps failures into
 * a plain Exception. PingDevice is the one non-HTTP check: it tests reachability with ICMP.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Configuration;

namespace StbVerwaltung.Network
{
    /// <summary>
    /// enthält alle funktionen zur Kommunikation mit dem Backend der STB
    /// </summary>
    internal class Protokol
    {   
        // Config/devices
        private const string pathConfigDevices = @"/config/devices";
        // config/timezone
        private const string pathConfigTimezone = @"/config/timezone";
        // config/communication
        private const string pathConfigCommunucation = @"/config/communication";
        // obelisk/control/profiles
        private const string pathObeliskControlProfiles = "/obelisk/control/profiles";
        // obelisk/control/programs
        private const string pathObeliskControlPrograms = "/obelisk/control/programs";
        // obelisk/control/operate
        private const string pathObeliskControlOperate = "/obelisk/control/operate";
        // obelisk/control/info
        private const string pathObeliskControlInfo = "/obelisk/control/info";
        // system/info
        private const string pathSystemInfo = @"/system/info";
        // system/devices
        private const string patSystemDevices = @"/system/devices";
        // testsupport/datetime
        private const string pathTestsupportDatetime = "/testsupport/datetime";
        // testsupport/reset-devices 
        private const string pathTestSupportResetDevices = @"/testsupport/reset-devices";
        // testsupport/delete-profiles
        private const string pathTestSupportDeleteProfiles = @"/testsupport/delete-profiles";
        // certificates/store
        private const string pathStoreCertificate = @"/certificates/store";
        // update/profiles
        private const string pathUpdateProfiles = @"/update/profiles";


        #region public
        //**************** config/device ***************************************************************************
        public string GetConfigDevicesList(string url)
        {
            // The path is appended directly, so a base url "B" gives "B/config/devices". A
            // trailing slash on url produces a double slash.
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                responce = httpRequest.GetCommand(url + pathConfigDevices);
            }
            catch (Exception ex)
            {
                // Callers receive a new Exception holding only the message text. The original
                // exception type and its HTTP response are not attached, so callers cannot read
                // the status code from it.
                throw new Exception(ex.Message);
            }
            return responce;
        }

        /// <summary>
        /// Liest eine Gruppe
        /// </summary>
        /// <param name="url"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetConfigDevices(string url, string name)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // name becomes a single path segment without encoding. A name such as "A/B"
                // therefore addresses "B/config/devices/A/B".
                responce = httpRequest.GetCommand(url + "" + pathConfigDevices + "/" + name);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        /// <summary>
        /// Speichert Gruppen Daten im Backend
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        public void SetConfigDevices(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts the group JSON to the device list path itself, not to a per-name path.
                httpRequest.PostCommand(url + pathConfigDevices, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// löscht eine Gruppe
        /// </summary>
        /// <param name="url"></param>
        /// <param name="name"></param>
        public void DeleteConfigDevices(string url, string name)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The literal builds the same path as pathConfigDevices plus "/" + name, so the
                // DELETE targets the same resource that GetConfigDevices reads.
                httpRequest.DeleteCommand(url + "/config/devices/" + name);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string ResetOperatingHours(string url, string devicename)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The reset is triggered by a GET to
                // "{url}/config/devices/{devicename}/resethours", and the backend's reply text is
                // passed back.
                responce = httpRequest.GetCommand(url + pathConfigDevices + "/" + devicename + "/resethours");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        //**************** config/communication ***************************************************************************
        public void StoreCommProfile(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts the communication profile JSON. Nothing from the response is returned.
                httpRequest.PostCommand(url + pathConfigCommunucation, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //**************** config/timzone ***************************************************************************
        public string GetTimezoneConfiguration(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Returns the backend's current timezone configuration as raw JSON text.
                responce = httpRequest.GetCommand(url + pathConfigTimezone);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        public void SetTimezoneConfiguration(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Writes the timezone configuration by posting json to the same path that
                // GetTimezoneConfiguration reads.
                httpRequest.PostCommand(url + pathConfigTimezone, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public bool PingDevice(string url)
        {
            // Only the host name of url is used. Setting Port to -1 drops any port from the
            // builder, and an unparsable url throws here.
            UriBuilder uriBuilder = new UriBuilder(url)
            {
                Port = -1
            };
            string host = uriBuilder.Uri.Host;

            // Unlike the HTTP methods, this check is not wrapped in try/catch. Ping errors reach
            // the caller with their original exception type.
            Ping pingSender = new Ping();

            // The 32 ASCII characters give a 32-byte echo payload.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);

            // Wait time for 2 second.
            int iPingTO = Convert.ToInt32(ConfigurationManager.AppSettings["pingTimeout"]);
            // A missing pingTimeout setting converts to 0, so a 2000 ms wait is used instead.
            if (iPingTO.Equals(0))
            {
                iPingTO = 2000;
            }
            PingReply reply = pingSender.Send(host, iPingTO, buffer);
            pingSender.Dispose();
            // Any status other than Success, such as TimedOut, yields false.
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }
            return false;
        }

        //**************** Obelisk/control/info ***************************************************************************
        public string GetObeliskControlInfo(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Reads the control info resource and returns its raw text.
                responce = httpRequest.GetCommand(url + pathObeliskControlInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        public void SetObeliskControlInfo(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts json to the control info path. The response is discarded.
                httpRequest.PostCommand(url + pathObeliskControlInfo, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void DeleteObeliskControlInfo(string url)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Removes the control info resource with a DELETE on the same path.
                httpRequest.DeleteCommand(url + pathObeliskControlInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //**************** obelisk/control/profiles ***************************************************************************

        public string GetObeliskControlProfilesList(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Returns the raw list of all stored control profiles.
                responce = httpRequest.GetCommand(url + pathObeliskControlProfiles);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        public string GetObeliskControlProfiles(string url, string name)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The literal equals pathObeliskControlProfiles plus "/" + name, so name picks one
                // profile.
                responce = httpRequest.GetCommand(url + "/obelisk/control/profiles/" + name);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        public void SetObeliskControlProfiles(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts a profile definition. The reply body is dropped.
                httpRequest.PostCommand(url + pathObeliskControlProfiles, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void ActivateObeliskControlProfile(string url, string profilName)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Activation is a GET on
                // "{url}/obelisk/control/profiles/{profilName}/activate/true". For profile "P1",
                // this is "B/obelisk/control/profiles/P1/activate/true". The response text is
                // discarded.
                httpRequest.GetCommand(url + pathObeliskControlProfiles + "/" + profilName + "/" + "activate/" + "true");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void DeactivateObeliskControlProfile(string url, string profilName)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Identical to activation except that the last segment is "false".
                httpRequest.GetCommand(url + pathObeliskControlProfiles + "/" + profilName + "/" + "activate/" + "false");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void DeleteObeliskControlProfiles(string url, string name)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Deletes one profile by appending name to the profiles path.
                httpRequest.DeleteCommand(url + "/obelisk/control/profiles/" + name);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //**************** obelisk/control/programs ***************************************************************************

        public string GetObeliskControlProgramsList(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Returns the raw list of programs.
                responce = httpRequest.GetCommand(url + pathObeliskControlPrograms);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        public void SetObeliskControlPrograms(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts the program JSON to the programs collection path.
                httpRequest.PostCommand(url + pathObeliskControlPrograms, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetObeliskControlProgram(string url, string channelName)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // channelName is used as the program's path segment, for example
                // "B/obelisk/control/programs/K1".
                responce = httpRequest.GetCommand(url + "/obelisk/control/programs/" + channelName);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }
        public void SetObeliskControlProgram(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Sends the same request as SetObeliskControlPrograms, a POST of json to the
                // programs path.
                httpRequest.PostCommand(url + pathObeliskControlPrograms, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //**************** OBELISK/CONTROL/OPERATE ***************************************************************************

        /// <summary>
        /// Befiehlt dem Gerät einen Schaltvorgang auszuführen. Dabei werden 
        /// Programme auf Ausgänge, oder Profile mit dem Verarbeiter(Ausgänge) verbunden.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string GetObeliskControlOperate(string url, string befehl)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // befehl is appended as the last path segment, so the command is carried entirely
                // in the URL of a GET. The backend reply is returned.
                responce = httpRequest.GetCommand(url + pathObeliskControlOperate + "/" + befehl);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        //**************** Testsupport / datetime ***************************************************************************

        public void SetSystemDateTime(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts json to set the device's date and time through the testsupport path.
                httpRequest.PostCommand(url + pathTestsupportDatetime, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        public string GetSystemDateTime(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Reads the device's date and time from the same testsupport path.
                responce = httpRequest.GetCommand(url + pathTestsupportDatetime);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        //**************** testsupport / reset-devices***************************************************************************
        /// <summary>
        /// Setzt die Konfigurations und System-Informations-Datei auf ein Ursprungszustand. 
        /// In der Simulation gleich "new FileInfo" und anschließend schreiben in die Datein 
        /// (Der "FileInfo" enthält die ersten Einträge für die Ini-Dateien in der Simulation (z. B. leere/nicht vorhandene Config-Datei))
        /// </summary>
        public string ResetDevices(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The reset is triggered by a GET, so repeating the call repeats the reset.
                responce = httpRequest.GetCommand(url + pathTestSupportResetDevices);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        //**************** testsupport / delete-profiles( ***************************************************************************
        /// <summary>
        /// Löscht die Profildatein bzw. Dateiname und Eintrag in der Ini-Datei für die Profile
        /// </summary>
        public string DeleteProfiles(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Deletion happens through a GET on the testsupport path, not through an HTTP
                // DELETE.
                responce = httpRequest.GetCommand(url + pathTestSupportDeleteProfiles);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }
        
        //**************** store-zertificates ***************************************************************************
        public void StoreCertificate(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts certificate JSON. No response is returned to the caller.
                httpRequest.PostCommand(url + pathStoreCertificate, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //**************** update-profiles ***************************************************************************
        public void StoreUpdateProfile(string url, string json)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Posts an update profile to the update profiles collection.
                httpRequest.PostCommand(url + pathUpdateProfiles, json);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetUpdateProfiles(string url)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Returns directly from inside the try block. A failure is still rewrapped by the
                // catch below.
                return httpRequest.GetCommand(url + pathUpdateProfiles);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void DeleteUpdateProfile(string url, string name)
        {
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The literal equals pathUpdateProfiles plus "/" + name and deletes that one
                // update profile.
                httpRequest.DeleteCommand(url + "/update/profiles/" + name);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //**************** system/info ***************************************************************************
        public string GetSystemInformation(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // Returns the system information text unparsed.
                responce = httpRequest.GetCommand(url + pathSystemInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }

        //**************** system/devices ***************************************************************************
        public string GetSystemDevices(string url)
        {
            string responce = "";
            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The constant is named patSystemDevices and resolves to "/system/devices". The
                // raw reply is returned.
                responce = httpRequest.GetCommand(url + patSystemDevices);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return responce;
        }
        #endregion
    }
}
