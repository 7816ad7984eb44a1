/*
 * Exposes the set-top-box management operations as Web API actions that take JSON and return JSON
 * text. Most actions deserialize the posted body into a Group and then follow one of two paths.
 * One path goes through DataHelper to load, change and save the stored device tree. The other
 * wraps the Group in a ControlStb, or a ControlGroup for several devices, to query or command the
 * device itself. Many device actions first ping the device and return that error result unchanged
 * if it is unreachable. Results are serialized with JavaScriptSerializer; GetDateTime and
 * GetAllCities return plain text instead.
 */
using GeoTimeZone;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StbVerwaltung.Data.DatenStb;
using StbVerwaltung.DatenJson;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Helper;
using StbVerwaltung.Helper.GoogleGeoLocation;
using StbVerwaltung.Message;
using StbVerwaltung.Network;
using StbVerwaltung.Update;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Http;
using System.Web.Script.Serialization;
using System.Web.Script.Services;

namespace StbVerwaltung.Controllers
{
    /// <summary>
    /// The controller has no fields, so actions share nothing in memory. Each request builds its
    /// own DataHelper and ControlStb objects, and only data persisted through DataHelper links one
    /// call to the next.
    /// </summary>
    public class StbDataController : ApiController
    {    
        /// <summary>
        /// Merges newly registered devices into the stored tree, refreshes their status, saves the
        /// tree and returns it. The order matters: new devices must be in the tree before the
        /// status refresh and the save.
        /// </summary>
        [ScriptMethod(ResponseFormat = ResponseFormat.Json, UseHttpGet = true, XmlSerializeString = true), ActionName("getMainData")]
        public string GetMainData()
        {
            Logger.LogMessage("Get main data from webservice...", Logger.eLoggingType.INFO);
            Group group = new Group();
            DataHelper dataHelper = new DataHelper();
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Group> groupList = new List<Group>();
            Devices devicesFromGroupList = new Devices();
            Devices devicesFromJson = new Devices();

            // Starts from the persisted tree; LoadDevices runs the same steps on a tree posted by
            // the client instead.
            group = dataHelper.LoadData();

            // 1) Überprüfen ob Devices im V2 File existieren, welche noch nicht registriert wurden
            groupList = dataHelper.GetAllDevicesFromRootGroupRecursively(group, groupList);
            // The registered devices are read separately from the tree, so CalculateLicense can
            // compare both sources. Its returned Devices object drives both the additions and the
            // status refresh below.
            devicesFromJson = dataHelper.GetAllDevicesFromDevicesJson();
            devicesFromGroupList = dataHelper.CalculateLicense(group, devicesFromGroupList, devicesFromJson);
            group = dataHelper.AddNewDevicesToRootGroup(groupList, devicesFromGroupList, group);
            groupList = new List<Group>();

            // 3) Refreshe Stb stati
            dataHelper.RefreshDevicesStatus(devicesFromGroupList, group);
            // Saving before the reload below means the response shows the tree exactly as stored,
            // not only the in-memory copy.
            dataHelper.SaveData(group);

            group = dataHelper.LoadData();
            
            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(group);
        }

        /// <summary>
        /// Runs the same merge, refresh and save steps as GetMainData, but on the tree posted by
        /// the client. The posted tree therefore replaces the stored one, and the in-memory result
        /// is returned without reloading.
        /// </summary>
        [ScriptMethod(ResponseFormat = ResponseFormat.Json, UseHttpGet = true, XmlSerializeString = true), ActionName("loadDevices")]
        public string LoadDevices(JObject json)
        {
            Logger.LogMessage("Load new dvices.", Logger.eLoggingType.INFO);
            var serializer = new JavaScriptSerializer();
            Group group = new Group();
            group = serializer.Deserialize<Group>(json.ToString());

            DataHelper _dataHelper = new DataHelper();

            List<Group> groupList = new List<Group>();
            Devices devicesFromGroupList = new Devices();
            Devices devicesFromJson = new Devices();

            // 1) Überprüfen ob Devices im V2 File existieren, welche noch nicht registriert wurden
            // Add all devices from DevicesV2.json
            groupList = _dataHelper.GetAllDevicesFromRootGroupRecursively(group, groupList);
            devicesFromJson = _dataHelper.GetAllDevicesFromDevicesJson();
            devicesFromGroupList = _dataHelper.CalculateLicense(group, devicesFromGroupList, devicesFromJson);
            group = _dataHelper.AddNewDevicesToRootGroup(groupList, devicesFromGroupList, group);
            groupList = new List<Group>();

            // 3) Refreshe Stb stati
            _dataHelper.RefreshDevicesStatus(devicesFromGroupList, group);
            // Whatever tree the client sent, with the added devices, becomes the stored structure
            // here.
            _dataHelper.SaveData(group);

            var serialize = new JavaScriptSerializer();
            return serialize.Serialize(group);
        }

