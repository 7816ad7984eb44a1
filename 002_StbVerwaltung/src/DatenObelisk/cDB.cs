/*
 * Models one calendar entry of a switching program: a type, start and end points, a duration, a
 * repeat count and a weekday rule. The entry moves between three forms. The text file is handled
 * by ReadOT2 and WriteOT2, a packed record in the device memory buffer by SetEep and GetEep, and a
 * JSON calendar profile by GetStbCalendars. In the packed form, the SZ helpers put dates into
 * 16-bit words whose year field doubles as a type marker, and GetEep uses those markers to tell
 * the types apart again. Each start and end point keeps a year-less copy, Jj, next to its full
 * date.
 */
using System;
using StbVerwaltung.DatenJson;


namespace StbVerwaltung.DatenObelisk
{
    public class cDB
    {
        #region Constantes
        public const int TypFix = 0;
        public const int TypOstern = 1;
        public const int TypSerie = 2;
        public const int TypWochenregel = 3;
        public const int TypCNY = 4;
        public const int TypFeiertag = 10;
        /// <summary>
        /// This type is not stored as such in the file. WriteOT2 writes it as TypFix with the Jj
        /// flag, and ReadOT2 turns that pair back into TypFixJJ. Its value 100 is also the year
        /// marker that DatumFixJJToSZ packs.
        /// </summary>
        public const int TypFixJJ = 100;
        public const int AnzTyp = 7;
        #endregion

        #region Fields

        private int typ;
        private cZeitpunkt start = new cZeitpunkt();
        private cZeitpunkt ende = new cZeitpunkt();
        private int dauer = 1;
        private int wiederholung = 2;
        private cWoRegel woRegel = new cWoRegel();
        private int error;

        #endregion

        #region Properties
        public int Typ
        {
          get { return typ; }
          set { typ = value; }
        }
        public cZeitpunkt Start
        {
          get { return start; }
          set { start = value; }
        }
        public cZeitpunkt Ende
        {
          get { return ende; }
          set { ende = value; }
        }
        public int Dauer
        {
          get { return dauer; }
          set { dauer = value; }
        }
        public int Wiederholung
        {
          get { return wiederholung; }
          set { wiederholung = value; }
        }
        public cWoRegel WoRegel
        {
          get { return woRegel; }
          set { woRegel = value; }
        }
        public int Error
        {
          get { return error; }
          set { error = value; }
        }
        #endregion

        #region Construktor
        /// <summary>
        /// Defaults to a span from today to tomorrow. The end's Easter and Chinese New Year offsets
        /// are raised by one above their defaults, so end differs from start for those types too.
        /// </summary>
        public cDB()
        {
            DateTime now = DateTime.Today;
            start.Termin.Datum.DateToDatum(now);
            start.Jj.DatumToDatum(start.Termin.Datum);
            // Jj keeps the date's month and day, but the actual year is replaced by the fixed
            // cDatum.DefaultSchaltjahr.
            start.Jj.Jahr = cDatum.DefaultSchaltjahr;

            ende.Ostern++;
            ende.Termin.Datum.DateToDatum(now.AddDays(1));
            ende.Jj.DatumToDatum(ende.Termin.Datum);
            ende.Jj.Jahr = cDatum.DefaultSchaltjahr;

            woRegel.tag = 1;
            woRegel.wochentag = 1;
            woRegel.monat = 0;

            ende.Cny++;
        }
        #endregion
        #region Methoden
        /// <summary>
        /// Each key falls back to the current value, so a missing key leaves the field as the
        /// constructor or an earlier read set it. The type is read through a byte cast, so larger
        /// stored values wrap.
        /// </summary>
        public void ReadOT2(cIniFile ini, string s1)
        {
            Typ = (byte)ini.ReadInteger(s1, "Ty", Typ);
            bool jj = ini.ReadBool(s1, "Jj", false);
            if ((Typ == TypFix) & jj)
                Typ = TypFixJJ;

            Start.Termin.Datum.OADateToDatum(ini.ReadInteger(s1, "Sd", Start.Termin.Datum.ToOADate()));
            Start.Termin.Zeit.SekToZeit(ini.ReadInteger(s1, "St", Start.Termin.Zeit.ToSek()));
            Start.Ostern = ini.ReadInteger(s1, "So", Start.Ostern);
            Start.Cny = ini.ReadInteger(s1, "Sc", Start.Cny);

            Ende.Termin.Datum.OADateToDatum(ini.ReadInteger(s1, "Ed", Ende.Termin.Datum.ToOADate()));
            Ende.Termin.Zeit.SekToZeit(ini.ReadInteger(s1, "Et", Ende.Termin.Zeit.ToSek()));
            Ende.Ostern = ini.ReadInteger(s1, "Eo", Ende.Ostern);
            Ende.Cny = ini.ReadInteger(s1, "Ec", Ende.Cny);

            // Jj is rebuilt from the loaded dates rather than read from the file, so it always
            // follows Sd and Ed.
            Start.Jj.DatumToDatum(Start.Termin.Datum);
            Start.Jj.Jahr = cDatum.DefaultSchaltjahr;
            Ende.Jj.DatumToDatum(Ende.Termin.Datum);
            Ende.Jj.Jahr = cDatum.DefaultSchaltjahr;

            Dauer = ini.ReadInteger(s1, "Dd", Dauer);
            Wiederholung = ini.ReadInteger(s1, "Dw", Wiederholung);
            WoRegel.tag = ini.ReadInteger(s1, "Wt", WoRegel.tag);
            WoRegel.wochentag = ini.ReadInteger(s1, "Ww", WoRegel.wochentag);
            WoRegel.monat = ini.ReadInteger(s1, "Wm", WoRegel.monat);
        }

