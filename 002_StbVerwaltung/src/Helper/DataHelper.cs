/*
 * Keeps the project tree and the device reports in step. The tree is a Group whose nodes with
 * device set carry deviceData with a serial number, and any node may hold child groups in group.
 * It is loaded from and saved to project.json through JsonFileHandler, while reports come from
 * devices.json as a Devices list. Recursive walks find, collect, update, replace or remove device
 * nodes by serial number. RefreshDevicesStatus marks nodes online or offline from the age of their
 * report, AddNewDevicesToRootGroup appends nodes for unknown reports, and CalculateLicense trims
 * the report list to the licensed count. Walks that change the tree do so in place and return the
 * same root object.
 */
using Newtonsoft.Json;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Message;
using StbVerwaltung.NamespaceLicense;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using StbVerwaltung.Helper;
using StbVerwaltung.Data.DatenStb;

namespace StbVerwaltung.Helper
{
    public class DataHelper
    {
        /// <summary>
        /// Read once per instance. Convert.ToInt32 turns a missing setting into 0, so any report
        /// older than the current second then counts as offline. A non-numeric setting throws when
        /// the helper is constructed.
        /// </summary>
        private long notifierTimeoutInSeconds = Convert.ToInt32(ConfigurationManager.AppSettings["notifierTimeoutInSeconds"]);
        /// <summary>
        /// The handler serializes outside its own try, so serialization errors arrive here, are
        /// logged and give null. File write errors come back from the handler as an error
        /// ResultMessage instead.
        /// </summary>
        public ResultMessage SaveData(Group rootgroup)
        {
            try
            {
                ResultMessage resultMsg = new ResultMessage();
                JsonFileHandler jsonHandler = new JsonFileHandler();
                return jsonHandler.SaveDataStringToJsonFile(rootgroup);
            }
            catch (Exception ex)
            {
                var source = ex.TargetSite;
                var exceptionMessage = ex.Message;
                Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                return null;
            }
        }

        /// <summary>
        /// Lädt das Projekt aus der projekt.json
        /// </summary>
        /// <returns></returns>
        public Group LoadData()
        {
            // Returns null when reading or parsing throws. It also returns null when project.json
            // is empty, since deserializing empty text gives null without an exception.
            try
            {
                Group newRootGroup = new Group();
                JsonFileHandler jsonHandler = new JsonFileHandler();
                return jsonHandler.LoadJsonDataFromFile();
            }
            catch (Exception ex)
            {
                var source = ex.TargetSite;
                var exceptionMessage = ex.Message;
                Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                return null;
            }
        }