        /// <summary>
        /// Deletes the selected devices and then removes them by serial number from the stored
        /// tree. The request must carry a "devices" array. Each entry is deserialized whole as a
        /// Group and must have deviceData, because its SerialNumber is read. The action returns
        /// true whenever no exception is thrown.
        /// </summary>
        [ActionName("deleteDevices")]
        public bool PostDeleteDevices(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            List<Group> selectedGroups = new List<Group>();
            foreach (JToken deviceToken in json["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                Group selectedDevice = serializer.Deserialize<Group>(deviceToken.ToString());

                selectedGroups.Add(selectedDevice);
            }

            List<Group> groupList = new List<Group>();
            Devices devicesFromGroupList = new Devices();
            Group rootGroup = new Group();
            Group rootGroupv2 = new Group();
            DataHelper _datahelper = new DataHelper();
            // DeleteDevices runs before the tree is loaded, so the removal below works on whatever
            // the stored tree holds after that call.
            _datahelper.DeleteDevices(selectedGroups);

            // Delete Devices From Group List

            rootGroup = _datahelper.LoadData();
            List<string> deviceSerialNumberList = new List<string>();

            foreach (Group group in selectedGroups)
            {
                deviceSerialNumberList.Add(group.deviceData.SerialNumber);
            }
            // The tree is matched by serial number rather than by object, because the selected
            // Groups are fresh copies deserialized from the request.
            rootGroup = _datahelper.RemoveDevicesFromRootGroup(rootGroup, deviceSerialNumberList);
            _datahelper.SaveData(rootGroup);

            return true;
        }

        /// <summary>
        /// Replaces the stored tree with the posted structure as it is. The response is the
        /// ResultMessage returned by SaveData, so the client learns whether the save succeeded.
        /// </summary>
        [ActionName("mainStructure")]
        public string PostMainStructure(JObject json)
        {
            var serializer = new JavaScriptSerializer();

            Group group = new Group();
            ResultMessage resultData = new ResultMessage();

            group = serializer.Deserialize<Group>(json.ToString());
            DataHelper helper = new DataHelper();

            resultData = helper.SaveData(group);
         
            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(resultData);
        }

        /// <summary>
        /// Resets the operating hours of one channel on a single device, then reads the device list
        /// back so the client gets the new state. Any exception propagates to the caller, for
        /// example from a missing "channelIndex" or an index beyond logicalDevicesInfo.
        /// </summary>
        [ActionName("resetOperatingHours")]
        public string ResetOperatingHours(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group RootGroup = new Group();
            Group selectedDevice = new Group();

            DataHelper _datahelper = new DataHelper();
            // Only the last entry of "devices" remains in selectedDevice after the loop. With an
            // empty array, selectedDevice stays the empty Group created above.
            foreach (JToken deviceToken in json["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                selectedDevice = serializer.Deserialize<Group>(deviceToken.ToString());
            }
            int selectedChannelIndex = (int)json["channelIndex"];

            // Swaps the client's channel index in pairs before it is used against
            // logicalDevicesInfo: 0 becomes 1, 1 becomes 0, 2 becomes 3 and 3 becomes 2. Any other
            // value, for example 4, passes through unchanged.
            if (selectedChannelIndex == 0)
            {
                selectedChannelIndex = 1;
            }
            else if (selectedChannelIndex == 1)
            {
                selectedChannelIndex = 0;
            }
            else if (selectedChannelIndex == 2)
            {
                selectedChannelIndex = 3;
            }
            else if (selectedChannelIndex == 3)
            {
                selectedChannelIndex = 2;
            }

            ControlStb controlStb = new ControlStb(selectedDevice);
            ResultObj resResetOps = controlStb.ResetOperatingHours(selectedDevice.deviceData.logicalDevicesInfo[selectedChannelIndex].deviceName);

            // The device list is read after the reset so the response reflects it. The reset's own
            // result is passed to AddMessageToExisting together with the list result, which is
            // what gets serialized.
            ResultObj resSystemDevices = controlStb.GetSystemDevices();
            resSystemDevices.AddMessageToExisting(resResetOps, resSystemDevices);

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resSystemDevices);
        }

        /// <summary>
        /// Reads the program currently held by the device and returns ControlStb's result
        /// unchanged. No ping is done first, so an unreachable device shows up only in what
        /// GetProgram reports.
        /// </summary>
        [ActionName("loadOt2ContentFromDevice")]
        public string LoadOt2ContentFromDevice(JObject json)
        {
            ResultObj resultObj = new ResultObj();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Group group = serializer.Deserialize<Group>(json.ToString());

            ControlStb groupDeviceCtrl = new ControlStb(group);

            resultObj =  groupDeviceCtrl.GetProgram();

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resultObj);
        }

