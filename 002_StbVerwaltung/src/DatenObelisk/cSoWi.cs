namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Summer/winter time rule with the changeovers of an own rule. Kept only for devices whose
    /// CUhrTypS has the bit given to the constructor.
    /// </summary>
    public class cSoWi
    {
        public int regel;
        public cWS sommer = new cWS();
        public cWS winter = new cWS();

        private int uhrTypS;
        private int adrEep;

        /// <summary>
        /// uhrTypS is the bit that every read and write tests with konfig.UhrTypS. Without it,
        /// fields, file and EEPROM stay untouched.
        /// </summary>
        public cSoWi(int uhrTypS)
        {
            this.uhrTypS = uhrTypS;
        }

        /// <summary>
        /// The keys go into cSetting's section "DataS".
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypS(uhrTypS))
            {
                // Current values serve as defaults, so a missing key leaves its field unchanged.
                regel = ini.ReadInteger("DataS", "SoWi", regel);
                ReadWS(ini, "So", sommer);
                ReadWS(ini, "Wi", winter);
            }
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypS(uhrTypS))
            {
                fileOT2.WriteInteger("DataS", "SoWi", regel);
                WriteWS(fileOT2, "So", sommer);
                WriteWS(fileOT2, "Wi", winter);
            }
        }

        private void ReadWS(cIniFile ini, string key, cWS ws)
        {
            // The date is stored as an OA date number and the hour as seconds, under keys SoDa,
            // SoSt, SoRe and SoWt, or the same keys with Wi.
            ws.datum.OADateToDatum(ini.ReadInteger("DataS", key + "Da", ws.datum.ToOADate()));
            ws.stunde.SekToZeit(ini.ReadInteger("DataS", key + "St", ws.stunde.ToSek()));
            ws.eigeneRegel = ini.ReadInteger("DataS", key + "Re", ws.eigeneRegel);
            ws.woTag = ini.ReadInteger("DataS", key + "Wt", ws.woTag);
        }

        private void WriteWS(cFileOT2 fileOT2, string key, cWS ws)
        {
            fileOT2.WriteInteger("DataS", key + "Da", ws.datum.ToOADate());
            fileOT2.WriteInteger("DataS", key + "St", ws.stunde.ToSek());
            fileOT2.WriteInteger("DataS", key + "Re", ws.eigeneRegel);
            fileOT2.WriteInteger("DataS", key + "Wt", ws.woTag);
        }

        /// <summary>
        /// 13 bytes: the rule, then 6 bytes for each changeover (day, month, year - 2000, hour,
        /// own rule, weekday).
        /// </summary>
        public void SetAdressenEep(int offset)
        {
            // Must be set before SetEep or GetEep; until then adrEep is 0.
            adrEep = offset;
        }

        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.UhrTypS(uhrTypS))
            {
                // With offset 100, the rule is at 100, summer at 101 to 106 and winter at 107 to
                // 112.
                eeprom.SetByte(adrEep, regel);
                SetWS(eeprom, adrEep + 1, sommer);
                SetWS(eeprom, adrEep + 7, winter);
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.UhrTypS(uhrTypS))
            {
                regel = eeprom.GetByte(adrEep);
                GetWS(eeprom, adrEep + 1, sommer);
                GetWS(eeprom, adrEep + 7, winter);
            }
        }

        private void SetWS(cEep eeprom, int adr, cWS ws)
        {
            eeprom.SetByte(adr, ws.datum.Tag);
            eeprom.SetByte(adr + 1, ws.datum.Monat);
            // The year is stored relative to cDatum.AbsJahr so it fits a byte; with AbsJahr 2000,
            // 2031 is stored as 31.
            eeprom.SetByte(adr + 2, ws.datum.Jahr - cDatum.AbsJahr);
            eeprom.SetByte(adr + 3, ws.stunde.Std);
            eeprom.SetByte(adr + 4, ws.eigeneRegel);
            eeprom.SetByte(adr + 5, ws.woTag);
        }

        private void GetWS(cEep eeprom, int adr, cWS ws)
        {
            ws.datum.Tag = eeprom.GetByte(adr);
            ws.datum.Monat = eeprom.GetByte(adr + 1);
            ws.datum.Jahr = eeprom.GetByte(adr + 2) + cDatum.AbsJahr;
            // Only Std is set, so the other parts of stunde keep their previous values.
            ws.stunde.Std = eeprom.GetByte(adr + 3);
            ws.eigeneRegel = eeprom.GetByte(adr + 4);
            ws.woTag = eeprom.GetByte(adr + 5);
        }
    }
}
