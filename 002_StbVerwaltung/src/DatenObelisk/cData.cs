/*
 * cData is the root of one device's data: the configuration, settings, location, favourites, the
 * yearly astro table and the channel array. GetOT2 and SetOT2 move it to and from OT2 text lines,
 * GetEep and SetEep move it to and from an EEPROM image, and GetStbProfiles and GetStbPrograms
 * fill the channels from JSON lists. On each load path the device is set in konfig first, because
 * channel counts and feature checks read from it. Channels are used from index 1 up to anzKanal on
 * the file and JSON paths and up to anzKanalObelisk on the EEPROM paths. Failures come back as
 * eErrorData from GetEep and as exceptions from GetOT2, SetDevice and the JSON methods.
 */
using System;
using System.Collections.Generic;
using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
	public class cData
	{
        eErrorData error;

        public cKonfig Konfig { get => konfig; set => konfig = value; }
        public cSetting Setting { get => setting; set => setting = value; }
        public cLocation Location { get => location; set => location = value; }
        public cFav Fav { get => fav; set => fav = value; }
        public AstroTab AstroTab { get => astroTab; set => astroTab = value; }
        public cKanal [] Kanal { get => kanal; set => kanal = value; }
        public eErrorData Error { get => error; set => error = value; }

        cKonfig konfig = new cKonfig();
        cSetting setting = new cSetting();
        cLocation location = new cLocation();
        cFav fav = new cFav();
        AstroTab astroTab = new AstroTab();
        /// <summary>
        /// The array has KanalMax+1 entries so that channel numbers index it directly. Entry 0 is
        /// created but never visited by the loops below.
        /// </summary>
        cKanal[] kanal = new cKanal[cKanal.KanalMax + 1];

        public cData()
        {
            for (int i = 0; i <= cKanal.KanalMax; i++)
            {
                kanal[i] = new cKanal(i);
            }
        }

        public void SetDevice(int deviceNr)
        {
            // An unknown device number throws before konfig is changed.
            if (!konfig.CheckDevice(deviceNr))
            {
                throw new Exception(cErrorData.GetText(eErrorData.DeviceNr) + " " + deviceNr.ToString());
            }
            konfig.SetDevice(deviceNr);
        }

        public void SetVersion(string version)
        {
            konfig.SetVersion(version);
        }

        public void Expand()
        {
            for (int i = 1; i <= konfig.anzKanal; i++)
            {
                Kanal[i].Expand(konfig);
            }
        }

        public void Reduce()
        {
            for (int i = 1; i <= konfig.anzKanal; i++)
            {
                Kanal[i].Reduce(konfig);
            }
        }

        /// <summary>
        /// Stops at the first channel that differs and returns its message prefixed with "Kanal"
        /// and the channel number. An empty string means every channel matched. compareKanal needs
        /// at least anzKanal+1 entries.
        /// </summary>
        public string Compare(cKanal[] compareKanal)
        {
            string s = "";

            for (int i = 1; i <= konfig.anzKanal; i++)
            {
                s = Kanal[i].Compare(compareKanal[i].Prog);
                if (s != "")
                {
                    s = "Kanal " + i.ToString() + " " + s;
                    return s; 
                }
            }
            return s;
        }

        /// <summary>
        /// Checks the Ident name and company first, then the Info error flag, then the device. Only
        /// after that does it set the device and version in konfig, because every section reader
        /// below decides what to read from konfig. The first failing check decides the result, and
        /// nothing is loaded in that case.
        /// </summary>
        eErrorData ReadOT2(List<string> ot2StringList)
        {
            uint i;
            string section;
            int w;
            eErrorData result = eErrorData.Ok;
            bool fehler;

            cIniFile ini = new cIniFile(ot2StringList);
            string vOL = ini.ReadString("Ident", "VersionOBL", "1");
            string Vers = ini.ReadString("Ident", "Version", "");
            string Name = ini.ReadString("Ident", "Name", "");
            string company = ini.ReadString("Ident", "Company", "");
            // A missing Error key counts as true, so a file without that entry is rejected with
            // FileError.
            fehler = ini.ReadBool("Info", "Error", true);
            if ((Name != "OBELISK top2") || (company != "Zalriza"))
            {
                result = eErrorData.FileIndex;
            }
            else if (fehler)
            {
                result = eErrorData.FileError;
            }
            else
            {
                // A missing Device key gives -1.
                w = ini.ReadInteger("Ident", "Device", -1);
                if (!konfig.CheckDevice(w))
                {
                    result = eErrorData.FileDevice;
                }
                else
                {
                    konfig.SetDevice(w);
                    konfig.SetVersion(Vers);
                    for (i = 1; i <= konfig.anzKanal; i++)
                    {
                        Kanal[i].ReadOT2(ini, konfig);
                    }
                    Location.ReadOT2(ini, konfig);
                    Fav.ReadOT2(ini, konfig);
                    AstroTab.ReadOT2(ini, konfig);
                    Setting.ReadOT2(ini, konfig);
                }
            }
            return result;
        }

        /// <summary>
        /// The Ident values written here match what ReadOT2 checks, and Error is written as false,
        /// so a file produced here passes those checks when it is read back.
        /// </summary>
        void WriteOT2(cFileOT2 fileOT2)
        {
            fileOT2.WriteString("Ident", "Name", "OBELISK top2");
            fileOT2.WriteString("Ident", "Version", "3.8.2.6");
            fileOT2.WriteString("Ident", "Company", "Zalriza");
            fileOT2.WriteString("Ident", "VersionOBL", "1");
            fileOT2.WriteInteger("Ident", "Device", konfig.device);
            fileOT2.WriteString("Ident", "Origin", "STB");
            fileOT2.WriteBool("Info", "Error", false);
            // Channel function sections are written only for clock types that report
            // KanalFunktion.
            if (konfig.UhrTypP((int)cDefinition.tUhrTyp.KanalFunktion))
            {
                for (int k = 1; k <= konfig.anzKanal; k++)
                {
                    Kanal[k].WriteKanalFunktionOT2(fileOT2);
                }
            }
            for (int k = 1; k <= konfig.anzKanal; k++)
            {
                Kanal[k].WriteSZOT2(fileOT2);
            }
            for (int k = 1; k <= konfig.anzKanal; k++)
            {
                Kanal[k].WriteDBOT2(fileOT2);
            }
            for (int k = 1; k <= konfig.anzKanal; k++)
            {
                Kanal[k].WriteAstroOT2(fileOT2, konfig);
            }
            Location.WriteOT2(fileOT2, konfig);
            Fav.WriteOT2(fileOT2, konfig);
            AstroTab.WriteOT2(fileOT2, konfig);
            Setting.WriteOT2(fileOT2, konfig);
            for (int k = 1; k <= konfig.anzKanal; k++)
            {
                Kanal[k].WriteOT2(fileOT2, konfig);
            }
            Setting.WriteSoWiTabOT2(fileOT2, konfig);
            for (int k = 1; k <= konfig.anzKanal; k++)
            {
                Kanal[k].WriteKanalNameOT2(fileOT2, konfig);
            }
        }
        
        public void GetOT2(List<string> ot2StringList)
        {
            // The error is stored in Error before the throw, so a caller that catches the
            // exception can still inspect it.
            Error = ReadOT2(ot2StringList);
            if (Error != eErrorData.Ok)
            {
                throw new Exception(cErrorData.GetText(Error));
            }
        }

        public string SetOT2()
        {
            cFileOT2 fileOT2 = new cFileOT2();

            WriteOT2(fileOT2);
            return fileOT2.ListToString();
        }

        public void Optimize()
        {
            for (uint i = 1; i <= konfig.anzKanal; i++)
            {
                Kanal[i].Optimize(konfig);
            }
        }

        /// <summary>
        /// eeprom.SetAdressen runs first because the component addresses are derived from eeprom
        /// values, as AstroTab does with adrEinstellungen.
        /// </summary>
        void SetAdressenObelisk(cEep eeprom)
        {
            eeprom.SetAdressen();
            Setting.SetAdressenEep(eeprom);
            AstroTab.SetAdressenEep(eeprom);
            Fav.SetAdressenEep(eeprom);
            Location.SetAdressenEep(eeprom);
            for (uint i = 1; i <= konfig.anzKanalObelisk; i++)
            {
                Kanal[i].SetAdressenEep(eeprom);
            }
        }

        /// <summary>
        /// The buffer is cleared first, then all addresses are set, then the header, components and
        /// channels are written, and the checksum comes last so that it covers everything written
        /// before it. SetNextSBAdr is called before the channel loop.
        /// </summary>
        public void SetEep(cEep eeprom)
        {
            eeprom.ClearBuffer();
            SetAdressenObelisk(eeprom);
            eeprom.SetObeliskVar(konfig);
            Setting.SetEep(eeprom, konfig);
            AstroTab.SetEep(eeprom);
            Fav.SetEep(eeprom, konfig);
            Location.SetEep(eeprom, konfig);
            eeprom.SetNextSBAdr(konfig.anzKanalObelisk + 1);
            for (uint i = 1; i <= konfig.anzKanalObelisk; i++)
            {
                Kanal[i].SetEep(eeprom, konfig);
            }
            eeprom.SetLeerbefehle(konfig);
            eeprom.SetCheckSum(konfig);
        }

        /// <summary>
        /// The header is checked first, and the stored device is set before the addresses are
        /// computed because the channel count comes from it. The checksum is verified before any
        /// component is read. Optimize runs only when every step has succeeded.
        /// </summary>
        public eErrorData GetEep(cEep eeprom)
        {
            Error = eeprom.CheckObeliskVar();
            if (Error == eErrorData.Ok)
            {
                int w = eeprom.GetDevice();
                if (!konfig.CheckDevice(w))
                {
                    Error = eErrorData.WrongDevice;
                }
                else
                {
                    konfig.SetDevice(w);
                    SetAdressenObelisk(eeprom);
                    Error = eeprom.CheckCheckSum(konfig);
                    if (Error == eErrorData.Ok)
                    {
                        Setting.GetEep(eeprom, konfig);
                        AstroTab.GetEep(eeprom, konfig);
                        Fav.GetEep(eeprom, konfig);
                        Location.GetEep(eeprom, konfig);
                        for (uint i = 1; i <= konfig.anzKanalObelisk; i++)
                        {
                            Kanal[i].GetEep(eeprom, konfig);
                        }
                    }
                }
            }
            if (Error == eErrorData.Ok)
            {
                Optimize();
            }
            return Error;
        }
        /// <summary>
        /// Each profile name yields a channel number through JTools, and a number outside 1 to
        /// anzKanal throws. Entries handled before the failing one stay applied.
        /// </summary>
        internal void GetStbProfiles(JProgList jProgList)
        {
            for (int i = 0; i < jProgList.jProgList.Count; i++)
            {
                string profileName = jProgList.jProgList[i].obeliskControlProfile.name;

                int kanalNr = JTools.GetNummerKanal(profileName);
                if (kanalNr < 1 || kanalNr > Konfig.anzKanal)
                {
                    throw new Exception(System.Reflection.MethodBase.GetCurrentMethod().Name + " : Kanalnummer außerhalb Bereich " + profileName);
                }
                Kanal[kanalNr].GetStbProfiles(jProgList.jProgList[i].obeliskControlProfile, Konfig);
            }  
        }

        /// <summary>
        /// Same as GetStbProfiles, except that the channel number comes from the program's device
        /// name.
        /// </summary>
        internal void GetStbPrograms(JObeliskControlProgramList jObeliskControlProgramList)
        {
            for (int i = 0; i < jObeliskControlProgramList.jObeliskControlProgramList.Count; i++)
            {
                string deviceName = jObeliskControlProgramList.jObeliskControlProgramList[i].obeliskControlProgram.deviceName;
                int kanalNr = JTools.GetNummerKanal(deviceName);
                if (kanalNr < 1 || kanalNr > Konfig.anzKanal)
                {
                    throw new Exception(System.Reflection.MethodBase.GetCurrentMethod().Name + " : Kanalnummer außerhalb Bereich " + deviceName);
                }
                Kanal[kanalNr].GetStbPrograms(jObeliskControlProgramList.jObeliskControlProgramList[i].obeliskControlProgram);
            }
        }
    }
}