        /// <summary>
        /// True when the report was stored; false when the handler or this wrapper caught an error.
        /// </summary>
        public bool AddNewDeviceToJson(StbInfoMessage stbInfo)
        {
            try
            {
                //devices.json filehandler
                JsonFileHandler jsonHandler = new JsonFileHandler();
                return jsonHandler.AddDeviceToJsonIfNotExist(stbInfo);
            }
            catch (Exception ex)
            {
                var source = ex.TargetSite;
                var exceptionMessage = ex.Message;
                Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Depth-first in list order, appends every node with device set to allDevices and returns
        /// that same list; the root passed in is never added itself. A device node that also has
        /// children is both added and descended into. Example: root [A device, G group [B device]]
        /// gives [A, B]. On an exception it returns null, but nodes already appended stay in the
        /// caller's list.
        /// </summary>
        public List<Group> GetAllDevicesFromRootGroupRecursively(Group rootGroup, List<Group> allDevices)
        {
            try
            {
                Group deviceObject = new Group();
                // allDevices is a list of all lowest level devices in the rootGroup    
                List<Group> allDevicesOfGroup = new List<Group>();
                if (rootGroup.group != null)
                {
                    for (int i = 0; i < (rootGroup.group).Count(); i++)
                    {
                        deviceObject = rootGroup.group[i];
                        if (deviceObject.device)
                        {
                            allDevices.Add(deviceObject);
                        }
                        // The recursive call's return value is discarded; the subtree's devices
                        // still land in allDevices because the same list is passed down.
                        if (deviceObject.group != null)
                        {
                            (GetAllDevicesFromRootGroupRecursively(deviceObject, allDevices)).Count();
                        }
                    }
                }
                return allDevices;
            }
            catch (Exception ex)
            {
                var source = ex.TargetSite;
                var exceptionMessage = ex.Message;
                Logger.LogMessage("TargetFunction: " + source + " | ExceptionMsg: " + exceptionMessage, Logger.eLoggingType.ERROR);
                return null;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first device node whose serial matches, or null.
        /// rootGroup.group must not be null, because Count() is called on it without a check and
        /// nothing here catches the exception.
        /// </summary>
        public Group GetDeviceFromRootGroup(Group rootGroup, string serialNo)
        {
            Group deviceObject = new Group();
            Group deviceFromRekursive = new Group();
            for (int i = 0; i < (rootGroup.group).Count(); i++)
            {
                deviceObject = rootGroup.group[i];
                if (deviceObject.device)
                {
                    if (deviceObject.deviceData.SerialNumber == serialNo)
                    {
                        return deviceObject;
                    }
                }
                if (deviceObject.group != null)
                {
                    // A null result means the subtree held no match, so the loop goes on with the
                    // next sibling.
                    deviceFromRekursive = GetDeviceFromRootGroup(deviceObject, serialNo);
                    if (deviceFromRekursive != null && deviceFromRekursive.device)
                    {
                        return deviceFromRekursive;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates devices.json with an empty list if it is missing. Returns null if the file
        /// exists but is empty.
        /// </summary>
        public Devices GetAllDevicesFromDevicesJson()
        {
            //every stb is sending a status message every x seconds wich will be saved into a json file
            //devices.json filehandler
            JsonFileHandler jsonHandler = new JsonFileHandler();
            return jsonHandler.LoadDevicesFromDevicesJson();
        }


        /// <summary>
        /// Updates every device node from the reports: online state, timestamp and IP through
        /// ChangeDeviceInformation, then marks nodes that have no report offline. timeStamp is read
        /// as Unix seconds, the form AddDeviceToJsonIfNotExist stores. Nodes are changed in place.
        /// </summary>
        public void RefreshDevicesStatus(Devices devicesFromDevicesJson, Group rootGroup)
        {
            // An empty project has a null child list, and ChangeDeviceInformation calls Count() on
            // it, so an empty list is put in first.
            if (rootGroup.group == null)
            {
                rootGroup.group = new List<Group>();
            }
            foreach (StbInfoMessage deviceInfo in devicesFromDevicesJson.devices) // Status of every device sending messages to host
            {
                if (deviceInfo.timeStamp != null)
                {
                    // Current Unix time in whole seconds; only the ticks of the 1970 date matter
                    // here, not its kind.
                    var baseTicks = new DateTime(1970, 1, 1).Ticks;
                    long nowInSeconds = (DateTime.UtcNow.Ticks - baseTicks) / TimeSpan.TicksPerSecond; // TimeSpan in Seconds
                    long result = 0L;
                    // A non-numeric timeStamp throws here, and this method does not catch it.
                    result = Convert.ToInt64(deviceInfo.timeStamp);
                    long timeSpanResult = nowInSeconds - result;

                    // The test is strictly greater than. With a timeout of 60 and now 1000: stamp
                    // 930 gives age 70 and the device is offline, while stamp 940 gives exactly 60
                    // and it stays online.
                    if (timeSpanResult > notifierTimeoutInSeconds)
                    {
                        deviceInfo.offline = true;
                        rootGroup = ChangeDeviceInformation(rootGroup, deviceInfo);

                    }
                    else
                    {
                        deviceInfo.offline = false;
                        rootGroup = ChangeDeviceInformation(rootGroup, deviceInfo);
                    }
                }
                else
                {
                    // A report without any timestamp always counts as offline.
                    deviceInfo.offline = true;
                    rootGroup = ChangeDeviceInformation(rootGroup, deviceInfo);
                }

                foreach (Interface interf in deviceInfo.interfaces)
                {
                    IPAddress deviceIpAddress;
                    // Only the first address of eth0 is taken, and only an IPv4 address other than
                    // loopback. An interface with an empty address list is skipped.
                    if (interf.name == "eth0" && interf.addresses.Count > 0 && IPAddress.TryParse(interf.addresses[0], out deviceIpAddress) && deviceIpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && deviceIpAddress.ToString() != "127.0.0.1")
                    {
                        // ChangeDeviceInformation reads the node's IP from the first address of
                        // the report's second interface, so eth0's address is copied into that
                        // slot and the report is pushed again. The report needs at least two
                        // interfaces, with an address in the second, or this throws.
                        deviceInfo.interfaces[1].addresses[0] = interf.addresses[0];
                        rootGroup = ChangeDeviceInformation(rootGroup, deviceInfo);
                    }
                }
            }
            List<Group> deviceListFromRootGroup = new List<Group>();
            Devices DeviceListFromNotifierTmp = new Devices();
            // Flattens the tree so each device node can be checked against the report list.
            deviceListFromRootGroup = GetAllDevicesFromRootGroupRecursively(rootGroup, deviceListFromRootGroup);
            foreach (Group device in deviceListFromRootGroup)
            {
                string serialNumber = device.deviceData.SerialNumber;
                // Nodes whose serial has no report at all are set offline and lose their
                // timestamp; their deviceData must not be null.
                if (!checkIfDeviceIsInDevicesJson(serialNumber, devicesFromDevicesJson))
                {
                    device.deviceData.Offline = true;
                    device.deviceData.TimeStamp = null;
                }
            }
        }

        /// <summary>
        /// Reloads devices.json and copies only the timestamp of the report matching this node's
        /// serial; Offline and IP are left as they are. With no match the node comes back
        /// unchanged; with several matches the last one wins.
        /// </summary>
        public Group RefreshDeviceStatus(Group deviceObj)
        {
            JsonFileHandler jsonHandler = new JsonFileHandler();
            Devices devicesFromDevicesJson = new Devices();
            devicesFromDevicesJson = jsonHandler.LoadDevicesFromDevicesJson();
            foreach (StbInfoMessage deviceInfo in devicesFromDevicesJson.devices) // Status of every device sending messages to host
            {
                if (deviceObj.deviceData.SerialNumber == deviceInfo.serialNo) // if SeriaNo in Notifier.Json == SeriaNo from Rest-Call
                {
                    deviceObj.deviceData.TimeStamp = deviceInfo.timeStamp;
                }
            }
            return deviceObj;
        }

        /// <summary>
        /// Linear search by serial number, where two null serials count as equal.
        /// </summary>
        public bool checkIfDeviceIsInDevicesJson(string serialNumber, Devices devicesFromDevicesJson)
        {
            foreach (StbInfoMessage deviceInfo in devicesFromDevicesJson.devices)
            {
                if (serialNumber == deviceInfo.serialNo)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Walks the whole tree and updates every device node carrying the report's serial, not
        /// only the first, with its offline flag, timestamp and IP. The IP comes from the first
        /// address of the report's second interface, so a matching report needs at least two
        /// interfaces. Recursive calls change subtrees in place, so their return value is not
        /// needed, and the root passed in is returned.
        /// </summary>
        public Group ChangeDeviceInformation(Group rootGroup, StbInfoMessage deviceInfo)
        {
            Group deviceObject = new Group();
            Group deviceFromRekursive = new Group();
            List<Group> deviceListFromRootGroup = new List<Group>();
            for (int i = 0; i < (rootGroup.group).Count(); i++)
            {
                deviceObject = rootGroup.group[i];
                if (deviceObject.device)
                {
                    if (deviceObject.deviceData.SerialNumber == deviceInfo.serialNo)
                    {
                        rootGroup.group[i].deviceData.Offline = deviceInfo.offline;
                        rootGroup.group[i].deviceData.TimeStamp = deviceInfo.timeStamp;
                        rootGroup.group[i].deviceData.IpAdress = deviceInfo.interfaces[1].addresses[0];
                    }
                }
                if (deviceObject.group != null)
                {
                    ChangeDeviceInformation(deviceObject, deviceInfo);
                }
            }

            return rootGroup;
        }

        /// <summary>
        /// Adds a top-level device node for each report whose serial is not in
        /// deviceListFromRootGroup, which should be the flattened device list of this tree. New
        /// nodes are named from the serial, carry the serial, timestamp and first usable IPv4
        /// address, and are appended to the root's own children. The list is not extended while
        /// adding, so two reports with the same unknown serial produce two nodes.
        /// </summary>
        public Group AddNewDevicesToRootGroup(List<Group> deviceListFromRootGroup, Devices devicesFromDevicesJson, Group rootGroup)
        {
            bool foundInRootGroup = false;
            if (rootGroup.group == null)
            {
                rootGroup.group = new List<Group>();
            }
            // vergleicht RootGroup Notifier.json -> neue Geräte werden zurootGroup hinzugefügt
            foreach (StbInfoMessage notifierDevice in devicesFromDevicesJson.devices)
            {
                // Reset for each report, because the inner loop only ever sets it to true.
                foundInRootGroup = false;
                foreach (Group rootGroupDevice in deviceListFromRootGroup)
                {
                    if (notifierDevice.serialNo == rootGroupDevice.deviceData.SerialNumber)
                    {
                        foundInRootGroup = true;
                    }
                }
                if (!foundInRootGroup)
                {
                    Group newGroup = new Group();
                    newGroup.deviceData = new Stb();
                    bool found = false;
                    newGroup.name = "Neues Gerät " + notifierDevice.serialNo;
                    foreach (var interf in notifierDevice.interfaces)
                    {
                        foreach (string curIpAdress in interf.addresses)
                        {
                            IPAddress deviceIp;
                            if (IPAddress.TryParse(curIpAdress, out deviceIp) && deviceIp.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && deviceIp.ToString() != "127.0.0.1")
                            {
                                newGroup.deviceData.IpAdress = deviceIp.ToString();
                                found = true;
                                break;
                            }
                        }
                        // The inner break only leaves the address loop; this one stops the
                        // interface loop as well.
                        if (found)
                        {
                            break;
                        }
                    }
                    newGroup.deviceData.SerialNumber = notifierDevice.serialNo;
                    newGroup.deviceData.TimeStamp = notifierDevice.timeStamp;
                    newGroup.device = true;
                    // New nodes are leaves with no child list.
                    newGroup.group = null;
                    rootGroup.group.Add(newGroup);
                }
            }
            return rootGroup;
        }

        /// <summary>
        /// Löscht die Devices aus der devices.json
        /// </summary>
        /// <param name="deviceList"></param>
        public bool DeleteDevices(List<Group> deviceList)
        {
            JsonFileHandler jsonHandler = new JsonFileHandler();

            Devices devicesFromDevicesJson = new Devices();
            Devices NewDeviceListFromDevicesJson = new Devices();
            devicesFromDevicesJson = jsonHandler.LoadDevicesFromDevicesJson();
            foreach (Group deviceFromProject in deviceList)
            {
                // Runs backwards so that RemoveAt does not skip the entry that moves into index i.
                // Example: reports [A, B, A] with A deleted: i=2 removes A, i=1 keeps B, i=0
                // removes A, leaving [B]. Every report with a matching serial is removed.
                for (int i = devicesFromDevicesJson.devices.Count - 1; i >= 0; i--)
                {
                    if (deviceFromProject.deviceData.SerialNumber == devicesFromDevicesJson.devices[i].serialNo)
                    {
                        devicesFromDevicesJson.devices.RemoveAt(i);
                    }
                }
            }
            // Rewrites the whole file with the remaining reports and returns the handler's result.
            return jsonHandler.OverwriteDevicesJsonWithNewDeviceList(devicesFromDevicesJson);
            
        }

        /// <summary>
        /// Loads project.json, swaps the given node in for every device with its serial, saves the
        /// whole tree and returns the root group rather than the device.
        /// </summary>
        public Group RefreshDeviceInformationInProjectJson(Group device)
        {
            Group rootGroupFromProjectJson = LoadData(); // aktuelle rootGroup aus project.json
            Group returnDevice = new Group();
            returnDevice = SetDeviceInformationToProjectJsonRecursively(rootGroupFromProjectJson, device);
            SaveData(returnDevice);
            return returnDevice;
        }

        /// <summary>
        /// Replaces each device node whose serial matches with the given object itself, anywhere in
        /// the tree, and returns the root. Recursion goes into the children of the node as it was
        /// read before any swap at that index.
        /// </summary>
        public Group SetDeviceInformationToProjectJsonRecursively(Group rootGroup, Group deviceWithNewDeviceInfo)
        {
            Group deviceObject = new Group();
            Group deviceFromRekursive = new Group();
            List<Group> deviceListFromRootGroup = new List<Group>();
            for (int i = 0; i < (rootGroup.group).Count(); i++)
            {
                deviceObject = rootGroup.group[i];
                if (deviceObject.device)
                {
                    if (deviceWithNewDeviceInfo.deviceData.SerialNumber == deviceObject.deviceData.SerialNumber)
                    {
                        rootGroup.group[i] = deviceWithNewDeviceInfo;
                    }
                }
                if (deviceObject.group != null)
                {
                    SetDeviceInformationToProjectJsonRecursively(deviceObject, deviceWithNewDeviceInfo);
                }
            }

            return rootGroup;
        }


        /// <summary>
        /// Reads project.json from disk on every call and searches it; returns null if no device
        /// has this serial.
        /// </summary>
        public Group GetDeviceBySerialNo(string serialNo)
        {
            Group overallGroup = new Group();
            Group rootGroup = LoadData();
            return GetDeviceFromRootGroup(rootGroup, serialNo);
        }

        /// <summary>
        /// Entfernt die <seealso cref="Group"/> der Seriennummern aus der project.json
        ///
        /// </summary>
        /// <param name="rootGroup">Zu durchsuchende <seealso cref="Group"/></param>
        /// <param name="serialNumbers">Liste der Seriennummer, die entfernt werden sollen</param>
        public Group RemoveDevicesFromRootGroup(Group rootGroup, List<string> serialNumbers)
        {
            // Only the top call can meet a null list here, because recursion only enters nodes
            // that have one.
            if (rootGroup.group == null)
            {
                rootGroup.group = new List<Group>();
            }
            Group deviceObject = new Group();
            List<Group> deviceListFromRootGroup = new List<Group>();
            if (rootGroup.group != null)
            {
                for (int i = 0; i < rootGroup.group.Count(); i++)
                {
                    // Children are cleaned first, so a group node emptied of its devices stays in
                    // the tree with an empty list.
                    if (rootGroup.group[i].group != null)
                    {
                        RemoveDevicesFromRootGroup(rootGroup.group[i], serialNumbers);
                    }
                    if (rootGroup.group[i].device)
                    {
                        foreach (var sno in serialNumbers)
                        {
                            if (rootGroup.group[i].deviceData.SerialNumber == sno)
                            {
                                // Clearing the node before removing it also shows on any other
                                // reference to this same object, such as a flattened device list.
                                rootGroup.group[i].deviceData = null;
                                rootGroup.group[i].device = false;
                                // i-- makes the loop revisit index i, where the next sibling has
                                // moved. Example: [A, B, C] with A removed: A goes at i=0, i
                                // becomes -1, the loop raises it to 0 and B is checked next.
                                // Removing a device node drops its whole subtree.
                                rootGroup.group.RemoveAt(i);
                                i--;
                                break;
                            }
                        }
                    }
                }
            }

            return rootGroup;
        }

        /// <summary>
        /// Sets deviceInfosFromDevicesJson.devices to a new list taken from the Tmp list:
        /// everything when within the licence, only the first AllowedDevices entries when above it,
        /// and nothing when the licence is not valid. The flags on rootGroup report which case
        /// applied, and the first Devices argument is returned.
        /// </summary>
        public Devices CalculateLicense(Group rootGroup, Devices deviceInfosFromDevicesJson, Devices deviceInfosFromDevicesJsonTmp)
        {
            // Both flags start as true and are only cleared below. licenseAllowedDevices and
            // licenseUsedDevices are written only in the over-limit case, so otherwise they keep
            // earlier values.
            rootGroup.license = true;
            rootGroup.licenseValid = true;
            int allowedDevices = LicenseHelper.Instance.AllowedDevices; // estimate amount of devices from license

            if (LicenseHelper.Instance.LicenseValid) // check if license is available
            {
                // Example: with 5 allowed and 8 reports, the first 5 are kept in list order,
                // license is false, allowed is 5 and used is 8. Exactly 5 reports keeps all of
                // them, and license stays true.
                if ((deviceInfosFromDevicesJsonTmp.devices).Count > allowedDevices)  // check if more Devices than allowed by license
                {
                    deviceInfosFromDevicesJson.devices = deviceInfosFromDevicesJsonTmp.devices.GetRange(0, allowedDevices);
                    rootGroup.license = false;
                    rootGroup.licenseAllowedDevices = allowedDevices;
                    rootGroup.licenseUsedDevices = deviceInfosFromDevicesJsonTmp.devices.Count;
                }
                else
                {
                    deviceInfosFromDevicesJson.devices = deviceInfosFromDevicesJsonTmp.devices.GetRange(0, deviceInfosFromDevicesJsonTmp.devices.Count);
                }
            }
            else
            {
                // An empty range yields an empty list rather than null, so callers can still loop
                // over it.
                deviceInfosFromDevicesJson.devices = deviceInfosFromDevicesJsonTmp.devices.GetRange(0, 0);
                rootGroup.licenseValid = false;
            }
            return deviceInfosFromDevicesJson;
        }
    }
}
