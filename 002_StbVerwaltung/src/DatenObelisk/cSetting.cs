/*
 * Holds device-wide settings (time and date format, first weekday, osterregel, LCD, the
 * Erweiterung flag) together with the soWi and soWiTab objects. It moves them between the OT2
 * "DataS" section and the EEPROM option bytes. SetAdressenEep must run before SetEep or GetEep,
 * and kombination, umschalttag and umschaltzeit travel only through OT2.
 */
using System;

namespace StbVerwaltung.DatenObelisk
{
    public class cSetting
    {
        // ObeliskZeitFormat
        public const int fz24h = 0; // ObeliskZeitFormatStd24
        public const int fz12h = 1; // ObeliskZeitFormatStd12

        // ObeliskDatumFormat
        public const int fdTTMMJJJJ = 0; // ObeliskDatumFormatDDMMYYYY
        public const int fdMMTTJJJJ = 1; // ObeliskDatumFormatMMDDYYYY
        public const int fdJJJJMMTT = 2; // ObeliskDatumFormatYYYYMMDD

        // ObeliskOsterRegel
        public const int orStandard = 0; // ObeliskOsterregelStandard
        public const int orOrthodox = 1; // ObeliskOsterregelOrthodox 

        // ObeliskSommerWinter
        public cSoWi soWi = new cSoWi(65536);
        // ObeliskSommerWinterTabelle
        public cSoWiTab soWiTab = new cSoWiTab();

        public int formatZeitDev;
        public int formatDatumDev;
        public int ersterWoTagDev;
        public int osterregel;
        public int lcd;
        public bool erweiterung;
        public int kombination;
        /// <summary>
        /// Defaults of day 6 and 12:00:00, which ReadOT2 keeps when DataS has no UTag or UZeit key.
        /// </summary>
        public int umschalttag = 6;
        public cZeit umschaltzeit = new cZeit(12, 0, 0);
        public UInt32 errorS;

        private int adrOption;
        private int adrKanalOption;

        private const int OffsTJSoWi = 16;
        private const int OffsTJSoWiTabelle = 29;

        private const int OffsFormatZeitDev = 0;
        private const int OffsFormatDatDev = 1;
        private const int OffsLCD = 2;
        private const int OffsErsterWoTagDev = 3;
        private const int OffsOsterRegel = 4;
        private const int OffsOptionRes = 5;

        private const int OffsTJKanalOption = 0;

        private const int OffsErweiterung = 0;

        public cSetting() { }

        private string GetNameS()
        {
            return "DataS";
        }

        /// <summary>
        /// Everything is read only on devices with feature S1. FZe and FDa fall back to fz24h and
        /// fdTTMMJJJJ, while the other keys fall back to their current values. UZeit is stored as
        /// the result of ToSek and turned back with SekToZeit.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypS(1) == true)
            {
                string name = GetNameS();
                formatZeitDev = ini.ReadInteger(name, "FZe", fz24h);
                formatDatumDev = ini.ReadInteger(name, "FDa", fdTTMMJJJJ);
                ersterWoTagDev = ini.ReadInteger(name, "EWo", ersterWoTagDev);
                osterregel = ini.ReadInteger(name, "Osr", osterregel);
                lcd = ini.ReadInteger(name, "LCD", lcd);
                kombination = ini.ReadInteger(name, "Kombi", kombination);
                umschalttag = ini.ReadInteger(name, "UTag", umschalttag);
                umschaltzeit.SekToZeit(ini.ReadInteger(name, "UZeit", umschaltzeit.ToSek()));
                erweiterung = ini.ReadBool(name, "Erw", erweiterung);
                soWi.ReadOT2(ini, konfig);
                soWiTab.ReadOT2(ini, konfig);
            }
        }

        /// <summary>
        /// Writes the same keys as ReadOT2 plus soWi. soWiTab is written only by WriteSoWiTabOT2,
        /// so a full round trip needs both calls.
        /// </summary>
        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypS(1) == true)
            {
                string name = GetNameS();
                fileOT2.WriteInteger(name, "FZe", formatZeitDev);
                fileOT2.WriteInteger(name, "FDa", formatDatumDev);
                soWi.WriteOT2(fileOT2, konfig);
                fileOT2.WriteInteger(name, "EWo", ersterWoTagDev);
                fileOT2.WriteInteger(name, "Osr", osterregel);
                fileOT2.WriteInteger(name, "LCD", lcd);
                fileOT2.WriteInteger(name, "Kombi", kombination);
                fileOT2.WriteInteger(name, "UTag", umschalttag);
                fileOT2.WriteInteger(name, "UZeit", umschaltzeit.ToSek());
                fileOT2.WriteBool(name, "Erw", erweiterung);
            }
        }

        public void WriteSoWiTabOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            soWiTab.WriteOT2(fileOT2, konfig);
        }

        public void SetAdressenEep(cEep eeprom)
        {
            adrOption = eeprom.adrOption;

            soWi.SetAdressenEep(eeprom.adrEinstellungen + OffsTJSoWi);
            soWiTab.SetAdressenEep(eeprom.adrEinstellungen + OffsTJSoWiTabelle);

            // Byte 0 of the program area holds the Erweiterung flag; the option pairs of cKanal
            // start at byte 1.
            adrKanalOption = eeprom.adrProgramme + OffsTJKanalOption;
        }

        /// <summary>
        /// Option block at adrOption: time format, date format, LCD, first weekday and osterregel
        /// in bytes 0 to 4, and byte 5 reserved and written as 0, which GetEep does not read.
        /// </summary>
        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            eeprom.SetByte(adrOption + OffsFormatZeitDev, formatZeitDev);
            eeprom.SetByte(adrOption + OffsFormatDatDev, formatDatumDev);
            eeprom.SetByte(adrOption + OffsLCD, lcd);
            eeprom.SetByte(adrOption + OffsErsterWoTagDev, ersterWoTagDev);
            eeprom.SetByte(adrOption + OffsOsterRegel, osterregel);
            eeprom.SetByte(adrOption + OffsOptionRes, 0);

            soWi.SetEep(eeprom, konfig);
            soWiTab.SetEep(eeprom, konfig);

            // Only type-7 devices have the Erweiterung byte, and GetEep uses the same check.
            if (konfig.ObeliskTyp(7))
            {
                eeprom.SetBool(adrKanalOption + OffsErweiterung, erweiterung);
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            formatZeitDev = eeprom.GetByte(adrOption + OffsFormatZeitDev);
            formatDatumDev = eeprom.GetByte(adrOption + OffsFormatDatDev);
            lcd = eeprom.GetByte(adrOption + OffsLCD);
            ersterWoTagDev = eeprom.GetByte(adrOption + OffsErsterWoTagDev);
            osterregel = eeprom.GetByte(adrOption + OffsOsterRegel);

            soWi.GetEep(eeprom, konfig);
            soWiTab.GetEep(eeprom, konfig);

            if (konfig.ObeliskTyp(7))
            {
                erweiterung = eeprom.GetBool(adrKanalOption + OffsErweiterung);
            }
        }        
    }    
}
