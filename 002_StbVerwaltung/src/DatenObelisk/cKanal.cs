/*
 * Holds one switching channel of a device: its function (time or astro), its device name, its
 * service and signal settings, and eighteen cProg programs, plus its astro, holiday and
 * external-input parts. The same state moves between three forms. The OT2 ini sections use ReadOT2
 * and the Write*OT2 methods. The device EEPROM image uses SetAdressenEep and then SetEep or
 * GetEep. Imported JSON uses GetStbProfiles and GetStbPrograms. Most of the work is passed down to
 * the parts, and feature checks on cKonfig decide which sections exist. SetAdressenEep must run
 * before SetEep or GetEep, since both use the addresses it computes.
 */
using System;
using System.Reflection;

namespace StbVerwaltung.DatenObelisk
{
    using DatenJson;

    public class cKanal
    {
        // KanalMax = ObeliskMaxKanalAnzahl
        public const uint KanalMax = 8;

        /// <summary>
        /// Byte stride between channel names in the EEPROM. SetAdressenEep places the name of
        /// channel k at 17 + (k-1)*13 past adrProgramme, so the name of channel 2 starts at 30.
        /// </summary>
        public const int KanalNameMaxLengthT = 13;

        public const int kfSZ = 0; // ObeliskKanalFunktionSchaltzeit - Name geändert um Verwechslungen mit Schaltzeit-Objekt zu vermeiden
        public const int kfAstro = 1; // ObeliskKanalFunktionAstro

        private int kNr;
        private int kanalFunktion; // ObeliskKanalFunktionAstro, ObeliskKanalFunktionSchaltzeit
        private string kanalNameDevice = "";
        private cAstro astro;
        /// <summary>
        /// Eighteen slots, indices 0 to PMax+1, and the constructor fills all of them. ReadOT2, the
        /// OT2 writers, Compare and Optimize touch only 0 to PMax; the EEPROM and JSON paths touch
        /// only 0 to konfig.anzSonder.
        /// </summary>
        private cProg[] prog = new cProg[18];
        private cFerien ferien;
        private cExternInput externInput;
        private int service;
        private int signalisierung;
        private int adrService;
        private int adrKanalOption;
        private int adrKanalName;

        /// <summary>
        /// Per-channel service block of 4 bytes per channel starting at 2420, so eight channels
        /// fill 2420 to 2451 and end exactly where OffsTJManuell begins.
        /// </summary>
        private const int OffsTJService = 2420;
        private const int OffsTJManuell = 2452;

        private const int OffsServiceSek = 0;
        private const int OffsServiceStd = 2;
        private const int OffsServiceNext = 4;

        private const int OffsTJKanalOption = 0;

        /// <summary>
        /// The option pair of channel k sits at adrProgramme + (k-1)*2 plus these offsets, so
        /// channel k uses bytes 2k-1 and 2k. Channel 8 ends at 16, just before the name block at
        /// 17, and byte 0 stays free for the Erweiterung flag of cSetting.
        /// </summary>
        private const int OffsKanalFunktion = 1;
        private const int OffsKanalSignal = 2;
        private const int OffsKanalName = 17;

        public int KNr
        {
            get { return kNr; }
            set { kNr = value; }
        }

        public int KanalFunktion
        {
            get { return kanalFunktion; }
            set { kanalFunktion = value; }
        }

        public string KanalNameDevice
        {
            get { return kanalNameDevice; }
            set { kanalNameDevice = value; }
        }

        public cAstro Astro
        {
            get { return astro; }
            set { astro = value; }
        }

        public cProg[] Prog
        {
            get { return prog; }
            set { prog = value; }
        }

        public cFerien Ferien
        {
            get { return ferien; }
            set { ferien = value; }
        }

        public cExternInput ExternInput
        {
            get { return externInput; }
            set { externInput = value; }
        }

        public int Service
        {
            get { return service; }
            set { service = value; }
        }

        public int Signalisierung
        {
            get { return signalisierung; }
            set { signalisierung = value; }
        }

        public cKanal(int nr)
        {
            kNr = nr;
            kanalFunktion = kfSZ;
            // PMax+1 is 17, so every one of the 18 slots gets a program numbered by its index.
            for (int p = 0; p <= cProg.PMax + 1; p++)
            {
                prog[p] = new cProg(p);
            }

            astro = new cAstro(nr);
            ferien = new cFerien(nr);
            externInput = new cExternInput(nr);
        }

        /// <summary>
        /// Under feature 512, gives the last two special programs (anzSonder-1 and anzSonder) one
        /// generated switch time each, with state 1 and state 0. cProg.Expand does this only when
        /// that program has date entries, and then replaces any switch times it had.
        /// </summary>
        public void Expand(cKonfig konfig)
        {
            if (konfig.UhrTypT(512) == true)
            {
                prog[konfig.anzSonder - 1].Expand(0, 1);
                prog[konfig.anzSonder].Expand(0, 0);
            }
        }

