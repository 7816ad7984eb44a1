/*
 * Keeps the project tree in project.json and the device reports in devices.json, both in the
 * application's base directory. Each load first creates a missing file with default content (a
 * root group named "/" without children, or an empty device list) and then parses it with
 * Newtonsoft JsonConvert. Saves serialize with JavaScriptSerializer and overwrite the whole file.
 * The paths and the lock are static, so every instance works on the same files and the same lock.
 */
using Newtonsoft.Json;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Message;
using System;
using System.IO;
using System.Linq;
using System.Text;
using StbVerwaltung.Data.DatenStb;

namespace StbVerwaltung.Helper
{
    public class JsonFileHandler
    {
        private static string mainPath = AppDomain.CurrentDomain.BaseDirectory;
        private static StringBuilder _sb = new StringBuilder(); 
        /// <summary>
        /// Static so that every handler instance contends for one lock; only
        /// AddDeviceToJsonIfNotExist takes it.
        /// </summary>
        private static object _devicesJsonSync = new object();

        static string pathToProjectJson = mainPath + "project.json";
        static string pathToDevicesJson = mainPath + "devices.json";

        /// <summary>
        /// Serialization happens before the try, so its exceptions reach the caller, while file
        /// errors give a ResultMessage of type Error. messageCode is 0 in both outcomes, so only
        /// messageType tells them apart.
        /// </summary>
        public ResultMessage SaveDataStringToJsonFile(Group rootgroup)
        {
            string strResultJson = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(rootgroup);
            ResultMessage resultMsg = new ResultMessage();
            try
            {
                if (!File.Exists(pathToProjectJson))
                {
                    File.Create(pathToProjectJson).Dispose();
                    // Newtonsoft's reader accepts these single-quoted names and strings when the
                    // file is loaded.
                    string json = "{'name':'/','group':null,'deviceData':null,'device':false}";
                    File.WriteAllText(pathToProjectJson, json);
                }
                File.WriteAllText(pathToProjectJson, strResultJson);
                resultMsg.message = "Projekt erfolgreich gespeichert.";
                resultMsg.messageCode = 0;
                resultMsg.messageType = MType.OK;
            }
            catch (Exception)
            {
                resultMsg.message = "Beim Speichern des Projekts ist ein Fehler aufgetreten!";
                resultMsg.messageCode = 0;
                resultMsg.messageType = MType.Error;
            }
            return resultMsg;
        }

        /// <summary>
        /// Returns null rather than throwing when project.json is empty, since deserializing empty
        /// text gives null; malformed JSON throws.
        /// </summary>
        public Group LoadJsonDataFromFile()
        {
            Group rootGroup = new Group();
            if (!File.Exists(pathToProjectJson))
            {
                File.Create(pathToProjectJson).Dispose();
                string json = "{'name':'/','group':null,'deviceData':null,'device':false}";
                File.WriteAllText(pathToProjectJson, json);
            }

            using (StreamReader r = new StreamReader(pathToProjectJson))
            {
                string json = r.ReadToEnd();
                rootGroup = JsonConvert.DeserializeObject<Group>(json);
            }

            return rootGroup;
        }

        /// <summary>
        /// An empty devices.json gives null here, whereas AddDeviceToJsonIfNotExist replaces that
        /// case with an empty list.
        /// </summary>
        public Devices LoadDevicesFromDevicesJson()
        {
            Devices devicesFromDevicesJson = new Devices();
            if (!File.Exists(pathToDevicesJson))
            {
                File.Create(pathToDevicesJson).Dispose();
                string json = "{'devices':[]}";
                File.WriteAllText(pathToDevicesJson, json);
            }
            using (StreamReader r = new StreamReader(pathToDevicesJson))
            {
                string json = r.ReadToEnd();
                devicesFromDevicesJson = JsonConvert.DeserializeObject<Devices>(json);
            }
            return devicesFromDevicesJson;
        }

        /// <summary>
        /// Replaces the file's whole content. Returns true on success; failures throw instead of
        /// returning false.
        /// </summary>
        public bool OverwriteDevicesJsonWithNewDeviceList(Devices devices)
        {
            string strResultJson = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(devices);
            File.WriteAllText(pathToDevicesJson, strResultJson);
            return true;
        }

        

