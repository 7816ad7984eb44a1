/*
 * Exposes a device's HTTP API as one method per endpoint. Each method builds a URL from the base
 * url, a fixed path and optional name or value segments, sends it through a new HttpRequest with
 * GET, POST or DELETE, and parses the JSON reply with Newtonsoft.Json. Most methods return the raw
 * reply text and hand the parsed object back through an out or ref parameter. POST methods
 * serialize the ref argument as the request body. Errors from sending or parsing are caught and
 * turn the return value and any out or ref object into null. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using static StbServiceTool.StbTypes;
using System.ServiceModel.Description;
using StbVerwaltung;

namespace StbServiceTool
{
    /// <summary>
    /// Holds no instance data, so one instance can serve every endpoint and calls may come in any
    /// order. Endpoint paths start with "/", so url should be the base address without a trailing
    /// slash: a base of "b" gives "b/config/devices", while "b/" gives "b//config/devices".
    /// </summary>
    class Protocol
    {
        #region fields

        /// <summary>
        /// GetControlEmergency and GetControlOperate treat this value as "off": it selects the
        /// "/off" path, and pulseTime is then ignored. Any other value, including other negatives
        /// such as -2, goes into the path as a number.
        /// </summary>
        public const int C_off = -1;

        #endregion fields

        #region methods

        /// <summary>
        /// Sends a GET whose path encodes the requested state for deviceName and returns the device
        /// info parsed from the reply. Value and pulseTime pick one of three URL forms. deviceName
        /// and value are appended as given, and this method does no URL encoding.
        /// </summary>
        public string GetControlEmergency(string url, string deviceName, int value, long pulseTime, out LogicalDeviceInfo o)
        {
            string endpoint = "/control/emergency";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp;
                // Worked case: with deviceName "d", a value of -1 gives url +
                // "/control/emergency/d/off", whatever pulseTime is.
                if (value == C_off)
                {
                    tmp = request.Send(url + endpoint + "/" + deviceName + "/off", method, null);
                }
                else
                {
                    // Only a positive pulseTime adds the query. Value 2 with pulseTime 500 gives
                    // ".../emergency/d/2?pulseTime=500", while a pulseTime of 0 or below gives
                    // ".../emergency/d/2".
                    if (pulseTime > 0)
                    {
                        tmp = request.Send(url + endpoint + "/" + deviceName + "/" + value + "?pulseTime=" + pulseTime, method, null);
                    }
                    else
                    {
                        tmp = request.Send(url + endpoint + "/" + deviceName + "/" + value, method, null);
                    }
                }
                // Parsing sits inside the try. A reply that is not JSON for a LogicalDeviceInfo,
                // or a null reply (DeserializeObject throws on null input), ends in the catch and
                // does not reach the caller as an exception.
                o = JsonConvert.DeserializeObject<LogicalDeviceInfo>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                // Every exception type lands here. The caller sees only null for both the return
                // value and o, with no detail of the cause.
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Uses the same URL rules as GetControlEmergency under "/control/operate". C_off selects
        /// ".../operate/d/off", a positive pulseTime adds "?pulseTime=", and otherwise only the
        /// value segment is appended.
        /// </summary>
        public string GetControlOperate(string url, string deviceName, int value, long pulseTime, out LogicalDeviceInfo o)
        {
            string endpoint = "/control/operate";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp;
                if (value == C_off)
                {
                    tmp = request.Send(url + endpoint + "/" + deviceName + "/off", method, null);
                }
                else
                {
                    if (pulseTime > 0)
                    {
                        tmp = request.Send(url + endpoint + "/" + deviceName + "/" + value + "?pulseTime=" + pulseTime, method, null);
                    }
                    else
                    {
                        tmp = request.Send(url + endpoint + "/" + deviceName + "/" + value, method, null);
                    }
                }
                // The reply is parsed as a single LogicalDeviceInfo, the same type the emergency
                // call returns.
                o = JsonConvert.DeserializeObject<LogicalDeviceInfo>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads the whole device profile list with one GET to the collection path. The reply must
        /// be a JSON array for the list to parse.
        /// </summary>
        public string GetConfigDevices(string url, out List<LogicalDeviceProfile> o)
        {
            string endpoint = "/config/devices";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<LogicalDeviceProfile>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs o as JSON to the collection path. o is ref because it is both the request body and
        /// the result: on success it is replaced by a new object parsed from the reply.
        /// </summary>
        public string SetConfigDevice(string url, ref LogicalDeviceProfile o)
        {
            string endpoint = "/config/devices";
            string method = "POST";

            try
            {
                // Serialization is inside the try, so a profile that cannot be written as JSON
                // also ends in the null result.
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<LogicalDeviceProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                // This overwrites the caller's own variable with null, so a failed save also drops
                // the profile the caller passed in.
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads one profile by appending deviceName as a path segment under "/config/devices", the
        /// same path DeleteConfigDevice uses with DELETE.
        /// </summary>
        public string GetConfigDevice(string url, string deviceName, out LogicalDeviceProfile o)
        {
            string endpoint = "/config/devices";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + deviceName, method, null);
                o = JsonConvert.DeserializeObject<LogicalDeviceProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Uses DELETE on the per-name path. The reply body is parsed as a LogicalDeviceProfile and
        /// handed back in o.
        /// </summary>
        public string DeleteConfigDevice(string url, string deviceName, out LogicalDeviceProfile o)
        {
            string endpoint = "/config/devices";
            string method = "DELETE";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + deviceName, method, null);
                o = JsonConvert.DeserializeObject<LogicalDeviceProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Lists communication profiles from "/config/communication". The reply is parsed as a JSON
        /// array.
        /// </summary>
        public string GetConfigCommunication(string url, out List<CommunicationProfile> o)
        {
            string endpoint = "/config/communication";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<CommunicationProfile>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs o as JSON and replaces it with the parsed reply. As in SetConfigDevice, a failure
        /// sets the caller's variable to null.
        /// </summary>
        public string SetConfigComm(string url, ref CommunicationProfile o)
        {
            string endpoint = "/config/communication";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<CommunicationProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// In this method and in DeleteConfigComm the profile name comes after the out parameter,
        /// unlike the device and control profile methods. Positional calls must follow this order.
        /// </summary>
        public string GetConfigComm(string url, out CommunicationProfile o, string name)
        {
            string endpoint = "/config/communication";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<CommunicationProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Sends DELETE on "/config/communication/" plus name and parses the reply back into a
        /// CommunicationProfile.
        /// </summary>
        public string DeleteConfigComm(string url, out CommunicationProfile o, string name)
        {
            string endpoint = "/config/communication";
            string method = "DELETE";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<CommunicationProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Fetches logbook entries for name, optionally limited by a date range sent as query
        /// parameters. The date strings are inserted exactly as given, so their format is left to
        /// the caller.
        /// </summary>
        public string GetLogbook(string url, string name, out List<LogbookEntry> o, string dateFrom, string dateTo)
        {
            string endpoint = "/logbook";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string paramterString = "";
                // The range is sent only when both ends are present. dateFrom "a" with dateTo "b"
                // gives ".../logbook/n?from=a&to=b". If either one is null, neither is sent and
                // the URL has no query string.
                if (dateFrom != null && dateTo != null)
                {
                    paramterString = "?from=" + dateFrom + "&to=" + dateTo;
                }
                string tmp = request.Send(url + endpoint + "/" + name + paramterString, method, null);
                o = JsonConvert.DeserializeObject<List<LogbookEntry>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Lists control profiles from "/control/profiles" as a JSON array.
        /// </summary>
        public string GetControlProfiles(string url, out List<ControlProfile> o)
        {
            string endpoint = "/control/profiles";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<ControlProfile>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the profile and replaces o with the parsed reply. o becomes null on failure, as
        /// with the other setters.
        /// </summary>
        public string SetControlProfile(string url, ref ControlProfile o)
        {
            string endpoint = "/control/profiles";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<ControlProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads one control profile by name from "/control/profiles/" plus name.
        /// </summary>
        public string GetControlProfile(string url, string name, out ControlProfile o)
        {
            string endpoint = "/control/profiles";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<ControlProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Sends DELETE on the same per-name path as GetControlProfile and parses the reply as a
        /// ControlProfile.
        /// </summary>
        public string DeleteControlProfile(string url, string name, out ControlProfile o)
        {
            string endpoint = "/control/profiles";
            string method = "DELETE";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<ControlProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Switches a profile with a GET to ".../profiles/{name}/activate/true" or
        /// ".../activate/false" and returns the profile parsed from the reply.
        /// </summary>
        public string ActivateControlProfile(string url, string name, out ControlProfile o, bool active)
        {
            string endpoint = "/control/profiles";
            string method = "GET";
            try
            {
                // The flag is spelled out in lowercase because bool.ToString gives "True" or
                // "False".
                string flag = active == true ? "true" : "false";
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name + "/" + "activate" + "/" + flag, method, null);
                o = JsonConvert.DeserializeObject<ControlProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Lists control programs from "/control/programs" as a JSON array.
        /// </summary>
        public string GetControlPrograms(string url, out List<ControlProgram> o)
        {
            string endpoint = "/control/programs";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<ControlProgram>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the program as JSON and replaces o with the parsed reply, or with null on failure.
        /// </summary>
        public string SetControlProgram(string url, ref ControlProgram o)
        {
            string endpoint = "/control/programs";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<ControlProgram>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// deviceName is only the last path segment under "/control/programs", used the same way as
        /// the name in GetControlProfile.
        /// </summary>
        public string GetControlProgram(string url, string deviceName, out ControlProgram o)
        {
            string endpoint = "/control/programs";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + deviceName, method, null);
                o = JsonConvert.DeserializeObject<ControlProgram>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a list of LogicalDeviceInfo from "/system/devices". TestsupportResetDevices parses
        /// the same element type.
        /// </summary>
        public string GetSystemDevices(string url, out List<LogicalDeviceInfo> o)
        {
            string endpoint = "/system/devices";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<LogicalDeviceInfo>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a single SystemInformation object from "/system/info".
        /// </summary>
        public string GetSystemInformation(string url, out SystemInformation o)
        {
            string endpoint = "/system/info";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<SystemInformation>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a SystemDate from "/testsupport/datetime". TestsupportSetDateTime POSTs to the
        /// same path.
        /// </summary>
        public string TestsupportGetDateTime(string url, out SystemDate o)
        {
            string endpoint = "/testsupport/datetime";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<SystemDate>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        public string TestsupportSetDateTime(string url, ref SystemDate o)
        {
            string endpoint = "/testsupport/datetime";
            string method = "POST";
            // Unlike the other setters, serialization runs before the try, so an exception from
            // SerializeObject reaches the caller and does not become a null result. Only sending
            // and parsing are caught.
            string req = JsonConvert.SerializeObject(o);
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<SystemDate>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// The reply is parsed as a JSON array of plain strings, not as typed objects.
        /// </summary>
        public string TestsupportGetLeds(string url, out List<string> o)
        {
            string endpoint = "/testsupport/leds";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<string>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Parses the reply as a JSON array of Relay objects.
        /// </summary>
        public string TestsupportGetRelays(string url, out List<Relay> o)
        {
            string endpoint = "/testsupport/relays";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<Relay>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Uses a GET with no body and returns the device list the reply carries.
        /// </summary>
        public string TestsupportResetDevices(string url, out List<LogicalDeviceInfo> o)
        {
            // On failure o is left null, just as in GetSystemDevices, which parses the same list
            // type.
            string endpoint = "/testsupport/reset-devices";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<LogicalDeviceInfo>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Sends name and value as two path segments: "n" and "v" give ".../trigger-led/n/v".
        /// Nothing is parsed, so the returned text is the only result, and null signals any
        /// failure.
        /// </summary>
        public string TriggerLed(string url, string name, string value)
        {
            string endpoint = "/testsupport/trigger-led";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name + "/" + value, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The int value is written in decimal into the path: 3 gives ".../trigger-relay/n/3".
        /// </summary>
        public string TriggerRelay(string url, string name, int value)
        {
            string endpoint = "/testsupport/trigger-relay";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name + "/" + value, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends echo as a path segment and returns the reply text unchanged. Nothing is parsed, so
        /// any reply counts as success and only null marks failure.
        /// </summary>
        public string TestsupportEcho(string url, string echo)
        {
            string endpoint = "/testsupport/echo";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + echo, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Appends one value for all relays as a single segment: 5 gives ".../trigger-relays/5".
        /// </summary>
        public string TriggerRelays(string url, int value)
        {
            string endpoint = "/testsupport/trigger-relays";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + value, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// A plain GET that needs no argument beyond url. The reply text is returned unparsed.
        /// </summary>
        public string TestsupportDeleteProfiles(string url)
        {
            string endpoint = "/testsupport/delete-profiles";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// level is inserted as a path segment exactly as given. Nothing here checks it against a
        /// set of allowed names.
        /// </summary>
        public string TestsupportSetLogLevel(string url, string level)
        {
            string endpoint = "/testsupport/loglevel";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + level, method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists update profiles from "/update/profiles" as a JSON array.
        /// </summary>
        public string GetUpdateProfiles(string url, out List<UpdateProfile> o)
        {
            string endpoint = "/update/profiles";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<UpdateProfile>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the update profile and replaces o with the parsed reply, or with null on failure.
        /// </summary>
        public string SetUpdateProfile(string url, ref UpdateProfile o)
        {
            string endpoint = "/update/profiles";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<UpdateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads one update profile from "/update/profiles/" plus name.
        /// </summary>
        public string GetUpdateProfile(string url, string name, out UpdateProfile o)
        {
            string endpoint = "/update/profiles";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<UpdateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Sends DELETE on the same per-name path as GetUpdateProfile and parses the reply as an
        /// UpdateProfile.
        /// </summary>
        public string DeleteUpdateProfile(string url, string name, out UpdateProfile o)
        {
            string endpoint = "/update/profiles";
            string method = "DELETE";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + name, method, null);
                o = JsonConvert.DeserializeObject<UpdateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Lists certificate profiles from "/certificates" as a JSON array.
        /// </summary>
        public string GetCertificates(string url, out List<CertificateProfile> o)
        {
            string endpoint = "/certificates";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<List<CertificateProfile>>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Requests "/certificates/generateCert/" plus alias with GET, sends no body, and parses
        /// the reply as a CertificateProfile.
        /// </summary>
        public string GenerateCert(string url, string alias, out CertificateProfile o)
        {
            string endpoint = "/certificates/generateCert";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint + "/" + alias, method, null);
                o = JsonConvert.DeserializeObject<CertificateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// StoreCertificate and UpdateCertificate differ only in path ("/store" vs "/update"). Both
        /// POST o as JSON and replace it with the parsed reply, or with null on failure.
        /// </summary>
        public string StoreCertificate(string url, ref  CertificateProfile o)
        {
            string endpoint = "/certificates/store";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<CertificateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        public string UpdateCertificate(string url, ref CertificateProfile o)
        {
            string endpoint = "/certificates/update";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<CertificateProfile>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a NetworkConfiguration object from "/config/network". SetConfigNetwork POSTs to
        /// the same path.
        /// </summary>
        public string GetConfigNetwork(string url, out NetworkConfiguration o)
        {
            string endpoint = "/config/network";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<NetworkConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the whole NetworkConfiguration and replaces o with the parsed reply. o becomes
        /// null on failure.
        /// </summary>
        public string SetConfigNetwork(string url, ref NetworkConfiguration o)
        {
            string endpoint = "/config/network";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<NetworkConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads an NtpConfiguration object from "/config/ntp".
        /// </summary>
        public string GetConfigNtp(string url, out NtpConfiguration o)
        {
            string endpoint = "/config/ntp";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<NtpConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the NtpConfiguration and replaces o with the parsed reply, or with null on
        /// failure.
        /// </summary>
        public string SetConfigNtp(string url, ref NtpConfiguration o)
        {
            string endpoint = "/config/ntp";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<NtpConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a TimezoneConfiguration object from "/config/timezone".
        /// </summary>
        public string GetConfigTimezone(string url, out TimezoneConfiguration o)
        {
            string endpoint = "/config/timezone";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<TimezoneConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one does not parse the reply. On success o keeps the
        /// object the caller passed and only the text is returned.
        /// </summary>
        public string SetConfigTimezone(string url, ref TimezoneConfiguration o)
        {
            string endpoint = "/config/timezone";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                return tmp;
            }
            catch (Exception ex)
            {
                // This is the only place this method changes o: the caller's variable becomes null
                // only when sending or serializing fails.
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Reads a NotifierConfiguration from "/obelisk/control/notifier".
        /// SetObeliskControlNotifier POSTs to the same path.
        /// </summary>
        public string GetObeliskControlNotifier(string url, out NotifierConfiguration o)
        {
            string endpoint = "/obelisk/control/notifier";
            string method = "GET";
            try
            {
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, null);
                o = JsonConvert.DeserializeObject<NotifierConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// POSTs the notifier settings and replaces o with the parsed reply, or with null on
        /// failure.
        /// </summary>
        public string SetObeliskControlNotifier(string url, ref NotifierConfiguration o)
        {
            string endpoint = "/obelisk/control/notifier";
            string method = "POST";
            try
            {
                string req = JsonConvert.SerializeObject(o);
                HttpRequest request = new HttpRequest();
                string tmp = request.Send(url + endpoint, method, req);
                o = JsonConvert.DeserializeObject<NotifierConfiguration>(tmp);
                return tmp;
            }
            catch (Exception ex)
            {
                o = null;
                return null;
            }
        }

        /// <summary>
        /// Sends DELETE with no body and returns the reply text unparsed. Null signals any failure.
        /// </summary>
        public string DeleteObeliskControlInfo(string url)
        {
            string endpoint = "/obelisk/control/info";
            string method = "DELETE";
            try
            {
                HttpRequest request = new HttpRequest();
                // This URL ends with a slash after "/obelisk/control/info", unlike the other paths
                // here, which end without one.
                string tmp = request.Send(url + endpoint + "/", method, null);
                return tmp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        #endregion methods
    }
}