        /// <summary>
        /// Clears the switch-time lists of the same two programs that Expand fills, under the same
        /// feature check.
        /// </summary>
        public void Reduce(cKonfig konfig)
        {
            if (konfig.UhrTypT(512) == true)
            {
                prog[konfig.anzSonder - 1].Reduce();
                prog[konfig.anzSonder].Reduce();
            }
        }

        /// <summary>
        /// Compares the switch times of programs 0 to PMax with compareProg by position and returns
        /// the first difference with its program prefixed, e.g. "Prog 3 SZ 1 ...". An empty string
        /// means all matched. compareProg needs at least PMax+1 entries, and date entries are not
        /// compared.
        /// </summary>
        public string Compare(cProg[] compareProg)
        {
            string s = "";
            for (int p = 0; p <= cProg.PMax; p++)
            {
                s = Prog[p].CompareSZ(compareProg[p].Sz);
                if (s != "")
                {
                    s = "Prog " + p.ToString() + " " + s;
                    return s;
                }
            }
            return s;
        }

        /// <summary>
        /// Section names are keyed by channel number, e.g. kNr 3 gives "Data3K", "ChDevice3" and
        /// "DataS3S".
        /// </summary>
        private string GetNameK()
        {
            return "Data" + kNr.ToString() + "K";
        }

        private string GetNameKanalDevice()
        {
            return "ChDevice" + kNr.ToString();
        }

        private string GetNameKanalSetting()
        {
            return "DataS" + kNr.ToString() + "S";
        }

        /// <summary>
        /// Loads the channel from an OT2 ini file, reading each optional section only when its
        /// feature flag is set and passing the current value as the default. Programs 0 to PMax
        /// append their entries to their existing lists, and then the astro, holiday and
        /// external-input parts read their own sections.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            string name;
            if (konfig.UhrTypP((int)cDefinition.tUhrTyp.KanalFunktion) == true)
            {
                name = GetNameK();
                KanalFunktion = ini.ReadInteger(name, "Kf", KanalFunktion);
            }

            if (konfig.UhrTypP(8192) == true)
            {
                name = GetNameKanalDevice();
                // The device name lives in the shared "Projekt" section under key ChDevice<k>, not
                // in a channel section.
                KanalNameDevice = ini.ReadString("Projekt", name, "");
            }

            if (konfig.UhrTypS(1) == true)
            {
                name = GetNameKanalSetting();
                Service = ini.ReadInteger(name, "Se", Service);
                Signalisierung = ini.ReadInteger(name, "Sk", Signalisierung);

            }

            for (int p = 0; p <= cProg.PMax; p++)
            {
                Prog[p].ReadOT2(ini, kNr);
            }

            Astro.ReadOT2(ini, konfig);


            Ferien.ReadOT2(ini);
            ExternInput.ReadOT2(ini);
        }

        /// <summary>
        /// The OT2 writers are split by section (function, switch times, date entries, astro, the
        /// rest, name), so the caller decides their order in the file, while ReadOT2 reads all of
        /// them in one call.
        /// </summary>
        public void WriteKanalFunktionOT2(cFileOT2 fileOT2)
        {
            string name = GetNameK();
            fileOT2.WriteInteger(name, "Kf", KanalFunktion);
        }

        public void WriteSZOT2(cFileOT2 fileOT2)
        {
            for (int p = 0; p <= cProg.PMax; p++)
            {
                Prog[p].WriteSZOT2(fileOT2, kNr);
            }
        }

        public void WriteDBOT2(cFileOT2 fileOT2)
        {
            for (int p = 0; p <= cProg.PMax; p++)
            {
                Prog[p].WriteDBOT2(fileOT2, kNr);
            }
        }

        public void WriteAstroOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            Astro.WriteOT2(fileOT2, konfig);
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            Ferien.WriteOT2(fileOT2, konfig);
            ExternInput.WriteOT2(fileOT2, konfig);