        /// <summary>
        /// Writes the same keys that ReadOT2 reads, under the same section s1.
        /// </summary>
        public void WriteOT2(cFileOT2 fileOT2, string s1)
        {
            if (Typ == TypFixJJ)
            {
                fileOT2.WriteInteger(s1, "Ty", TypFix);
                fileOT2.WriteBool(s1, "Jj", true);
                // As a side effect, the in-memory dates of a yearly entry lose their real year,
                // and Sd and Ed are written with the fixed year.
                Start.Termin.Datum.Jahr = cDatum.DefaultSchaltjahr;
                Ende.Termin.Datum.Jahr = cDatum.DefaultSchaltjahr;
            }
            else
            {
                fileOT2.WriteInteger(s1, "Ty", Typ);
                fileOT2.WriteBool(s1, "Jj", false);
            }
            fileOT2.WriteInteger(s1, "Sd", Start.Termin.Datum.ToOADate());
            fileOT2.WriteInteger(s1, "St", Start.Termin.Zeit.ToSek());
            fileOT2.WriteInteger(s1, "So", Start.Ostern);
            fileOT2.WriteInteger(s1, "Sc", Start.Cny);

            fileOT2.WriteInteger(s1, "Ed", Ende.Termin.Datum.ToOADate());
            fileOT2.WriteInteger(s1, "Et", Ende.Termin.Zeit.ToSek());
            fileOT2.WriteInteger(s1, "Eo", Ende.Ostern);
            fileOT2.WriteInteger(s1, "Ec", Ende.Cny);

            fileOT2.WriteInteger(s1, "Dd", Dauer);
            fileOT2.WriteInteger(s1, "Dw", Wiederholung);
            fileOT2.WriteInteger(s1, "Wt", WoRegel.tag);
            fileOT2.WriteInteger(s1, "Ww", WoRegel.wochentag);
            fileOT2.WriteInteger(s1, "Wm", WoRegel.monat);
        }

        /// <summary>
        /// Packs a date into one word: day in bits 0–4, month in bits 5–8, and year minus
        /// cDatum.AbsJahr from bit 9 up. Example: year offset 5, March 15 gives 5*512 + 3*32 + 15 =
        /// 2671, and GetDatum undoes this.
        /// </summary>
        int DatumFixToSZ(cDatum datum)
        {
            return (datum.Jahr - cDatum.AbsJahr) * 512 +
                datum.Monat * 32 +
                datum.Tag;
        }

        /// <summary>
        /// Same packing, but the year field carries the marker 100 instead of a year, so GetEep can
        /// recognise a yearly entry.
        /// </summary>
        int DatumFixJJToSZ(cDatum datum)
        {
            return TypFixJJ * 512 +
                datum.Monat * 32 +
                datum.Tag;
        }

        /// <summary>
        /// Puts marker 102 in the year field, and the day offset goes in the low bits where month
        /// and day would be.
        /// </summary>
        int DatumOsternToSZ(int tage)
        {
            return 102 * 512 +
                tage;
        }

        /// <summary>
        /// Puts marker 104 in the year field, with the day offset in the low bits.
        /// </summary>
        int DatumCNYToSZ(int tage)
        {
            return 104 * 512 +
                tage;
        }

        /// <summary>
        /// Puts marker 101 in the year field, with the rule's month and day in the usual month and
        /// day bits. The weekday is written to a separate byte by SetEep.
        /// </summary>
        int WoRegelToSZ(cWoRegel value)
        {
            return 101 * 512 +
                value.monat * 32 +
                value.tag;
        }

