/*
 * Drives one device's HTTP service at the address built in the constructor. Each public method
 * creates a ResultObj bound to the group and a Protokol, sends one or more requests, and turns
 * exceptions into error messages in the response rather than rethrowing them. The private helpers
 * throw, and their callers catch. The class shares stbGroup and url across calls: the timezone,
 * relay target states and control info are read from stbGroup.deviceData, and ResetDevice and
 * SendProgram write control info back into it. SendProgram runs a fixed order of steps: timezone,
 * profile wipe, logical device repair, then per-channel profiles, the DauerEin/DauerAus override
 * profiles and programs, and finally the control info. SendRelaisStatus depends on those override
 * profiles already being on the device.
 */
using StbVerwaltung.Message;
using System;
using System.Collections.Generic;
using StbVerwaltung.DatenStb;
using StbVerwaltung.DatenObelisk;
using StbVerwaltung.DatenJson;
using System.Reflection;
using Newtonsoft.Json;
using StbVerwaltung.Data.DatenStb;
using System.Net.NetworkInformation;
using StbVerwaltung.Helper.LoggerHelper;
using StbVerwaltung.Helper;
using StbVerwaltung.Data.DatenJson;
using JSignRoot = StbServiceTool.StbTypes.CertificateProfile;
using JCommProfile = StbServiceTool.StbTypes.CommunicationProfile;
using JUpdateObelisk = StbVerwaltung.Data.DatenStb.UpdateProfile;
using LogicalDeviceInfo = StbServiceTool.StbTypes.LogicalDeviceInfo;

namespace StbVerwaltung.Network
{
    /// <summary>
    /// Wraps one device group. Every request goes to the same base url, so one instance serves
    /// exactly one device.
    /// </summary>
    public class ControlStb
    {
        /// <summary>
        /// Source of the device data read by the send methods (timezone, relay targets, control
        /// info). ResetDevice and SendProgram also update its control info.
        /// </summary>
        Group stbGroup;
        /// <summary>
        /// Base address passed to every Protokol call. It is fixed at construction, so a later
        /// change to the group's IP address is not picked up by this instance.
        /// </summary>
        string url;

        /// <summary>
        /// Hochladen zum Stb-Web-Service
        /// </summary>
        public ControlStb(Group tempStbGroup)
        {
            stbGroup = tempStbGroup;
            // The host comes from the group's IpAdress and the port is always 8090. No scheme
            // other than plain http is used.
            url = "http://" + stbGroup.deviceData.IpAdress + ":8090";
        }