        /// <summary>
        /// Upserts one report: sets the time to now in Unix seconds, updates the eth0 address of a
        /// known serial or appends a new entry. Errors are logged and give false.
        /// </summary>
        public bool AddDeviceToJsonIfNotExist(StbInfoMessage _stbInfoFromNotifier)
        {
            //Reading all contents of file into a string                                
            string jsonFromFile = "";
            bool state = false;
            Devices devicesFromDevicesJson = new Devices();
            Devices devicesFromDevicesJsonNewObject = new Devices();
            long epochTicks;                       //Declare long variable.
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc); //Set epoch start datetime.       
            epochTicks = epochStart.Ticks;              //Ticks property of epoch start datetime.                     
            epochStart = DateTime.UtcNow;               //Get todays date & time in UTC time zone.          
            // Unix time in whole seconds, taken before waiting for the lock; integer division
            // drops fractions, so 15,000,000 ticks after the epoch give 1.
            long timeStampInSeconds = (epochStart.Ticks - epochTicks) / TimeSpan.TicksPerSecond;
            // One report at a time reads, changes and writes the file, so concurrent reports
            // neither overwrite each other nor mix their writes.
            lock (_devicesJsonSync)
            try
            {
                // This try statement is the body of the lock, so the lock covers both catch blocks
                // and is released on every return.
                if (!File.Exists(pathToDevicesJson))
                {
                    File.Create(pathToDevicesJson).Dispose();
                    string jsonDevicesJsonStrEmpty = "{'devices':[]}";
                    File.WriteAllText(pathToDevicesJson, jsonDevicesJsonStrEmpty);
                }
                using (StreamReader fp = new StreamReader(pathToDevicesJson))
                {
                    lock (fp)
                    {
                        jsonFromFile = fp.ReadToEnd();
                        devicesFromDevicesJson = JsonConvert.DeserializeObject<Devices>(jsonFromFile);
                        // DeserializeObject gives null for an empty file; the report then starts a
                        // fresh list instead of failing.
                        if (devicesFromDevicesJson == null)
                        {
                            Logger.LogMessage("devices.json File available but empty...", Logger.eLoggingType.ERROR);
                            devicesFromDevicesJson = JsonConvert.DeserializeObject<Devices>(@"{'devices':[]}");
                        }
                        fp.Close();
                    }
                }
                if (devicesFromDevicesJson.devices.Count() > 0)
                {
                    for (int i = 0; i < devicesFromDevicesJson.devices.Count; i++)
                    {
                        StbInfoMessage device = devicesFromDevicesJson.devices[i];
                        // There is no break, so every stored entry with this serial gets the new
                        // time and address.
                        if (device.serialNo == _stbInfoFromNotifier.serialNo)
                        {
                            // The stored time is when this host handled the report, not a time
                            // sent by the device.
                            device.timeStamp = timeStampInSeconds.ToString();
                            state = true;
                            //update existing device if sending new messages
                            foreach (Interface interf in _stbInfoFromNotifier.interfaces)
                            {
                                System.Net.IPAddress deviceIp;
                                if (interf.name == "eth0" && interf.addresses.Count > 0 && System.Net.IPAddress.TryParse(interf.addresses[0], out deviceIp) && deviceIp.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && deviceIp.ToString() != "127.0.0.1")
                                {
                                    // Only eth0's address is carried into the stored entry's
                                    // second interface, which must exist and already hold an
                                    // address. The stored entry's other fields keep their stored
                                    // values.
                                    device.interfaces[1].addresses[0] = interf.addresses[0];
                                }
                            }
                        }
                    }
                }

                if (!state)
                {
                    // A new device is stored as reported, except that its timestamp is replaced by
                    // the receive time.
                    _stbInfoFromNotifier.timeStamp = timeStampInSeconds.ToString();
                    devicesFromDevicesJson.devices.Add(_stbInfoFromNotifier);
                }

                jsonFromFile = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(devicesFromDevicesJson); // make new/changed jsonstring from HostCacheStbData object (e.g. keep Index)
                try
                {
                    // append false truncates the file, so the new content replaces the old rather
                    // than being added to it.
                    using (StreamWriter sw = new StreamWriter(pathToDevicesJson, false))
                    {
                        lock (sw)
                        {
                            sw.WriteLine(jsonFromFile); // write new/changed string to file (only once! otherwise concatenates it!)
                        }
                        sw.Close();
                    }

                }
                catch (Exception ex)
                {
                    var source = ex.TargetSite;
                    var exceptionMessage = ex.Message;
                    Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                    return false;
                }

            }
            catch (Exception ex)
            {
                var source = ex.TargetSite;
                var exceptionMessage = ex.Message;
                Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                return false;
            }


            return true;
        }
    }
}