        /// <summary>
        /// Builds one record in the buffer: the program number and record code in the header slots,
        /// start and end words at bytes 4 and 6, and start and end hours at bytes 8 and 9. The
        /// record is then handed to PutSchaltbefehl. Only hours are stored, not minutes. Types
        /// without a case, such as TypFeiertag, get only the header and the hours.
        /// </summary>
        public void SetEep(cEep eeprom, int prNr)
        {
            eeprom.SetAdrNext();
            eeprom.SetBufByte(cEep.SbAdrProg, prNr);
            eeprom.SetBufByte(cEep.SbAdrCode, cEep.SbDatBer);
            eeprom.SetBufByte(8, Start.Termin.Zeit.Std);
            eeprom.SetBufByte(9, Ende.Termin.Zeit.Std);
            switch (Typ)
            {
                case TypFix:
                    eeprom.SetBufWord(4, DatumFixToSZ(Start.Termin.Datum));
                    eeprom.SetBufWord(6, DatumFixToSZ(Ende.Termin.Datum));
                    break;
                case TypOstern:
                    eeprom.SetBufWord(4, DatumOsternToSZ(Start.Ostern));
                    eeprom.SetBufWord(6, DatumOsternToSZ(Ende.Ostern));
                    break;
                case TypCNY:
                    eeprom.SetBufWord(4, DatumCNYToSZ(Start.Cny));
                    eeprom.SetBufWord(6, DatumCNYToSZ(Ende.Cny));
                    break;
                case TypFixJJ:
                    eeprom.SetBufWord(4, DatumFixJJToSZ(Start.Jj));
                    eeprom.SetBufWord(6, DatumFixJJToSZ(Ende.Jj));
                    break;
                case TypSerie:
                    // Series records use their own code. Byte 6 holds the repeat count and byte 7
                    // the span in days, which GetEep adds back to the start date.
                    eeprom.SetBufByte(cEep.SbAdrCode, cEep.SbSerie);
                    eeprom.SetBufWord(4, DatumFixToSZ(Start.Termin.Datum));
                    eeprom.SetBufByte(6, Wiederholung);
                    eeprom.SetBufByte(7, Start.Termin.Datum.GetDiffTage(Ende.Termin.Datum));
                    break;
                case TypWochenregel:
                    eeprom.SetBufWord(4, WoRegelToSZ(WoRegel));
                    eeprom.SetBufByte(7, cWeek.WoTagNrToWeekDay(WoRegel.wochentag));
                    // Overwrites the end hour written above with the duration.
                    eeprom.SetBufByte(9, Dauer);
                    break;
            }
            eeprom.PutSchaltbefehl();
        }

