/*
 * AstroTab keeps a yearly table of rise and set times with one cRowAstroTab per day, together with
 * a name, a time zone and an enabled flag. It moves this table between an OT2 text section
 * (ReadOT2 and WriteOT2) and an EEPROM image (SetEep and GetEep). Days use indices 1 to 366, and
 * index 0 is allocated but never read or written here. SetAdressenEep must run before SetEep or
 * GetEep because both use the address it stores. The file keeps times in seconds, but the EEPROM
 * keeps minutes since midnight, so seconds are lost on that path.
 */
namespace StbVerwaltung.DatenObelisk
{
    public class cRowAstroTab
    {
        public byte markierung;
        /// <summary>
        /// These defaults of 7:00 and 18:00 stay in place for any day whose keys are missing from
        /// the file.
        /// </summary>
        public cZeit aufgang = new cZeit(7, 0, 0);
        public cZeit untergang = new cZeit(18, 0, 0);
    }

    public class AstroTab
	{
        public bool enabled;
        public string name;
        public int zeitZone = 12;
        int adrEep;
        public int errorA;
        /// <summary>
        /// The array has 367 entries so that day numbers 1 to 366 can index it directly.
        /// </summary>
        public cRowAstroTab[] rowTag = new cRowAstroTab[367];

        const int OffsTJAstroTabelle    = 642;
        const int OffsAstroTabAktiv     = 0;
        const int OffsAstroTabZeitzone  = 1;
        const int OffsAstroTabName      = 2;
        const int OffsAstroTabValue     = 16;
        const int OffsAstroTabLenValue  = 4;

        public AstroTab()
        {
            for (uint i = 0; i < 367; i++)
            {
                rowTag[i] = new cRowAstroTab();
            }
        }
        string GetNameAstroTab()
        {
            return "DataAstroTab";
        }

        /// <summary>
        /// Runs only when konfig reports the UhrJahr clock type. The current field values are
        /// passed as defaults, so missing keys leave them unchanged. Day keys run from T1A and T1U
        /// up to T366A and T366U, and their values are in seconds.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypT((int)cDefinition.tUhrTyp.UhrJahr))
            {
                string sectionName;
                string key;

                sectionName = GetNameAstroTab();
                name = ini.ReadString(sectionName, "Na", name);
                zeitZone = ini.ReadInteger(sectionName, "Zz", zeitZone);
                enabled = ini.ReadBool(sectionName, "En", enabled);
                for (int i = 1; i <= 366; i++)
                {
                    key = "T" + i;
                    rowTag[i].aufgang.SekToZeit(ini.ReadInteger(sectionName, key + "A", rowTag[i].aufgang.ToSek()));
                    rowTag[i].untergang.SekToZeit(ini.ReadInteger(sectionName, key + "U", rowTag[i].untergang.ToSek()));
                }
            }
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypT((int)cDefinition.tUhrTyp.UhrJahr))
            {
                string sectionName;
                string key;

                sectionName = GetNameAstroTab();
                fileOT2.WriteString(sectionName, "Na", name);
                fileOT2.WriteInteger(sectionName, "Zz", zeitZone);
                fileOT2.WriteBool(sectionName, "En", enabled);
                for (int i = 1; i <= 366; i++)
                {
                    key = "T" + i;
                    fileOT2.WriteInteger(sectionName, key + "A", rowTag[i].aufgang.ToSek());
                    fileOT2.WriteInteger(sectionName, key + "U", rowTag[i].untergang.ToSek());
                }
            }
        }

        public void SetAdressenEep(cEep eeprom)
        {
            // The table sits at a fixed offset behind the settings block that the eeprom reports.
            adrEep = eeprom.adrEinstellungen + OffsTJAstroTabelle;
        }

        /// <summary>
        /// Writes the flag byte, the time zone byte and the name, and writes the 366 day rows only
        /// when the name is not empty. Each day takes four bytes starting at offset 16. For day 3
        /// with a rise time of 7:30, the value 450 goes to adrEep+24 and the set time goes to
        /// adrEep+26.
        /// </summary>
        public void SetEep(cEep eeprom)
        {
            int w;
            byte b;
            if (enabled)
            {
                b = 1;
            }
            else
            {
                b = 0;
            }
            eeprom.SetByte(adrEep + OffsAstroTabAktiv, b);
            eeprom.SetByte(adrEep + OffsAstroTabZeitzone, zeitZone);
            eeprom.SetString(adrEep + OffsAstroTabName, name);
            if (name != "")
            {
                for (int i = 1; i <= 366; i++)
                {
                    w = rowTag[i].aufgang.Std * 60 + rowTag[i].aufgang.Min;
                    eeprom.SetWord(adrEep + OffsAstroTabValue + (i - 1) * OffsAstroTabLenValue, w);
                    w = rowTag[i].untergang.Std * 60 + rowTag[i].untergang.Min;
                    eeprom.SetWord(adrEep + OffsAstroTabValue + (i - 1) * OffsAstroTabLenValue + 2, w);
                }
            }
        }

        /// <summary>
        /// Reading from the EEPROM depends on the MOro device type, not on the UhrJahr check used
        /// for the file. If the stored name is empty, the day rows keep their current values, and
        /// MinToZeit turns the stored minutes back into times.
        /// </summary>
        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            int w;

            if (konfig.ObeliskTyp((int)cDefinition.eType.MOro))
            {
                enabled = eeprom.GetBool(adrEep + OffsAstroTabAktiv);
                zeitZone = eeprom.GetByte(adrEep + OffsAstroTabZeitzone);
                name = eeprom.GetString(adrEep + OffsAstroTabName);
                if (name != "")
                {
                    for (int i = 1; i <= 366; i++)
                    {
                        w = eeprom.GetWord(adrEep + OffsAstroTabValue + (i - 1) * OffsAstroTabLenValue);
                        rowTag[i].aufgang.MinToZeit(w);
                        w = eeprom.GetWord(adrEep + OffsAstroTabValue + (i - 1) * OffsAstroTabLenValue + 2);
                        rowTag[i].untergang.MinToZeit(w);
                    }
                }
            }
        }
    }
}
