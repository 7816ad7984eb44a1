/*
 * Holds the settings of one external input, numbered kNr, and moves them between the text file and
 * device memory. The input is inactive, a push button with one of three button functions, or a
 * switch with its own function. In device memory each input uses a combined function byte plus
 * minute and hour bytes, and a seconds byte on device type 7, inside a 13-byte block per input.
 * SetAdressenEep must run before SetEep or GetEep to place that block.
 */
namespace StbVerwaltung.DatenObelisk
{
    public class cExternInput
    {
        public const int efInaktiv = 0;
        public const int efTaster = 1;
        public const int efSchalter = 2;
        public const int efHand = 0;
        public const int efTimer = 1;
        public const int efTreppenlicht = 2;
        public const int efDauerEin = 0;
        public const int efDauerAus = 1;
        public const int efKanalfreigabe = 2;
        public const int efNurLux = 3;
        public const int efSonder1 = 4;
        public const int efSonder2 = 5;

        private int kNr;
        public int funktionEingang;
        public int funktionSchalter;
        public int funktionTaster;
        public int zustand;
        public int nachschaltbar;
        /// <summary>
        /// Base address of this input's block, which stays zero until SetAdressenEep sets it.
        /// </summary>
        int adrEep = 0;

        const int OffsExternFunktion = 0;
        const int OffsExternZeitMin = 1;
        const int OffsExternZeitStd = 2;
        const int OffsExternZeitSek = 3;
        const int OffsManuellNext = 13;

        /// <summary>
        /// ToSek and SekToZeit keep both times as seconds in the file.
        /// </summary>
        public cZeit timerZeit = new cZeit(0, 1, 0);
        public cZeit treppenlichtZeit = new cZeit(0, 1, 0);

        public cExternInput(int nr)
        {
            kNr = nr;
        }

        string GetNameS()
        {
            return "DataS" + kNr.ToString();
        }

        public void ReadOT2(cIniFile ini)
        {
            // kNr makes the section unique per input, for example DataS3E for input 3.
            string s1 = GetNameS() + "E";
            funktionEingang = ini.ReadInteger(s1, "FE", funktionEingang);
            funktionSchalter = ini.ReadInteger(s1, "FS", funktionSchalter);
            funktionTaster = ini.ReadInteger(s1, "FT", funktionTaster);
            zustand = ini.ReadInteger(s1, "Zu", zustand);
            nachschaltbar = ini.ReadInteger(s1, "Na", nachschaltbar);
            timerZeit.SekToZeit(ini.ReadInteger(s1, "Ti", timerZeit.ToSek()));
            treppenlichtZeit.SekToZeit(ini.ReadInteger(s1, "Tr", treppenlichtZeit.ToSek()));
        }

        /// <summary>
        /// Writes only when konfig.UhrTypS(65280) holds, while ReadOT2 reads without that check.
        /// Keys missing from a file keep the current values.
        /// </summary>
        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypS(65280))
            {
                string s1 = GetNameS() + "E";
                fileOT2.WriteInteger(s1, "FE", funktionEingang);
                fileOT2.WriteInteger(s1, "FS", funktionSchalter);
                fileOT2.WriteInteger(s1, "FT", funktionTaster);
                fileOT2.WriteInteger(s1, "Zu", zustand);
                fileOT2.WriteInteger(s1, "Na", nachschaltbar);
                fileOT2.WriteInteger(s1, "Ti", timerZeit.ToSek());
                fileOT2.WriteInteger(s1, "Tr", treppenlichtZeit.ToSek());
            }
        }

        public void SetAdressenEep(int offset)
        {
            // kNr counts from 1, so input 1 starts at offset itself. Input 3 with offset 100
            // starts at 100 + 2*13 = 126.
            adrEep = offset + ((kNr - 1) * OffsManuellNext);
        }

        /// <summary>
        /// Encodes the function as one byte: 0 for inactive, the button function plus 1 (1 to 3),
        /// or the switch function plus 4 (4 and up). Inputs that are neither timer nor stairway
        /// buttons still write 1 minute and 0 hours.
        /// </summary>
        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            int funktion = 0;
            int zeitStd = 0;
            int zeitMin = 1;
            int zeitSek = 0;
            switch (funktionEingang)
            {
                case efTaster:
                    funktion = funktionTaster + 1;
                    if (funktionTaster == efTimer)
                    {
                        zeitMin = timerZeit.Min;
                        zeitStd = timerZeit.Std;
                        zeitSek = timerZeit.Sek;
                        // Bit 7 of the hour byte carries zustand. Example: a 2 h 30 min timer with
                        // zustand 1 writes hour 130 and minute 30.
                        if (zustand == 1)
                            zeitStd |= 128;
                    }
                    else if (funktionTaster == efTreppenlicht)
                    {
                        zeitMin = treppenlichtZeit.Min;
                        zeitStd = treppenlichtZeit.Std;
                        // The same bit carries nachschaltbar for the stairway timer, which writes
                        // no seconds.
                        if (nachschaltbar == 1)
                            zeitStd |= 128;
                    }
                    break;
                case efSchalter:
                    funktion = funktionSchalter + 4;
                    break;
            }

            eeprom.SetByte(adrEep + OffsExternFunktion, funktion);
            eeprom.SetByte(adrEep + OffsExternZeitMin, zeitMin);
            eeprom.SetByte(adrEep + OffsExternZeitStd, zeitStd);
            // Only device type 7 has a seconds byte.
            if (konfig.ObeliskTyp(7))
                eeprom.SetByte(adrEep + OffsExternZeitSek, zeitSek);
        }

        /// <summary>
        /// Reads only on device types 3, 4 and 7, and otherwise the fields stay as they are. Codes
        /// 1 to 3 decode to button functions and higher codes to switch functions, reversing
        /// SetEep.
        /// </summary>
        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp(3) || konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                int funktion = eeprom.GetByte(adrEep + OffsExternFunktion);
                int zeitMin = eeprom.GetByte(adrEep + OffsExternZeitMin);
                int zeitStd = eeprom.GetByte(adrEep + OffsExternZeitStd);
                // The seconds go into timerZeit even when the input is not a timer.
                if (konfig.ObeliskTyp(7))
                    timerZeit.Sek = eeprom.GetByte(adrEep + OffsExternZeitSek);

                if (funktion == 0)
                {
                    funktionEingang = efInaktiv;
                }
                else if (funktion <= 3)
                {
                    funktionEingang = efTaster;
                    funktionTaster = funktion - 1;
                    if (funktionTaster == efTimer)
                    {
                        timerZeit.Min = zeitMin;
                        // Bit 7 of the hour byte holds the flag; a cleared bit clears zustand or
                        // nachschaltbar.
                        zustand = 0;
                        if ((zeitStd & 128) > 0)
                        {
                            zustand = 1;
                            zeitStd &= ~128;
                        }
                        // Example: hour byte 130 gives zustand 1 and 2 hours.
                        timerZeit.Std = zeitStd;
                    }
                    else if (funktionTaster == efTreppenlicht)
                    {
                        treppenlichtZeit.Min = zeitMin;
                        nachschaltbar = 0;
                        if ((zeitStd & 128) > 0)
                        {
                            nachschaltbar = 1;
                            zeitStd &= ~128;
                        }
                        treppenlichtZeit.Std = zeitStd;
                    }
                }
                else
                {
                    funktionEingang = efSchalter;
                    funktionSchalter = funktion - 4;
                }
            }
        }
    }
}