        /// <summary>
        /// Inverse of DatumFixToSZ: the year comes from bit 9 up plus AbsJahr, the month from 4
        /// bits and the day from 5 bits. Example: 2671 gives year offset 5, month 3, day 15.
        /// </summary>
        cDatum GetDatum(int w)
        {
            return new cDatum
            {
                Jahr = (w >> 9) + cDatum.AbsJahr,
                Monat = (w >> 5) & 0x0F,
                Tag = w & 0x1F
            };
        }
        public void GetEep(cEep eeprom)
        {
            int prTyp = eeprom.GetBufByte(cEep.SbAdrCode);
            cDatum d1;
            switch (prTyp)
            {
                case cEep.SbDatBer:
                    d1 = GetDatum(eeprom.GetBufWord(4));
                    // The markers 100, 101, 102 and 104 written by the SZ helpers come back as
                    // AbsJahr plus the marker. These tests match them when AbsJahr is 2000. Any
                    // other year is a fixed date, and 2100 is tested further below.
                    if (d1.Jahr == 2102)
                    {
                        Typ = TypOstern;
                        Start.Ostern = eeprom.GetBufByte(4);
                        Ende.Ostern = eeprom.GetBufByte(6);
                        Start.Termin.Zeit.Std = eeprom.GetBufByte(8);
                        Ende.Termin.Zeit.Std = eeprom.GetBufByte(9);
                    }
                    else if (d1.Jahr == 2104)
                    {
                        Typ = TypCNY;
                        Start.Cny = eeprom.GetBufByte(4);
                        Ende.Cny = eeprom.GetBufByte(6);
                        Start.Termin.Zeit.Std = eeprom.GetBufByte(8);
                        Ende.Termin.Zeit.Std = eeprom.GetBufByte(9);
                    }
                    else if (d1.Jahr == 2101)
                    {
                        Typ = TypWochenregel;
                        WoRegel.tag = d1.Tag;
                        WoRegel.monat = d1.Monat;
                        // Turns the stored weekday byte back into a weekday number, matching the
                        // WoTagNrToWeekDay conversion in SetEep.
                        WoRegel.wochentag = new cWeek(eeprom.GetBufByte(7)).ToFirstWoTagNr();
                        Start.Termin.Zeit.Std = eeprom.GetBufByte(8);
                        // Byte 9 holds the duration here, as SetEep writes it, so no end hour is
                        // read for this type.
                        Dauer = eeprom.GetBufByte(9);
                    }
                    else
                    {
                        Typ = TypFix;
                        Start.Termin.Datum.Monat = d1.Monat;
                        Start.Termin.Datum.Tag = d1.Tag;
                        Start.Jj.Monat = d1.Monat;
                        Start.Jj.Tag = d1.Tag;
                        Start.Termin.Zeit.Std = eeprom.GetBufByte(8);
                        Ende.Termin.Zeit.Std = eeprom.GetBufByte(9);
                        // Year marker 100 means a yearly entry, and the real year of Termin.Datum
                        // is kept as it was.
                        if (d1.Jahr == 2100)
                            Typ = TypFixJJ;
                        else
                            Start.Termin.Datum.Jahr = d1.Jahr;

                        d1 = GetDatum(eeprom.GetBufWord(6));
                        Ende.Termin.Datum.Monat = d1.Monat;
                        Ende.Termin.Datum.Tag = d1.Tag;
                        Ende.Jj.Monat = d1.Monat;
                        Ende.Jj.Tag = d1.Tag;
                        if (Typ != TypFixJJ)
                            Ende.Termin.Datum.Jahr = d1.Jahr;
                        else
                        {
                            // Only month and day were set, so each day is checked against whatever
                            // year the date still holds.
                            Start.Termin.Datum.CheckSchaltTag();
                            Ende.Termin.Datum.CheckSchaltTag();
                        }
                    }
                    break;
                case cEep.SbSerie:
                    d1 = GetDatum(eeprom.GetBufWord(4));
                    Typ = TypSerie;
                    Start.Termin.Datum.Monat = d1.Monat;
                    Start.Termin.Datum.Tag = d1.Tag;
                    Start.Termin.Datum.Jahr = d1.Jahr;
                    Start.Jj.Monat = d1.Monat;
                    Start.Jj.Tag = d1.Tag;
                    Start.Termin.Zeit.Std = eeprom.GetBufByte(8);
                    Ende.Termin.Zeit.Std = eeprom.GetBufByte(9);
                    Wiederholung = eeprom.GetBufByte(6);
                    DateTime d;
                    // The end date is rebuilt as the start plus the stored day count. Example: a
                    // span of 3 from 10 May gives 13 May.
                    d = Start.Termin.Datum.ToDateTime();
                    d = d.AddDays(eeprom.GetBufByte(7));
                    Ende.Termin.Datum.DateToDatum(d);
                    break;
            }
        }
        /// <summary>
        /// Only the DATE, DATE_YEARLY and EASTER calendar types are mapped. Any other type leaves
        /// Typ, start and end unchanged.
        /// </summary>
        internal void GetStbCalendars(ObeliskControlProfileCalendar calendar)
        {
            if (calendar.calendarType == eCalendarType.DATE.ToString())
            {
                Typ = TypFix;
                start.GetProfilPointDate(calendar.startPoint);
                ende.GetProfilPointDate(calendar.endPoint);
            }
            else if (calendar.calendarType == eCalendarType.DATE_YEARLY.ToString())
            {
                Typ = TypFixJJ;
                start.GetProfilPointDateYearly(calendar.startPoint);
                ende.GetProfilPointDateYearly(calendar.endPoint);
            }
            else if (calendar.calendarType == eCalendarType.EASTER.ToString())
            {
                Typ = TypOstern;
                start.GetProfilPointEaster(calendar.startPoint);
                ende.GetProfilPointEaster(calendar.endPoint);
            }

            return;
        }

        /// <summary>
        /// Maps each type to a fixed rank, from 1 for a series to 6 for Chinese New Year. Unknown
        /// types, including TypFeiertag, get 99.
        /// </summary>
        public int PrioDB()
        {
            int result;
            switch (Typ)
            {
                case TypFix:
                    result = 2;
                    break;
                case TypFixJJ:
                    result = 3;
                    break;
                case TypOstern:
                    result = 5;
                    break;
                case TypCNY:
                    result = 6;
                    break;
                case TypSerie:
                    result = 1;
                    break;
                case TypWochenregel:
                    result = 4;
                    break;
                default:
                    result = 99;
                    break;
            }
            return result;
        }

        #endregion
    }
}