        /// <summary>
        /// Receives a registration message from a device and appends it to the registered devices
        /// JSON. A later GetMainData or LoadDevices merges the device into the tree. Nothing is
        /// returned, and the posted body is parsed with Newtonsoft into StbInfoMessage.
        /// </summary>
        [ActionName("deviceDetection")]
        public void PostDeviceDetection(JObject json)
        {
            List<Group> groups = new List<Group>();

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            var data = (StbInfoMessage)Newtonsoft.Json.JsonConvert.DeserializeObject(json.ToString(), typeof(StbInfoMessage));
         
            Logger.LogMessage("Folgendes Gerät wurde erfolgreich registriert: " + data.serialNo , Logger.eLoggingType.INFO);

            DataHelper dataHelper = new DataHelper();

            dataHelper.AddNewDeviceToJson(data);
        }

        /// <summary>
        /// Sends one program file to all listed devices through ControlGroup and returns its list
        /// of results. The file arrives as a Base64 string in "path" and is decoded as UTF-8.
        /// </summary>
        [ActionName("sendList")]
        public string PostSendList(JObject jsonData)
        {
            List<Group> devGroupList = new List<Group>();

            var serializerGroups = new JavaScriptSerializer();

            List<ResultObj> resultObj = new List<ResultObj>();

            string path = "";

            foreach (JToken deviceToken in jsonData["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                Group selectedDevice = serializerGroups.Deserialize<Group>(deviceToken.ToString());
                devGroupList.Add(selectedDevice);
            }
            
            // Scans every key for "path" instead of indexing it directly. If the key is missing,
            // path stays "", which decodes to an empty byte array and yields a single empty line.
            foreach (KeyValuePair<string, JToken> pair in jsonData)
            {
                if ("path" == pair.Key)
                {
                    path = pair.Value.ToString();
                }
            }              

            // Convert.FromBase64String throws FormatException on invalid input, and nothing here
            // catches it.
            var encodedValue = Convert.FromBase64String(path);     
            var decodedFileAsString = Encoding.UTF8.GetString(encodedValue);
            // Only "\r\n" separates lines. Content "A\r\nB" gives ["A", "B"], while "A\nB" stays
            // one element, and a trailing "\r\n" adds a final empty string.
            var lines = decodedFileAsString.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();

            ControlGroup controlStbGroup = new ControlGroup(devGroupList);
            resultObj = controlStbGroup.SendProgram(lines);          

            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(resultObj);                 
        }

        /// <summary>
        /// Reads status, system information, device list, timezone, control info and offsets from
        /// one device into a single result. If the ping fails, only the ping result is returned.
        /// </summary>
        [ActionName("loadDeviceData")]
        public string LoadDeviceData(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group device = new Group();
            Group rootGroup = new Group();
            device = serializer.Deserialize<Group>(json.ToString());
            DataHelper _datahelper = new DataHelper();

            // IMPORTANT
            // Before refreshing the device data from ip, we need to refresh it's status !!! SEE RefreshDevicesStatus()          
            device = _datahelper.RefreshDeviceStatus(device);
            ResultObj resultObj = new ResultObj();
            ControlStb controlStb = new ControlStb(device);

            resultObj = controlStb.PingDevice();
            if (resultObj.globalMsgType.Equals(MType.Error))
            {
                return serializer.Serialize(resultObj);
            }

            resultObj = new ResultObj();
            // From here on, resultObj holds the system information result. Each further query
            // below is passed to AddMessageToExisting together with it, and resultObj is what gets
            // serialized.
            resultObj  = controlStb.GetSystemInformation();
            // We have to load the updated "rootGroup", because of the loadDeviceData() check box, it has to be update with data, which was
            // saved before loaded - HOWEVER, NOT VERY SAFE  !!!
            rootGroup = _datahelper.LoadData();

            // Get Device V2 Data
            device = _datahelper.GetDeviceFromRootGroup(rootGroup, device.deviceData.SerialNumber);

            // The queries run in a fixed order: system devices, timezone, control info, then
            // offsets.
            resultObj.AddMessageToExisting(controlStb.GetSystemDevices(), resultObj);

            resultObj.AddMessageToExisting(controlStb.GetTimezoneConfiguration(), resultObj);

            resultObj.AddMessageToExisting(controlStb.GetObeliskControlInfo(), resultObj);

            resultObj.AddMessageToExisting(controlStb.GetOffsets(), resultObj);

            return serializer.Serialize(resultObj);
        }

        /// <summary>
        /// Writes the posted device's information into the stored project data. The response is a
        /// new, empty ResultMessage and does not reflect whether that update succeeded.
        /// </summary>
        [ActionName("setDeviceData")]
        public string SetDeviceData(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            ResultMessage resultData = new ResultMessage();

            Group group = serializer.Deserialize<Group>(json.ToString());          
            DataHelper datahelper = new DataHelper();
            datahelper.LoadData();
            datahelper.RefreshDeviceInformationInProjectJson(group);
           
            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(resultData);
        }

        /// <summary>
        /// Returns the device list read from one device, or the ping error if the device cannot be
        /// reached.
        /// </summary>
        [ActionName("loadLogicalDeviceInformation")]
        public string LoadLogicalDeviceInformation(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            ResultObj resultObj = new ResultObj();

            Group group = serializer.Deserialize<Group>(json.ToString());
            DataHelper datahelper = new DataHelper();
            resultObj = new ResultObj();

            ControlStb controlStb = new ControlStb(group);
            resultObj = controlStb.PingDevice();
            if (resultObj.globalMsgType.Equals(MType.Error))
            {
                return serializer.Serialize(resultObj);
            }

            resultObj = new ResultObj();           
            resultObj = controlStb.GetSystemDevices();
         
            return serializer.Serialize(resultObj);
        }

        /// <summary>
        /// Reads the update profiles from one device. On success the response is the serialized
        /// profile list; on a ping error it is a serialized ResultObj, so the client has to handle
        /// both shapes.
        /// </summary>
        [ActionName("loadUpdateProfiles")]
        public string LoadUpdateProfiles(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            ResultObj resultObj = new ResultObj();

            Group group = serializer.Deserialize<Group>(json.ToString());
            DataHelper datahelper = new DataHelper();
            resultObj = new ResultObj();

            ControlStb controlStb = new ControlStb(group);
            resultObj = controlStb.PingDevice();
            if (resultObj.globalMsgType.Equals(MType.Error))
            {
                return serializer.Serialize(resultObj);
            }

            resultObj = new ResultObj();
            List<UpdateProfile> updateProfiles = controlStb.GetUpdateProfiles();

            return serializer.Serialize(updateProfiles);
        }

        /// <summary>
        /// Resets one device after a successful ping. Success returns a one-element list of
        /// ResultObj, while a ping error returns a single ResultObj object rather than a list.
        /// </summary>
        [ActionName("resetDevice")]
        public string ResetDevice(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            List<ResultObj> resultObjs = new List<ResultObj>();

            Group group = serializer.Deserialize<Group>(json.ToString());
            DataHelper datahelper = new DataHelper();
            ResultObj resultObj;
            ControlStb controlStb = new ControlStb(group);
            resultObj = controlStb.PingDevice();
            if (resultObj.globalMsgType.Equals(MType.Error))
            {
                return serializer.Serialize(resultObj);
            }

            resultObj = new ResultObj();
            resultObj = controlStb.ResetDevice();
            resultObjs.Add(resultObj);

            return serializer.Serialize(resultObjs);
        }

        /// <summary>
        /// Switches the relay of one channel on the last device in "devices", then reads the device
        /// list back for the response.
        /// </summary>
        [ActionName("setDeviceRelayValue")]
        public string SetDeviceRelayValue(JObject json)
        {
            var serializer = new JavaScriptSerializer();

            Group group = new Group();
            Group rootGroup = new Group();

            foreach (JToken deviceToken in json["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                group = serializer.Deserialize<Group>(deviceToken.ToString());
            }

            int selectedChannelIndex = (int)json["channelIndex"];
            // The client sends a zero-based channel index, and SendRelaisStatus receives it
            // one-based: 0 becomes 1, 3 becomes 4.
            selectedChannelIndex = selectedChannelIndex + 1;

            DataHelper _datahelper = new DataHelper();

            ControlStb controlStb = new ControlStb(group);
            ResultObj resRelaisStatus = controlStb.SendRelaisStatus(selectedChannelIndex);

            // Waits half a second before reading the devices back, so the read follows the relay
            // switch.
            System.Threading.Thread.Sleep(500);
            ResultObj resSystemDevices = controlStb.GetSystemDevices();
            resSystemDevices.AddMessageToExisting(resRelaisStatus, resSystemDevices);

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resSystemDevices);
        }

        /// <summary>
        /// Sets the clock on every listed device, one after another.
        /// </summary>
        [ActionName("setDateTime")]
        public string SetDateTime(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group selectedDevice = new Group();
            Group rootGroup = new Group();
            DataHelper _datahelper = new DataHelper();
            ResultObj resultObj = new ResultObj();

            foreach (JToken deviceToken in json["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                Group selectedGroup = serializer.Deserialize<Group>(deviceToken.ToString());

                ControlStb controlStb = new ControlStb(selectedGroup);
                // resultObj is overwritten on each pass, so the response carries the result of the
                // last device only. An empty "devices" array returns the fresh ResultObj created
                // above.
                resultObj = controlStb.SetDateTime(controlStb);
            }

            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(resultObj);
        }

        /// <summary>
        /// Looks up a stored device by serial number, which comes from the request rather than a
        /// JSON body. It pings the device and returns its system time as a plain string, not JSON.
        /// A ping error, by contrast, is returned as a serialized ResultObj.
        /// </summary>
        [ActionName("getDateTime")]
        public string GetDateTime(string serialNo)
        {
            var serializer = new JavaScriptSerializer();
            Group selectedDevice = new Group();
            Group rootGroup = new Group();
            DataHelper _datahelper = new DataHelper();
            ResultObj resultObj = new ResultObj();

            // Get Device V2 Data
            selectedDevice = _datahelper.GetDeviceBySerialNo(serialNo);

            ControlStb controlStb = new ControlStb(selectedDevice);
            resultObj = controlStb.PingDevice();
            if (resultObj.globalMsgType.Equals(MType.Error))
            {
                return serializer.Serialize(resultObj);
            }

            resultObj = new ResultObj();
            resultObj = controlStb.GetDateTime();

            // Relies on GetDateTime filling device.deviceData.systemInformation; if any part of
            // that chain is null, a NullReferenceException is thrown.
            return resultObj.device.deviceData.systemInformation.systemTime;
        }

        /// <summary>
        /// Stores a street address on a device and geocodes it through GeoLocationHelper. The
        /// device is saved and returned only if geocoding yields at least one result; otherwise an
        /// error result is returned. Any exception becomes an error result.
        /// </summary>
        [ActionName("setLocation")]
        public string SetLocation(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            DataHelper dataHelper = new DataHelper();
            Group device = new Group();
            GeoLocationHelper geoLocationHelper = new GeoLocationHelper();
            GeoLocation location = new GeoLocation();
            ResultObj resultObj = new ResultObj();

            JavaScriptSerializer resultSerializer = new JavaScriptSerializer();

            try
            {
                // A missing key casts to null. A missing "streetAndNumber" therefore makes Split
                // throw, and the catch below turns that into an error result.
                string country = (string)json["country"];
                string city = (string)json["city"];
                string streetAndNumber = (string)json["streetAndNumber"];

                // Split with no arguments splits on whitespace. "Main Street 12" gives three
                // words, while a single word fails the length check further down.
                string[] arr = streetAndNumber.Split();

                JToken jDevice = json["device"];

                if (jDevice != null)
                {
                    device = serializer.Deserialize<Group>(jDevice.ToString());
                    if (device.deviceData.Address == null)
                        device.deviceData.Address = new Data.DatenStb.Address();
                    // The address is only changed and geocoded when country, city and
                    // streetAndNumber are all non-empty and there are at least two words. This
                    // leaves room for a street and a number.
                    if (!string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(city)
                        && !string.IsNullOrEmpty(streetAndNumber) && arr.Count() > 1)
                    {
                        device.deviceData.Address.Country = country;
                        device.deviceData.Address.City = city;
                        // The last word is the house number (e.g. "12a"), the words before it the street.
                        device.deviceData.Address.Street = string.Join(" ", arr, 0, arr.Length - 1);
                        device.deviceData.Address.StreetNo = arr[arr.Length - 1];

                        location = geoLocationHelper.GetLongitudeAndLatidudeByAddress(device.deviceData.Address.Country, device.deviceData.Address.City, device.deviceData.Address.Street, device.deviceData.Address.StreetNo);
                        
                    }
                }
                // If the device or the address check above was skipped, location is still the
                // instance created at the start, and this branch depends on what it holds. The
                // stored device is only updated on this success path.
                if (location.results != null && location.results.Count() > 0)
                {
                    dataHelper.RefreshDeviceInformationInProjectJson(device);

                    return resultSerializer.Serialize(device);
                }
                else
                {
                    resultObj.AddMessage(new ResultMessage("No repsonse from google", 0, MType.Error), Logger.eLoggingType.ERROR);
                    return resultSerializer.Serialize(resultObj);
                }

                
            }
            catch (Exception ex)
            {
                resultObj.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                return resultSerializer.Serialize(resultObj);
            }
        }

        /// <summary>
        /// Runs DeviceUpdateHandler.UpdateDevices for each listed device in request order, one at a
        /// time. It returns one ResultObj per device, so the list has as many entries as "devices".
        /// </summary>
        [ActionName("updateDevices")]
        public string UpdateDevices(JObject json)
        {
            var serializer = new JavaScriptSerializer();

            List<Group> groupList = new List<Group>();

            List<ResultObj> resultObj = new List<ResultObj>();

            Group group = new Group();
            
            DataHelper _datahelper = new DataHelper();
            DeviceUpdateHandler deviceUpdateHandler = new DeviceUpdateHandler();
            Group rootGroup = new Group();
            
            foreach (JToken deviceToken in json["devices"])
            {
                dynamic deviceValue = deviceToken["deviceData"];
                Group selectedDevice = serializer.Deserialize<Group>(deviceToken.ToString());             
                
                ControlStb controlStb = new ControlStb(selectedDevice);

                resultObj.Add(deviceUpdateHandler.UpdateDevices(controlStb));
              
            }

            JavaScriptSerializer serialize = new JavaScriptSerializer();
            return serialize.Serialize(resultObj);
        }

        /// <summary>
        /// Returns the cities CSV from the application's assets folder as raw text.
        /// File.ReadAllText throws if the file is missing.
        /// </summary>
        [ActionName("getAllCities")]
        public string GetAllCities()
        {
            var serializer = new JavaScriptSerializer();

            Group group = new Group();

            DataHelper _datahelper = new DataHelper();
            Group rootGroup = new Group();

            return File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/assets/js/cities.csv");           
        }

        /// <summary>
        /// Derives the time zone from the posted latitude and longitude, then writes the timezone
        /// configuration and the control info to the device.
        /// </summary>
        [ActionName("setTimezone")]
        public string SetTimezone(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group group = serializer.Deserialize<Group>(json.ToString());

            DataHelper _datahelper = new DataHelper();
            ResultObj resultObj;
            ControlStb controlStb = new ControlStb(group);

            double latitude = group.deviceData.timezoneConfiguration.latitude;
            double longitude = group.deviceData.timezoneConfiguration.longitude; 

            // GeoTimeZone maps coordinates to an IANA zone id offline; for example, 52.52, 13.40
            // gives "Europe/Berlin".
            var res = TimeZoneLookup.GetTimeZone(latitude, longitude);
            string zoneId = res.Result;

            // The zone id is stored in the posted configuration before SetTimezoneConfiguration is
            // called.
            group.deviceData.timezoneConfiguration.zoneId = zoneId;
            resultObj = controlStb.SetTimezoneConfiguration();

            // The control info is converted to its JSON form and sent together with the timezone.
            // Its result is passed to AddMessageToExisting with the timezone result.
            JObeliskControlInfo obControlInfoResult = new JObeliskControlInfo(group.deviceData.obeliskControlInfo);

            resultObj.AddMessageToExisting(controlStb.SetObeliskControlInfo(obControlInfoResult.Json), resultObj);

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resultObj);
        }

        /// <summary>
        /// Sends the posted control info to the device in its JSON form and returns the device's
        /// result. No ping is done first.
        /// </summary>
        [ActionName("setServiceIntervall")]
        public string SetServiceIntervall(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group group = serializer.Deserialize<Group>(json.ToString());

            DataHelper _datahelper = new DataHelper();
            ResultObj resultObj;
            ControlStb controlStb = new ControlStb(group);

            JObeliskControlInfo obControlInfoResult = new JObeliskControlInfo(group.deviceData.obeliskControlInfo);

            resultObj = controlStb.SetObeliskControlInfo(obControlInfoResult.Json);

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resultObj);
        }

        /// <summary>
        /// Sends the posted offsets to the device by passing the whole deviceData to SetOffsets.
        /// </summary>
        [ActionName("setOffset")]
        public string SetOffset(JObject json)
        {
            var serializer = new JavaScriptSerializer();
            Group group = serializer.Deserialize<Group>(json.ToString());

            DataHelper _datahelper = new DataHelper();
            ControlStb controlStb = new ControlStb(group);

            // Indexing element 0 requires at least one entry in obeliskControlProgramList, each
            // with an astroConfig; otherwise an exception is thrown before anything is sent.
            var morning = group.deviceData.obeliskControlProgramList[0].obeliskControlProgram.astroConfig.offsetMorning;
            var evening = group.deviceData.obeliskControlProgramList[0].obeliskControlProgram.astroConfig.offsetEvening;

            List<JObeliskControlProgram> obeliskControlProgramList = new List<JObeliskControlProgram>(group.deviceData.obeliskControlProgramList);
            ResultObj resultObj = controlStb.SetOffsets(group.deviceData);

            JavaScriptSerializer serialize = new JavaScriptSerializer();

            return serialize.Serialize(resultObj);
        }
    }

}