            if (konfig.UhrTypS(1) == true)
            {
                string name = GetNameKanalSetting();
                fileOT2.WriteInteger(name, "Se", Service);
                fileOT2.WriteInteger(name, "Sk", Signalisierung);
            }
        }

        public void WriteKanalNameOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypP(8192) == true)
            {
                string name = GetNameKanalDevice();
                fileOT2.WriteString("Projekt", name, KanalNameDevice);
            }
        }

        public void Optimize(cKonfig konfig)
        {
            for (int p = 0; p <= cProg.PMax; p++)
            {
                Prog[p].Optimize(konfig);
            }
        }

        /// <summary>
        /// Computes the EEPROM addresses of this channel from the bases in eeprom. For kNr 2:
        /// service at adrEinstellungen+2424, options at adrProgramme+2, name at adrProgramme+30.
        /// External input and holidays get the same base, and astro gets the bare settings base.
        /// </summary>
        public void SetAdressenEep(cEep eeprom)
        {
            adrService = eeprom.adrEinstellungen + OffsTJService + (kNr - 1) * 4;

            ExternInput.SetAdressenEep(eeprom.adrEinstellungen + OffsTJManuell);
            Ferien.SetAdressenEep(eeprom.adrEinstellungen + OffsTJManuell);

            Astro.SetAdressenEep(eeprom.adrEinstellungen);

            adrKanalOption = eeprom.adrProgramme + OffsTJKanalOption + (kNr - 1) * 2;
            adrKanalName = eeprom.adrProgramme + OffsTJKanalOption + OffsKanalName + (kNr - 1) * KanalNameMaxLengthT;
        }

        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            ExternInput.SetEep(eeprom, konfig);
            Ferien.SetEep(eeprom);
            Astro.SetEep(eeprom, konfig);

            // Service is split into two words: (Service % 8) * 3600 and Service / 8. For Service
            // 19 that writes 10800 and 2, and GetEep reads back 10800/3600 + 2*8 = 19.
            eeprom.SetWord(adrService + OffsServiceSek, Service % 8 * 3600);
            eeprom.SetWord(adrService + OffsServiceStd, Service / 8);

            // Options and name exist only for channels within anzKanal on type-7 devices; GetEep
            // uses the same check, so both directions touch the same bytes.
            if (kNr <= konfig.anzKanal && konfig.ObeliskTyp(7))
            {
                eeprom.SetByte(adrKanalOption + OffsKanalFunktion, KanalFunktion);
                eeprom.SetByte(adrKanalOption + OffsKanalSignal, Signalisierung);
                eeprom.SetString(adrKanalName, KanalNameDevice);
            }

            // Starts the switch-command list of this channel, then writes programs from anzSonder
            // down to 0, each writing its date entries before its switch times. SetLastAdrLeer
            // closes the list.
            eeprom.SetStart(kNr);

            for (int p = konfig.anzSonder; p >= 0; p -= 1)
            {
                Prog[p].SetEep(eeprom, konfig);
            }

            eeprom.SetLastAdrLeer();
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            ExternInput.GetEep(eeprom, konfig);
            Ferien.GetEep(eeprom, konfig);
            Astro.GetEep(eeprom, konfig);

            Service = eeprom.GetWord(adrService + OffsServiceSek) / 3600;
            Service += eeprom.GetWord(adrService + OffsServiceStd) * 8;
            if (kNr <= konfig.anzKanal && konfig.ObeliskTyp(7))
            {
                KanalFunktion = eeprom.GetByte(adrKanalOption + OffsKanalFunktion);
                Signalisierung = eeprom.GetByte(adrKanalOption + OffsKanalSignal);
                KanalNameDevice = eeprom.GetString(adrKanalName);
            }

            // Positions the reader on the command list of this channel (zero-based). One
            // GetNextSchaltbefehl call is made before the loop and its result is not used. Each
            // further record is routed by its program byte to Prog[p], which must lie in 0 to 17.
            eeprom.SetNextSBAdr(kNr - 1);
            eeprom.GetNextSchaltbefehl();
            while (eeprom.GetNextSchaltbefehl() == true)
            {
                int p = eeprom.GetBufByte(cEep.SbAdrProg);
                Prog[p].GetEep(eeprom);
            }
            eeprom.SetLastAdrLeer();
        }

        /// <summary>
        /// Routes a JSON profile to the program whose number JTools.GetNummerProg takes from the
        /// profile name. Numbers outside 0 to anzSonder throw, with the method name and the profile
        /// name in the message.
        /// </summary>
        internal void GetStbProfiles(
            DatenJson.ObeliskControlProfile obeliskControlProfile,
            cKonfig konfig)
        {
            int nummerProg;
            string programName = obeliskControlProfile.name;

            nummerProg = JTools.GetNummerProg(programName);
            if (nummerProg < 0 || nummerProg > konfig.anzSonder)
                throw new Exception(MethodBase.GetCurrentMethod().Name + " : Programmnummer außerhalb Bereich " + programName);

            this.Prog[nummerProg].GetStbProfil(obeliskControlProfile, konfig);
        }

        internal void GetStbPrograms(
            DatenJson.ObeliskControlProgram obeliskControlProgram)
        {
            // Only TIME and ASTRO map to a channel function; any other value throws and leaves
            // KanalFunktion unchanged.
            if (obeliskControlProgram.programFunction == DatenJson.eProgramFunction.TIME.ToString())
            {
                this.KanalFunktion = kfSZ;
            }
            else if (obeliskControlProgram.programFunction == DatenJson.eProgramFunction.ASTRO.ToString())
            {
                this.KanalFunktion = kfAstro;
            }
            else
            {
                throw new Exception(
                    MethodBase.GetCurrentMethod().Name + " : Kanalfunktion unbekannt " +
                    obeliskControlProgram.programFunction);
            }

            // Astro data is taken only when the JSON carries it; otherwise the existing astro
            // settings stay.
            if (obeliskControlProgram.astroConfig != null)
            {
                this.Astro.GetStbAstroConfig(obeliskControlProgram.astroConfig);
            }
        }
    }
}
