/*
 * Holds the summer/winter changeover rows and moves them between three places: ReadOT2 and
 * WriteOT2 exchange them with the DataSoWiTab section of an OT2 file, and SetEep and GetEep
 * exchange them with the device EEPROM image. Each of these four methods does nothing unless the
 * configuration has the UhrTypS bit. The EEPROM methods work from adrEep, so SetAdressenEep has to
 * run before them.
 */
using System.Collections.Generic;

namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Table of summer/winter changeovers (date and hour of each). Kept only for devices whose
    /// CUhrTypS has bit 131072, the bit after cSoWi's 65536.
    /// </summary>
    public class cSoWiTab
    {
        private const int UhrTypS = 131072;
        /// <summary>
        /// 4 bytes a row (day, month, year - 2000, hour); the area up to the location block at 596
        /// holds 141 rows. A day byte 255 (erased) ends the table.
        /// </summary>
        private const int LenZeile = 4;
        private const int AnzMax = 141;

        /// <summary>
        /// Row list shared by all four transfer methods; ReadOT2 adds to it, while GetEep clears it
        /// first.
        /// </summary>
        public List<cWS> zeilen = new List<cWS>();
        private int adrEep;

        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypS(UhrTypS))
            {
                // Len gives the row count and is 0 if the key is absent, so a file without the
                // section adds no rows; row i is keyed D{i} (date as OLE Automation day number)
                // and S{i} (time in seconds).
                int len = ini.ReadInteger("DataSoWiTab", "Len", 0);
                for (int i = 0; i < len; i++)
                {
                    cWS ws = new cWS();
                    ws.datum.OADateToDatum(ini.ReadInteger("DataSoWiTab", "D" + i, 0));
                    ws.stunde.SekToZeit(ini.ReadInteger("DataSoWiTab", "S" + i, 0));
                    zeilen.Add(ws);
                }
            }
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypS(UhrTypS))
            {
                fileOT2.WriteInteger("DataSoWiTab", "Len", zeilen.Count);
                for (int i = 0; i < zeilen.Count; i++)
                {
                    // Keys mirror ReadOT2, so row 2, for example, is written to D2 and S2 after
                    // Len.
                    fileOT2.WriteInteger("DataSoWiTab", "D" + i, zeilen[i].datum.ToOADate());
                    fileOT2.WriteInteger("DataSoWiTab", "S" + i, zeilen[i].stunde.ToSek());
                }
            }
        }

        public void SetAdressenEep(int offset)
        {
            adrEep = offset;
        }

        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.UhrTypS(UhrTypS))
            {
                for (int i = 0; i < zeilen.Count; i++)
                {
                    // Row i starts 4 bytes per row after adrEep, so i = 2 fills adrEep + 8 to
                    // adrEep + 11.
                    int adr = adrEep + i * LenZeile;
                    eeprom.SetByte(adr, zeilen[i].datum.Tag);
                    eeprom.SetByte(adr + 1, zeilen[i].datum.Monat);
                    eeprom.SetByte(adr + 2, zeilen[i].datum.Jahr - cDatum.AbsJahr);
                    // Only the hour is stored, so the minutes and seconds of stunde are not kept
                    // in the EEPROM.
                    eeprom.SetByte(adr + 3, zeilen[i].stunde.Std);
                }
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.UhrTypS(UhrTypS))
            {
                zeilen.Clear();
                // Reading stops after AnzMax rows or at the first row whose day byte is 255, so a
                // 255 in the third row yields two rows.
                for (int adr = adrEep; adr < adrEep + AnzMax * LenZeile && eeprom.GetByte(adr) != 255; adr += LenZeile)
                {
                    cWS ws = new cWS();
                    ws.datum.Tag = eeprom.GetByte(adr);
                    ws.datum.Monat = eeprom.GetByte(adr + 1);
                    ws.datum.Jahr = eeprom.GetByte(adr + 2) + cDatum.AbsJahr;
                    ws.stunde.Std = eeprom.GetByte(adr + 3);
                    zeilen.Add(ws);
                }
            }
        }
    }
}
