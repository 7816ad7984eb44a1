using System;
using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// One switching time of a program. Typ 0 switches to Zustand, 1 is a pulse and 2 a cycle of
    /// length Impuls, 3 is a fixed time that holds until FixEnd on FixEndDay (0: its start day).
    /// </summary>
    public class cSZ
    {
        /// <summary>
        /// Record kind in the memory image for Typ 0..3.
        /// </summary>
        private static readonly int[] Art = { cEep.SbSchaltz, cEep.SbImpuls, cEep.SbZyklus, cEep.SbFixSZ };

        public int Typ { get; set; }
        public int Zustand { get; set; }
        public cZeit Zeit { get; set; } = new cZeit();
        public cWeek WeekDay { get; set; } = new cWeek(0);
        public cZeit Impuls { get; set; } = new cZeit();
        public cZeit FixEnd { get; set; } = new cZeit();
        public cWeek FixEndDay { get; set; } = new cWeek(0);

        public string Compare(cSZ sz)
        {
            if (Typ != sz.Typ || Zustand != sz.Zustand || Zeit.ToSek() != sz.Zeit.ToSek() ||
                WeekDay.Value != sz.WeekDay.Value || Impuls.ToSek() != sz.Impuls.ToSek() ||
                FixEnd.ToSek() != sz.FixEnd.ToSek() || FixEndDay.Value != sz.FixEndDay.Value)
            {
                return "Schaltzeit verschieden";
            }
            return "";
        }

        /// <summary>
        /// True when the fixed time ends on its only start day.
        /// </summary>
        public bool CheckFixOneDay(cKonfig konfig)
        {
            return WeekDay.Anzahl() == 1 && FixEndDay.Value == WeekDay.Value;
        }

        /// <summary>
        /// Missing keys keep the current values. Times are seconds, weekdays masks.
        /// </summary>
        public void ReadOT2(cIniFile ini, string sec)
        {
            Typ = ini.ReadInteger(sec, "Ty", Typ);
            Zustand = ini.ReadInteger(sec, "Zu", Zustand);
            Zeit.SekToZeit(ini.ReadInteger(sec, "Zt", Zeit.ToSek()));
            WeekDay.Value = ini.ReadInteger(sec, "Wo", WeekDay.Value);
            Impuls.SekToZeit(ini.ReadInteger(sec, "Im", Impuls.ToSek()));
            FixEnd.SekToZeit(ini.ReadInteger(sec, "Fe", FixEnd.ToSek()));
            FixEndDay.Value = ini.ReadInteger(sec, "Fw", FixEndDay.Value);
        }

        public void WriteOT2(cFileOT2 fileOT2, string sec)
        {
            fileOT2.WriteInteger(sec, "Ty", Typ);
            fileOT2.WriteInteger(sec, "Zu", Zustand);
            fileOT2.WriteInteger(sec, "Zt", Zeit.ToSek());
            fileOT2.WriteInteger(sec, "Wo", WeekDay.Value);
            fileOT2.WriteInteger(sec, "Im", Impuls.ToSek());
            fileOT2.WriteInteger(sec, "Fe", FixEnd.ToSek());
            fileOT2.WriteInteger(sec, "Fw", FixEndDay.Value);
        }

        /// <summary>
        /// Record: byte 3 kind, word 4 minute of the day, byte 6 seconds with Zustand in bit 7,
        /// byte 7 weekday mask, word 8 the pulse in seconds or, for Typ 3, the fixed end in
        /// minutes with the number of its end day in bits 11..13.
        /// </summary>
        public void SetEep(cEep eeprom, int pNr, cKonfig konfig)
        {
            eeprom.SetAdrNext();
            eeprom.SetBufByte(cEep.SbAdrProg, pNr);
            eeprom.SetBufByte(cEep.SbAdrCode, Art[Typ]);
            eeprom.SetBufWord(cEep.SbAdrZeit, Zeit.ToMin());
            eeprom.SetBufByte(cEep.SbAdrSek, Zeit.Sek | (Zustand << 7));
            eeprom.SetBufByte(cEep.SbAdrWeek, WeekDay.Value);
            eeprom.SetBufWord(cEep.SbAdrImpuls, Typ == 3 ? FixEnd.ToMin() | (FixEndDay.ToFirstWoTagNr() << 11) : Impuls.ToSek());
            eeprom.PutSchaltbefehl();
        }

        public void GetEep(cEep eeprom)
        {
            Typ = Array.IndexOf(Art, eeprom.GetBufByte(cEep.SbAdrCode));
            Zeit.MinToZeit(eeprom.GetBufWord(cEep.SbAdrZeit));
            Zeit.Sek = eeprom.GetBufByte(cEep.SbAdrSek) & 127;
            Zustand = eeprom.GetBufByte(cEep.SbAdrSek) >> 7;
            WeekDay.Value = eeprom.GetBufByte(cEep.SbAdrWeek);
            int w = eeprom.GetBufWord(cEep.SbAdrImpuls);
            if (Typ == 3)
            {
                FixEnd.MinToZeit(w & 2047);
                FixEndDay.Value = cWeek.WoTagNrToWeekDay(w >> 11);
            }
            else
            {
                Impuls.SekToZeit(w);
            }
        }

        /// <summary>
        /// Inverse of the entry JData makes: type name, state, seconds of the day, weekday names.
        /// </summary>
        internal void GetStbEntry(ObeliskControlProfileEntry entry)
        {
            Typ = (int)Enum.Parse(typeof(eEntryType), entry.type);
            Zustand = entry.value;
            Zeit.SekToZeit(entry.time);
            foreach (string tag in entry.weekDays)
            {
                WeekDay.Value |= 1 << (int)Enum.Parse(typeof(eWeekDay), tag);
            }
        }
    }
}