        /// <summary>
        /// Zurücksetzen der Schaltprofile
        /// </summary>
        public ResultObj ResetDevice()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pReset = new Protokol();
            List<UpdateProfile> upps = new List<UpdateProfile>();
            try
            {
                // Runs the device reset before the profile delete. If either request throws, the
                // catch below returns before any local info is cleared.
                pReset.ResetDevices(url);
                pReset.DeleteProfiles(url);
                // Clears the locally held file name, OT2 version and OT2 content, so the group no
                // longer reports the old file after the reset.
                stbGroup.deviceData.obeliskControlInfo.Filename = "";
                stbGroup.deviceData.obeliskControlInfo.VersionOt2 = "";
                stbGroup.deviceData.obeliskControlInfo.Ot2Content = null;
                // Builds the info sent to the device from the Json text still held locally, then
                // blanks file name and version on that copy. Other fields in the Json are kept as
                // they were.
                JObeliskControlInfo jOICInfo = new JObeliskControlInfo(stbGroup.deviceData.obeliskControlInfo.Json);
                jOICInfo.Filename = "";
                jOICInfo.VersionOt2 = "";
                jOICInfo.ConvertObjectToString(jOICInfo);
                // SetObeliskControlInfo catches its own errors, so a failed write arrives here as
                // messages merged into this response rather than as an exception.
                response.AddMessageToExisting(SetObeliskControlInfo(jOICInfo.ConvertObjectToString(jOICInfo)), response);
            }
            catch (Exception ex)
            {
                // Reached only if the reset, delete or info parsing throws. If the throw comes
                // after the local fields were cleared, they stay cleared.
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.AddMessage(new ResultMessage("Schaltprofile konnten nicht gelöscht werden erfolgreich gelöscht", 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            // The success message is added even when the merged info write reported an error, so
            // callers should check for error messages and not rely on the OK message alone.
            response.AddMessage(new ResultMessage("Schaltprofile wurden erfolgreich gelöscht", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }



        /// <summary>
        /// Löschen der obeliskcontrolprofiles im Stb
        /// </summary>
        private void ClearObeliskControlProfiles()
        {
            // Reads the full list of control profiles on the device and deletes each one by name.
            // An exception partway through leaves the earlier profiles deleted and propagates to
            // SendProgram.
            Protokol pDevice = new Protokol();
            JProgList jProgList = new JProgList(pDevice.GetObeliskControlProfilesList(url));
            foreach (var item in jProgList.jProgList)
            {
                pDevice.DeleteObeliskControlProfiles(url, item.obeliskControlProfile.name);
            }
        }

        /// <summary>
        /// Löscht falsche logische Geräte im Stb und legt fehlende neu an
        /// </summary>
        private void CheckConfigDevices()
        {
            // Makes sure each channel from 1 to 4 has exactly one logical device under its
            // expected name. Misnamed entries are deleted and missing ones are created. Exceptions
            // propagate to the caller.
            Protokol pDevice = new Protokol();
            JLogicalDeviceProfileList jLDPL = new JLogicalDeviceProfileList(pDevice.GetConfigDevicesList(url));
            int nrDevice;
            // Indexed by channel number. Slots 1 to 4 are checked by the create loop below; slot 0
            // can be marked but is never acted on.
            bool[] devices = new bool[5];

            // logische geräte alle init auf false
            for (int i = 0; i <= 4; i++)
            {
                devices[i] = false;
            }
            // alle namen der logischen geräte auf Gültigkeit prüfen
            for (int i = 0; i < jLDPL.jLogicalDeviceProfileList.Count; i++) 
            {
                // Takes the channel number from the first device entry of the profile. A profile
                // with an empty devices list throws here.
                nrDevice = JTools.GetNummerRelais(jLDPL.jLogicalDeviceProfileList[i].logicalDeviceProfile.devices[0]);
                // Keeps an entry only if its name equals the canonical name for its number. For
                // example, an entry whose relay number is 2 but whose name is not GetNameKanal(2)
                // is deleted, slot 2 stays false, and a fresh profile for channel 2 is created
                // below.
                if (jLDPL.jLogicalDeviceProfileList[i].logicalDeviceProfile.deviceName != JTools.GetNameKanal(nrDevice))
                    {
                        pDevice.DeleteConfigDevices(url, jLDPL.jLogicalDeviceProfileList[i].logicalDeviceProfile.deviceName);
                    }
                    else
                    {
                        // A number outside 0 to 4 that passes the name check throws
                        // IndexOutOfRangeException here, which SendProgram reports and stops on.
                        // Two valid entries with the same number both survive.
                        devices[nrDevice] = true;
                    }
            }

            // für jedes fehlende logische gerät wird ein neues geschrieben
          
            for (int i = 1; i <= 4; i++)
            {
                if (devices[i] == false)
                {         
                        pDevice.SetConfigDevices(url, new JLogicalDeviceProfile(i).Json);                     
                }
            }
        }

       

        /// <summary>
        /// Sendet die Zeitzonen-Konfiguration an den Stb
        /// </summary>
        private void SendTimezoneConfiguration()
        {
            Protokol pDevice = new Protokol();
            // Sends the timezone stored on the group, not one read back from the device, so the
            // group must already hold a timezoneConfiguration.
            JTimezoneConfiguration jTC = new JTimezoneConfiguration(stbGroup.deviceData.timezoneConfiguration);
            pDevice.SetTimezoneConfiguration(url, jTC.Json);
        }

        /// <summary>
        /// Überträgt Programmdaten an STB
        /// </summary>
        /// <returns>Rückgabe</returns>
        public ResultObj SendProgram(JData jData)
        {
            // One Protokol instance is used for every request in this method.
            Protokol pDevice = new Protokol();

            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            JObeliskControlInfo jOic;
            try
            {
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            try
            {
                // Each setup step has its own catch that returns at once. A failed timezone write
                // therefore skips the profile wipe, the device check and all profile uploads.
                SendTimezoneConfiguration();
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }

           
            try
            {
                // Deletes every profile on the device before the upload, so profiles that are no
                // longer active in jData do not stay on the device.
                ClearObeliskControlProfiles();
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }

            //Zur Sicherheit werden die logische Geräte eigentlich nicht mehr benötigt
            try
            {
                CheckConfigDevices();
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }

            // Assumes jData holds at least four channels, each with at least four programs. A
            // shorter list throws outside any catch and the exception leaves SendProgram.
            for (int k = 0; k < 4; k++)
            {
                for (int p = 0; p <= 3; p++)
                {
                    // Only active profiles are uploaded. A channel with no active profile gets no
                    // override profiles from this loop either.
                    if (jData.JKanalList[k].jProgList[p].obeliskControlProfile.active == true)
                    {
                        // Senden der Programme an den Stb
                        try
                        {
                            // A failed upload is recorded with the channel and program name, and
                            // the loop continues with the override profiles and later programs.
                            pDevice.SetObeliskControlProfiles(url, jData.JKanalList[k].jProgList[p].Json);
                        }
                        catch (Exception ex)
                        {
                            response.AddMessage(new ResultMessage(MethodBase.GetCurrentMethod().Name + " : " + JTools.GetNameKanalProg(k + 1, p) + " : " + ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                            Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                        }

                        //Senden der Dauerein und Dauer aus Programme an den Stb
                        try
                        {
                            string str;
                            // Both override profiles are created inactive and always apply.
                            // DauerAus carries value 0 at priority 500001 and DauerEin carries
                            // value 1 at priority 500000. SendRelaisStatus later switches between
                            // them by activating one of the two.
                            str = JTools.GetNameKanal(k + 1) + "DauerAus";
                            // These are sent once for each active profile of the channel. With
                            // three active profiles, the same two names are written three times.
                            JProg jProgDauerAus = new JProg("{\"name\":\"" + str + "\",\"priority\":500001,\"active\":false,\"calendars\":[{\"calendarType\":\"ALWAYS\",\"startPoint\":{\"hour\":0},\"endPoint\":{\"hour\":0}}],\"entries\":[{\"type\":\"STANDARD\",\"value\":0,\"time\":0,\"weekDays\":[\"MONDAY\",\"TUESDAY\",\"WEDNESDAY\",\"THURSDAY\",\"FRIDAY\",\"SATURDAY\",\"SUNDAY\"]}]}");
                            pDevice.SetObeliskControlProfiles(url, jProgDauerAus.Json);
                            // The names here come from GetNameKanal, while the program list and
                            // SendRelaisStatus spell them as "Kanal0" plus the number. The three
                            // only refer to the same profiles when GetNameKanal produces that
                            // spelling.
                            str = JTools.GetNameKanal(k + 1) + "DauerEin";
                            JProg jProgDauerEin = new JProg("{\"name\":\"" + str + "\",\"priority\":500000,\"active\":false,\"calendars\":[{\"calendarType\":\"ALWAYS\",\"startPoint\":{\"hour\":0},\"endPoint\":{\"hour\":0}}],\"entries\":[{\"type\":\"STANDARD\",\"value\":1,\"time\":0,\"weekDays\":[\"MONDAY\",\"TUESDAY\",\"WEDNESDAY\",\"THURSDAY\",\"FRIDAY\",\"SATURDAY\",\"SUNDAY\"]}]}");
                            pDevice.SetObeliskControlProfiles(url, jProgDauerEin.Json);
                        }
                        catch (Exception ex)
                        {
                            response.AddMessage(new ResultMessage(MethodBase.GetCurrentMethod().Name + " : " + JTools.GetNameKanalProg(k + 1, p) + " : " + ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                            Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                        }
                    }
                }
                // A program is written only when its list names at least one profile, so a channel
                // with an empty program list sends nothing for its program.
                if (jData.JKanalList[k].jObeliskControlProgram.obeliskControlProgram.profileNames.Count > 0)
                {
                    try
                    {
                        int y = k + 1;
                        // The two override profiles are appended to the caller's program list, so
                        // the device program includes them next to the regular profiles. Each box
                        // gets its own jData, so the names are added once.
                        jData.JKanalList[k].jObeliskControlProgram.obeliskControlProgram.profileNames.Add("Kanal0" + y + "DauerEin");
                        jData.JKanalList[k].jObeliskControlProgram.obeliskControlProgram.profileNames.Add("Kanal0" + y + "DauerAus");
                        // Serializes the whole program object after the two override names were
                        // appended, so the device's program references them too.
                        string jStr = JsonConvert.SerializeObject(jData.JKanalList[k].jObeliskControlProgram.obeliskControlProgram);
                        pDevice.SetObeliskControlPrograms(url, jStr);
                    }
                    catch (Exception ex)
                    {
                        response.AddMessage(new ResultMessage(MethodBase.GetCurrentMethod().Name + " : " + JTools.GetNameKanal(k + 1) + " : " + ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                        Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                    }
                    
                }
            }

            // gibt letzten Status der Ot2-Datei zurück
            try
            {
                // Reads the control info from the device and merges it with locally held values.
                // The file name and content come from the group, while the device type, version
                // and timestamp come from this upload.
                if (stbGroup.deviceData.obeliskControlInfo == null)
                {
                    stbGroup.deviceData.obeliskControlInfo = new JObeliskControlInfo();
                    stbGroup.deviceData.obeliskControlInfo.Json = pDevice.GetObeliskControlInfo(url);
                    // Only this branch treats an empty reply as "no info yet" and starts from an
                    // empty object. In the branch below, an empty or unreadable reply goes
                    // straight to the parser, and any failure is caught below.
                    if (stbGroup.deviceData.obeliskControlInfo.Json == "")
                    {
                        jOic = new JObeliskControlInfo();
                    }
                    else
                    {
                        jOic = new JObeliskControlInfo(stbGroup.deviceData.obeliskControlInfo.Json);
                    }
                }
                else
                {
                    // Overwrites the local Json with the device's current info before the merge,
                    // so fields not set below keep their device values.
                    stbGroup.deviceData.obeliskControlInfo.Json = pDevice.GetObeliskControlInfo(url);
                    jOic = new JObeliskControlInfo(stbGroup.deviceData.obeliskControlInfo.Json);
                }

                jOic.Device = jData.Device.ToString();
                // In the null branch above, the group's info is a fresh object, so file name and
                // content are whatever the parameterless constructor sets.
                jOic.Filename = stbGroup.deviceData.obeliskControlInfo.Filename;
                jOic.Ot2Content = stbGroup.deviceData.obeliskControlInfo.Ot2Content;
                jOic.VersionOt2 = jData.Version;
                // The local wall-clock time is stored as day.month.year hours:minutes:seconds.
                jOic.DateTime_ = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                jOic.Company = "Zalriza";
                
                // This write is the last step. If it fails, the method returns with the error even
                // though all profiles were already uploaded.
                pDevice.SetObeliskControlInfo(url, jOic.ConvertObjectToString(jOic));
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            // Reports success only when no profile, program or info step added a message. Any
            // per-profile error leaves the response holding only error messages.
            if (response.messages.Count == 0)
            {
                response.AddMessage(new ResultMessage("Die ot2-Datei wurde erfolgreich übertragen...", 0, MType.OK), Logger.eLoggingType.INFO);
                return response;
            }
            else
            {
                return response;
            }    
        }

        /// <summary>
        /// Liest Programmdaten von STB
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetProgram()
        {
             ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            
           

            // Collects the device type, programs and profiles read from the device and turns them
            // into OT2 text.
            cData ot2Data = new cData();
            try
            {
                JObeliskControlInfo jObeliskControlInfo = new JObeliskControlInfo(pDevice.GetObeliskControlInfo(url));
                // The device type stored in the control info must convert to an integer, otherwise
                // the catch below is taken.
                ot2Data.SetDevice(Convert.ToInt32(jObeliskControlInfo.Device));
            }
            catch (Exception ex)
            {
                // On an unreadable info or a bad or missing device number the response is replaced
                // by one with source OT2 and no group, and reading stops before any profile is read.
                response = new ResultObj(SourceType.OT2);
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            // Profile einlesen 
            try
            {
                // Both lists are fetched before either is applied, so a failed request leaves
                // ot2Data untouched and no OT2 text is stored.
                JObeliskControlProgramList jOPPL = new JObeliskControlProgramList(pDevice.GetObeliskControlProgramsList(url));
                JProgList jPL = new JProgList(pDevice.GetObeliskControlProfilesList(url));
                // Programs are fed in before profiles, and SetOT2 runs only after both are in.
                ot2Data.GetStbPrograms(jOPPL);
                ot2Data.GetStbProfiles(jPL);
                // The generated OT2 text goes onto the response's device data, not onto the field
                // passed into this instance.
                response.device.deviceData.ot2FileString = ot2Data.SetOT2();
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            // Success is reported only if the profile read added no error.
            if (response.messages.Count == 0) 
            { 
                response.AddMessage(new ResultMessage("Die ot2-Daten wurden erfolgreich gelesen", 0, MType.OK), Logger.eLoggingType.INFO); 
            }
            
            return response;            
        }

        /// <summary>
        /// Liest die Programmliste (Offsets) vom STB
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetOffsets()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();

            ObeliskControlProgram jocp = new ObeliskControlProgram();
            JObeliskControlProgramList jocp_list;
            JObeliskControlInfo jObeliskControlInfo;
            string str;
            try
            {
                // The control info is read and parsed first. A failed request or a failed parse
                // ends the call with globalMsgType Error before the program list is requested. An
                // empty reply is not parsed and does not count as a failure.
                str = pDevice.GetObeliskControlInfo(url);
                if (!string.IsNullOrEmpty(str))
                {
                    jObeliskControlInfo = new JObeliskControlInfo(str);
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                return response;
            }
            cData ot2Data = new cData();
            try
            {
            }
            catch (Exception ex)
            {
                response = new ResultObj(SourceType.OT2);
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            try
            {
                // Reads every program on the device, with its list of profile names, and stores
                // the list on the response's device data. SetOffsets sends the same shape back.
                str = pDevice.GetObeliskControlProgramsList(url);
                jocp_list = new JObeliskControlProgramList(str);
                response.device.deviceData.obeliskControlProgramList = jocp_list.jObeliskControlProgramList;
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            if (response.messages.Count == 0)
            {
                response.AddMessage(new ResultMessage("Die ot2-Daten wurden erfolgreich gelesen", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            return response;
        }

        /// <summary>
        /// Schreibt alle verfügbare Offsets im Stb, die Daten liegen im Stb bereits vor!
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SetOffsets(DatenStb.Stb deviceData)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();

            ObeliskControlProgram tmp = new ObeliskControlProgram();


            //Profile-List in Obelisk setzen
            try
            {
                // Sends each program from the given data one request at a time. The first failure
                // ends the loop, and the programs already sent stay written.
                foreach (JObeliskControlProgram objCont in deviceData.obeliskControlProgramList)
                {
                    // Wraps each program in a new JObeliskControlProgram so its Json form can be
                    // sent.
                    JObeliskControlProgram jocp = new JObeliskControlProgram(objCont.obeliskControlProgram);
                    pDevice.SetObeliskControlProgram(url, jocp.Json);
                }
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            if (response.messages.Count == 0)
            {
                response.AddMessage(new ResultMessage("Die Offsets wurden erfolgreich gesetzt", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            return response;
        }

        /// <summary>
        /// öffnet oder schließt das Relais für Kanal 1 bis 4.
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SendRelaisStatus(int kanalNr)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();

            string strStatus;
            string operatePath;
            try
            {
                // kanalNr is 1-based and indexes relaysStatusTarget at kanalNr - 1. A number
                // outside the array throws here and is reported through the catch. A target of 0
                // forces the relay off, 1 forces it on, and 2 or more hands it back to the
                // programs.
                int statusRelays = stbGroup.deviceData.relaysStatusTarget[kanalNr - 1];                
                // The operate path is the channel name, a slash, and either the forced state or
                // "off". For kanalNr 2 and target 1 the path is GetNameKanal(2) + "/1", and
                // Kanal02DauerEin is activated while Kanal02DauerAus is deactivated.
                operatePath = JTools.GetNameKanal(kanalNr) + "/";
                JObeliskControlProgramList jocp_list = new JObeliskControlProgramList(pDevice.GetObeliskControlProgramsList(url));
                // A negative target also passes this test but matches neither branch below, so no
                // profile changes and the path ends in the negative number.
                if (statusRelays < 2)
                {
                    //Relais Status
                    if (statusRelays == 0)
                    {
                        // The requested override is activated before its counterpart is
                        // deactivated.
                        pDevice.ActivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerAus");
                        pDevice.DeactivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerEin");
                    }
                    else if (statusRelays == 1)
                    {
                        pDevice.ActivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerEin");
                        pDevice.DeactivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerAus");
                    }
                }
                else
                {
                    // Program control: both overrides are deactivated so that the regular profiles
                    // decide the relay state again.
                    pDevice.DeactivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerAus");
                    pDevice.DeactivateObeliskControlProfile(url, "Kanal0" + kanalNr + "DauerEin");
                }

                if (statusRelays < 2)
                {
                    //Relais Status
                    operatePath += statusRelays.ToString();
                }
                else
                {
                    //Programmsteuerung
                    operatePath += "off";
                }

                // Sends the operate request. Its reply is the status text parsed below.
                strStatus = pDevice.GetObeliskControlOperate(url, operatePath);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                return response;
            }
            // Parsed outside the try block, so an unreadable status reply throws out of this
            // method instead of becoming an error message.
            JLogicalDeviceInfo jldi = new JLogicalDeviceInfo(strStatus);
            response.AddMessage(new ResultMessage("Relaisstatus erfolgreich gesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Schreibt ein Zertifikat
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SetCertificate(JSignRoot jsr)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            
            try
            {
                // Zertifikat senden
                string json = JsonConvert.SerializeObject(jsr);
                pDevice.StoreCertificate(url, json);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                return response;
            }
            response.AddMessage(new ResultMessage("Zertifikat erfolgreich gesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Schreibt das Kommunikationsprofil
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SetCommunicationProfile(JCommProfile jcp)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            
            try
            {
                // Kommunikationsprofil senden
                string json = JsonConvert.SerializeObject(jcp);
                // Like SetCertificate, a failure here goes into the response without a debug log
                // entry.
                pDevice.StoreCommProfile(url, json);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                return response;
            }
            response.AddMessage(new ResultMessage("Kommunikationsprofil erfolgreich gesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Liest die Systeminformationen aus der Stb aus
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetSystemInformation()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            
            string systemInformation;
            try
            {
                systemInformation = pDevice.GetSystemInformation(url);
                // The device reply is deserialized into SystemInformation and replaces the one
                // held on the response's device data.
                response.device.deviceData.systemInformation = JsonConvert.DeserializeObject<SystemInformation>(systemInformation);
                // Sorts the firmware components after deserializing. If deserialization yields
                // null, this call throws and is reported as an error with globalMsgType Error.
                response.device.deviceData.systemInformation.sortFwComponents();
                response.AddMessage(new ResultMessage("Systeminformationen erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }

            return response;
        }

        /// <summary>
        /// Pingt den Stb an
        /// (Sondermethode bei diesem Rückgabewert werden die Nachrichten nur im Log gespeichert)
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj PingDevice()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                // An unreachable device and a failed ping both set globalMsgType to Error. Only a
                // true result adds the OK message.
                if (pDevice.PingDevice(url))
                {
                    response.AddMessage(new ResultMessage("Gerät erreichbar.", 0, MType.OK), Logger.eLoggingType.INFO);
                }
                else
                {
                    response.AddMessage(new ResultMessage("Gerät nicht erreichbar.", 0, MType.Error), Logger.eLoggingType.ERROR);
                    response.globalMsgType = MType.Error;
                }
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }

            return response;
        }

        /// <summary>
        /// Setzt die Systemzeit des Stb
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SetDateTime(ControlStb controlStb)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                SystemDate systemDateTime = new SystemDate();
                // Uses the system time and timezone of the controlStb passed in, not of this
                // instance's group. The time is read as the device's local wall time, with T and Z
                // taken as literal characters.
                DateTime systemTime = DateTime.ParseExact(controlStb.stbGroup.deviceData.systemInformation.systemTime, "yyyy-MM-ddTHH:mm:sssZ", System.Globalization.CultureInfo.InvariantCulture);
                // Maps the device's Olson zone id to a Windows TimeZoneInfo, then looks that zone
                // up again by its id. An unknown zone throws and is reported below.
                TimeZoneInfo tZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneHelper.OlsonTimeZoneToTimeZoneInfo(controlStb.stbGroup.deviceData.timezoneConfiguration.zoneId).Id);

                // The offset is taken at the given time, so daylight saving time is included.
                TimeSpan utcOffset = tZoneInfo.GetUtcOffset(systemTime);

                // Converts the local time to UTC by subtracting the offset. For example, 12:00:00
                // local with a +01:00 offset is sent as 11:00:00 followed by Z.
                systemDateTime.systemDate = systemTime.Subtract(utcOffset).ToString("yyyy-MM-ddTHH:mm:ssZ");
                
                string json = JsonConvert.SerializeObject(systemDateTime);
                pDevice.SetSystemDateTime(url, json);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            response.AddMessage(new ResultMessage("Systemzeit erfolgreich gesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);

            return response;
        }

        /// <summary>
        /// Liest die Systemzeit
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetDateTime()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            string systemDateTime;
            SystemDate sytemDate;

            try
            {
                systemDateTime = pDevice.GetSystemDateTime(url);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            // Deserialized outside the try block, so an unreadable reply throws out of this method
            // instead of becoming an error message.
            sytemDate = JsonConvert.DeserializeObject<SystemDate>(systemDateTime);
            // Creates a SystemInformation only when none exists, so an existing one keeps its
            // other fields and only systemTime is replaced.
            if (response.device.deviceData.systemInformation == null)
            {
                response.device.deviceData.systemInformation = new SystemInformation();
            }
            response.device.deviceData.systemInformation.systemTime = sytemDate.systemDate;
            response.AddMessage(new ResultMessage("Systemzeit erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Liest die Zeitzone aus
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetTimezoneConfiguration()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                string timezoneConfiguration = pDevice.GetTimezoneConfiguration(url);
                // Stores the device's timezone on the response's device data.
                // SendTimezoneConfiguration sends whatever is held on stbGroup.deviceData.
                response.device.deviceData.timezoneConfiguration = JsonConvert.DeserializeObject<TimezoneConfiguration>(timezoneConfiguration);
                response.AddMessage(new ResultMessage("Zeitzonen Konfiguration erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            return response;
        }

        /// <summary>
        /// Schreibt die Zeitzonen-Konfiguration
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj SetTimezoneConfiguration()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            try
            {
                // Sends the timezone stored on the group. The OK message is added only if no
                // exception was thrown.
                SendTimezoneConfiguration();
                
                response.AddMessage(new ResultMessage("Zeitzonen Konfiguration erfolgreich geschrieben.", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            catch(Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            return response;
        }

        /// <summary>
        /// Liest die logischen Geräte aus
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetSystemDevices()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                string systemDevices = pDevice.GetSystemDevices(url);
                // The reply is read as a JSON array of logical device info and replaces the list
                // on the response's device data.
                response.device.deviceData.logicalDevicesInfo = JsonConvert.DeserializeObject<List<LogicalDeviceInfo>>(systemDevices);
                response.AddMessage(new ResultMessage("Logische Geräteinformationen erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            return response;
        }

        /// <summary>
        /// Löscht die Betriebsstunden des Relays
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj ResetOperatingHours(string devicename)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                // devicename is passed to the request as it is. Any failure sets globalMsgType to
                // Error.
                pDevice.ResetOperatingHours(url, devicename);
                response.AddMessage(new ResultMessage("Betriebsstunden erfolgreich zurückgesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                response.globalMsgType = MType.Error;
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
            }
            return response;
        }

        /// <summary>
        /// Liest das ObeliskControlInfo (OT2-Informationen) aus
        /// </summary>
        /// <returns>ResultObj</returns>
        public ResultObj GetObeliskControlInfo()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            string obeliskControlInfo;
            JObeliskControlInfo jObeliskControlInfo;
            try
            {
                obeliskControlInfo = pDevice.GetObeliskControlInfo(url);
                // An unreadable info reply becomes an error message like a failed request.
                jObeliskControlInfo = new JObeliskControlInfo(obeliskControlInfo);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }

            // The stored info is replaced only after a successful read and parse. On failure the
            // previous info stays in place.
            response.device.deviceData.obeliskControlInfo = jObeliskControlInfo;
            response.AddMessage(new ResultMessage("ObeliskControlInfo erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);

            return response;
        }

        /// <summary>
        /// Schreibt das ObeliskControlInfo (OT2-Informationen)
        /// </summary>
        /// <returns>ResponseObj</returns>
        public ResultObj SetObeliskControlInfo(string obeliskControlInfo)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                // The string is sent as it is, so the caller must supply complete control info
                // JSON. ResetDevice uses this method to write the cleared info.
                pDevice.SetObeliskControlInfo(url, obeliskControlInfo);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            response.AddMessage(new ResultMessage("ObeliskControlInfo erfolgreich geschrieben.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Setzt ein neues UpdateProfile
        /// </summary>
        /// <returns>ResponseObj</returns>
        public ResultObj SetUpdateProfile(JUpdateObelisk juo)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            try
            {
                // The update profile is serialized with Newtonsoft and sent in a single request.
                string json = JsonConvert.SerializeObject(juo);
                pDevice.StoreUpdateProfile(url, json);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            response.AddMessage(new ResultMessage("Updateprofil erfolgreich gesetzt.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }

        /// <summary>
        /// Get alle vorhanden Updateprofile
        /// </summary>
        /// <returns>Liste der Updateprofile</returns>
        public List<UpdateProfile> GetUpdateProfiles()
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            // On failure this empty list is returned, so the return value alone does not tell a
            // failed read from a device with no update profiles.
            List<UpdateProfile> upl = new List<UpdateProfile>();
            try
            {
                // If the device reply deserializes to null, null is returned instead of a list.
                upl = JsonConvert.DeserializeObject<List<UpdateProfile>>(pDevice.GetUpdateProfiles(url));
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return upl;
            }
            response.AddMessage(new ResultMessage("Vorhandene Updateprofile wurden erfolgreich ausgelesen.", 0, MType.OK), Logger.eLoggingType.INFO);
            return upl;
        }

        /// <summary>
        /// Löscht das Updateprofil mit dem angegebenen Namen
        /// </summary>
        /// <returns>ResponseObj</returns>
        public ResultObj DeleteUpdateProfile(string name)
        {
            ResultObj response = new ResultObj(SourceType.Stb, stbGroup);
            Protokol pDevice = new Protokol();
            UpdateProfile upl = new UpdateProfile();
            try
            {
                // The name is passed to the delete request as it is. Any failure returns with the
                // error message only.
                pDevice.DeleteUpdateProfile(url, name);
            }
            catch (Exception ex)
            {
                response.AddMessage(new ResultMessage(ex.Message, 0, MType.Error), Logger.eLoggingType.ERROR);
                Logger.LogMessage("Exception in class: " + this.GetType().Name + " in Methode: " + LoggerHelper.GetCurrentMethod() + " | Message: " + ex.Message, Logger.eLoggingType.DEBUG);
                return response;
            }
            response.AddMessage(new ResultMessage("Alte Updateprofile wurden erfolgreich gelöscht.", 0, MType.OK), Logger.eLoggingType.INFO);
            return response;
        }


    }
}
