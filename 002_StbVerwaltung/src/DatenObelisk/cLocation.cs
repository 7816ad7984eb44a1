/*
 * Holds a location's laenge, breite, time zone and two check bytes, and moves them between the OT2
 * "DataLoc" section and a fixed EEPROM slot. SetAdressenEep must run before SetEep or GetEep, and
 * land and stadt are stored by neither path.
 */
using System;

namespace StbVerwaltung.DatenObelisk
{
    public class cLocation
    {
        /// <summary>
        /// Fields start at the Empty and Default constants: -1 for land and stadt, 0xFF for the two
        /// check bytes, and 12 for the time zone.
        /// </summary>
        public int land = EmptyLand;
        public int stadt = EmptyStadt;
        public int laenge;
        public int breite;
        public int zeitZone = DefaultZeitZone;
        public int firstChar = EmptyFirstChar;
        public int checkSum = EmptyCheckSum;
        private int adrEep;

        public const int DefaultZeitZone = 12;

        public const int DefaultLaenge = 0;
        public const int DefaultBreite = 0;

        public const int EmptyLand = -1;
        public const int EmptyStadt = -1;

        public const int EmptyFirstChar = 0xFF;
        public const int EmptyCheckSum = 0xFF;

        private const int OffsTJAstro = 596;

        /// <summary>
        /// EEPROM layout from adrEinstellungen+596: a laenge word at 0, then one byte each for
        /// breite, firstChar, checkSum and zeitZone.
        /// </summary>
        private const int OffsAstroLaenge = 0;
        private const int OffsAstroBreite = 2;
        private const int OffsAstroFirstChar = 3;
        private const int OffsAstroCheckSum = 4;
        private const int OffsAstroZeitZone = 5;

        public cLocation() { }

        private string GetNameLoc()
        {
            return "DataLoc";
        }

        /// <summary>
        /// Only devices with feature 24 have a DataLoc section. Missing keys fall back to the
        /// Default and Empty constants, not to the current values.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypT(24) == true)
            {
                string name = GetNameLoc();
                laenge = ini.ReadInteger(name, "La", DefaultLaenge);
                breite = ini.ReadInteger(name, "Br", DefaultBreite);
                zeitZone = ini.ReadInteger(name, "Zz", DefaultZeitZone);
                firstChar = ini.ReadInteger(name, "Fc", EmptyFirstChar);
                checkSum = ini.ReadInteger(name, "Cs", EmptyCheckSum);
            }
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypT(24) == true)
            {
                string name = GetNameLoc();
                fileOT2.WriteInteger(name, "La", laenge);
                fileOT2.WriteInteger(name, "Br", breite);
                fileOT2.WriteInteger(name, "Zz", zeitZone);
                fileOT2.WriteInteger(name, "Fc", firstChar);
                fileOT2.WriteInteger(name, "Cs", checkSum);
            }
        }

        public void SetAdressenEep(cEep eeprom)
        {
            adrEep = eeprom.adrEinstellungen + OffsTJAstro;
        }

        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            // Written only on type-4 or type-7 devices, the same check GetEep uses.
            if (konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                eeprom.SetWord(adrEep + OffsAstroLaenge, laenge);
                eeprom.SetByte(adrEep + OffsAstroBreite, breite);
                eeprom.SetByte(adrEep + OffsAstroFirstChar, firstChar);
                eeprom.SetByte(adrEep + OffsAstroCheckSum, checkSum);
                eeprom.SetByte(adrEep + OffsAstroZeitZone, zeitZone);
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                // The casts sign-extend: a stored laenge word 0xFFF6 becomes -10, and a breite
                // byte 0xF6 also becomes -10. The other three bytes stay in 0 to 255.
                laenge = (Int16)eeprom.GetWord(adrEep + OffsAstroLaenge);
                breite = (SByte)eeprom.GetByte(adrEep + OffsAstroBreite);
                firstChar = eeprom.GetByte(adrEep + OffsAstroFirstChar);
                checkSum = eeprom.GetByte(adrEep + OffsAstroCheckSum);
                zeitZone = eeprom.GetByte(adrEep + OffsAstroZeitZone);
            }
        }
    }
}
