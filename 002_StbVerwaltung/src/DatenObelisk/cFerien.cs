/*
 * Holds one holiday period numbered kNr, with start and end date and time and a function code, and
 * moves it between the text file and device memory. In memory the period takes nine bytes inside a
 * 13-byte block per number. Those bytes hold day, month, year offset and hour for the start, the
 * same for the end, and then the function. SetAdressenEep must set that block before SetEep or
 * GetEep. Minutes and seconds are kept only in the file, not in memory.
 */
using System;
using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
    public class cFerien
    {
        #region Constantes
        public const int ffInaktiv = 0x00;
        public const int ffAus = 0x01;
        public const int ffEin = 0x02;
        public const int ffZufall1 = 0x04;
        public const int ffZufall2 = 0x05;

        const int OffsFerienStartTag = 3;
        const int OffsFerienStartMonat = 4;
        const int OffsFerienStartJahr = 5;
        const int OffsFerienStartStd = 6;
        const int OffsFerienEndeTag = 7;
        const int OffsFerienEndeMonat = 8;
        const int OffsFerienEndeJahr = 9;
        const int OffsFerienEndeStd = 10;
        const int OffsFerienFunktion = 11;

        const int OffsManuellNext = 13;

        #endregion

        private int kNr;
        public cDatumZeit start = new cDatumZeit();
        public cDatumZeit ende = new cDatumZeit();
        public int funktion = 0;
        public uint errorF;
        /// <summary>
        /// Shifts every field offset up by one, so the fields use bytes 4 to 12 of the 13-byte
        /// block.
        /// </summary>
        private int offsFerien = 1;
        int adrEep = 0; 

        /// <summary>
        /// Defaults to a period from today to tomorrow.
        /// </summary>
        public cFerien(int nr)
        {
            kNr = nr;
            DateTime now = DateTime.Today;
            start.Datum.DateToDatum(now);
            ende.Datum.DateToDatum(now.AddDays(1));
        }

        string GetNameS()
        {
            return "DataS" + kNr.ToString();
        }

        public void ReadOT2(cIniFile ini)
        {
            string s1 = GetNameS() + "F";
            // The function falls back to 0 when the key is missing, while the dates and times fall
            // back to their current values.
            funktion = ini.ReadInteger(s1, "Fu", 0);
            start.Datum.OADateToDatum(ini.ReadInteger(s1, "SD", start.Datum.ToOADate()));
            start.Zeit.SekToZeit(ini.ReadInteger(s1, "SZ", start.Zeit.ToSek()));
            ende.Datum.OADateToDatum(ini.ReadInteger(s1, "ED", ende.Datum.ToOADate()));
            ende.Zeit.SekToZeit(ini.ReadInteger(s1, "EZ", ende.Zeit.ToSek()));

        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            // Written only when konfig.UhrTypS(112) holds.
            if (konfig.UhrTypS(112))
            {
                string s1 = GetNameS() + "F";
                fileOT2.WriteInteger(s1, "Fu", funktion);
                fileOT2.WriteInteger(s1, "SD", start.Datum.ToOADate());
                fileOT2.WriteInteger(s1, "SZ", start.Zeit.ToSek());
                fileOT2.WriteInteger(s1, "ED", ende.Datum.ToOADate());
                fileOT2.WriteInteger(s1, "EZ", ende.Zeit.ToSek());
            }
        }

        public void SetAdressenEep(int offset)
        {
            // Example: number 2 with offset 0 starts at 13, so its start day lands at 13 + 3 + 1 =
            // 17.
            adrEep = offset + ((kNr - 1) * OffsManuellNext);
        }

        public void SetEep(cEep eeprom)
        {
            // Unlike GetEep, this writes without checking the device type.
            eeprom.SetByte(adrEep + OffsFerienStartTag + offsFerien, start.Datum.Tag);
            eeprom.SetByte(adrEep + OffsFerienStartMonat + offsFerien, start.Datum.Monat);
            // The year is stored as an offset from cDatum.AbsJahr, and GetEep adds AbsJahr back.
            eeprom.SetByte(adrEep + OffsFerienStartJahr + offsFerien, start.Datum.Jahr - cDatum.AbsJahr);
            eeprom.SetByte(adrEep + OffsFerienStartStd + offsFerien, start.Zeit.Std); ;
            eeprom.SetByte(adrEep + OffsFerienEndeTag + offsFerien, ende.Datum.Tag);
            eeprom.SetByte(adrEep + OffsFerienEndeMonat + offsFerien, ende.Datum.Monat);
            eeprom.SetByte(adrEep + OffsFerienEndeJahr + offsFerien, ende.Datum.Jahr - cDatum.AbsJahr);
            eeprom.SetByte(adrEep + OffsFerienEndeStd + offsFerien, ende.Zeit.Std); ;
            eeprom.SetByte(adrEep + OffsFerienFunktion + offsFerien, funktion);
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            // Only device types 3, 4 and 7 are read, and for others the period stays unchanged.
            // Minutes of the times are not restored here.
            if (konfig.ObeliskTyp(3) || konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                start.Datum.Tag = eeprom.GetByte(adrEep + OffsFerienStartTag + offsFerien);
                start.Datum.Monat = eeprom.GetByte(adrEep + OffsFerienStartMonat + offsFerien);
                start.Datum.Jahr = eeprom.GetByte(adrEep + OffsFerienStartJahr + offsFerien) + cDatum.AbsJahr;
                start.Zeit.Std = eeprom.GetByte(adrEep + OffsFerienStartStd + offsFerien);
                ende.Datum.Tag = eeprom.GetByte(adrEep + OffsFerienEndeTag + offsFerien);
                ende.Datum.Monat = eeprom.GetByte(adrEep + OffsFerienEndeMonat + offsFerien);
                ende.Datum.Jahr = eeprom.GetByte(adrEep + OffsFerienEndeJahr + offsFerien) + cDatum.AbsJahr;
                ende.Zeit.Std = eeprom.GetByte(adrEep + OffsFerienEndeStd + offsFerien);
                funktion = eeprom.GetByte(adrEep + OffsFerienFunktion + offsFerien);
            }
        }
    } // class cFerien
}
