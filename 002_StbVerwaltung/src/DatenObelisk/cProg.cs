/*
 * Holds one program of a channel as a list of switch times (cSZ) and a list of date entries (cDB).
 * It reads and writes these as numbered OT2 ini sections, as EEPROM switch-command records, and
 * from imported JSON profiles. Optimize sorts each list into a fixed order and merges or drops
 * duplicates. Expand and Reduce let the owning channel replace the switch times with one generated
 * entry and clear them again.
 */
using System;
using System.Collections.Generic;

namespace StbVerwaltung.DatenObelisk
{
    using DatenJson;

    public class cProg
    {
        public const uint PMax = 16;

        private int pNr;
        private List<cSZ> sz;
        private List<cDB> db;

        public int PNr
        {
            get { return pNr; }
            set { pNr = value; }
        }

        public List<cSZ> Sz
        {
            get { return sz; }
            set { sz = value; }
        }

        public List<cDB> Db
        {
            get { return db; }
            set { db = value; }
        }

        public cProg(int nr)
        {
            pNr = nr;
            sz = new List<cSZ>();
            db = new List<cDB>();
        }

        public void AddSZ(cSZ sz)
        {
            Sz.Add(sz);
        }

        /// <summary>
        /// Replaces all switch times with a single entry of the given type and state and a fixed
        /// weekday value, but only when the program has date entries; with none, nothing changes.
        /// </summary>
        public void Expand(int typ, int zustand)
        {
            cSZ neuSZ = new cSZ();
            if (Db.Count > 0)
            {
                neuSZ.Typ = typ;
                neuSZ.Zustand = zustand;
                neuSZ.WeekDay.Value = 128;
                sz = new List<cSZ>(); // evtl. vorhandene SZ löschen
                Sz.Add(neuSZ);
            }
        }

        public void Reduce()
        {
            sz = new List<cSZ>();
        }

        /// <summary>
        /// Returns "" when both lists match. Otherwise it returns a count-mismatch message with
        /// both counts, or the first differing index as "SZ n " plus the text from cSZ.Compare.
        /// Entries are compared by position, so the same entries in a different order count as
        /// different.
        /// </summary>
        public string CompareSZ(List<cSZ> compareSZ)
        {
            string s = "";
            if (Sz.Count != compareSZ.Count)
            {
                s = "Anzahl der Schaltzeiten stimmt nicht überein. " + Sz.Count.ToString() + " " + compareSZ.Count.ToString();
                return s;
            }

            for (int n = 0; n < Sz.Count; n++)
            {
                s = Sz[n].Compare(compareSZ[n]);
                if (s != "")
                {
                    s = "SZ " + n.ToString() + " " + s;
                    return s;
                }
            }
            return s;
        }

        /// <summary>
        /// For channel 2, program 5 these give "Data2S5SZ" and "Data2S5DB". Each entry then uses
        /// that name plus its index, e.g. "Data2S5SZ0".
        /// </summary>
        private string GetNameSZ(int k)
        {
            return String.Concat("Data", k.ToString(), "S", pNr.ToString(), "SZ");
        }

        private string GetNameDB(int k)
        {
            return String.Concat("Data", k.ToString(), "S", pNr.ToString(), "DB");
        }

        /// <summary>
        /// Entries are appended to the current lists; a missing or zero Len reads none.
        /// </summary>
        public void ReadOT2(cIniFile ini, int kanalNr)
        {
            int length;
            string name;
            string name2;

            name = GetNameSZ(kanalNr);

            length = ini.ReadInteger(name, "Len", 0);
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    cSZ sz = new cSZ();
                    name2 = name + i.ToString();
                    sz.ReadOT2(ini, name2);
                    Sz.Add(sz);
                }
            }

            name = GetNameDB(kanalNr);

            length = ini.ReadInteger(name, "Len", 0);

            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    cDB db = new cDB();
                    name2 = name + i.ToString();
                    db.ReadOT2(ini, name2);
                    Db.Add(db);
                }
            }
        }

        /// <summary>
        /// An empty list writes no section at all, which ReadOT2 reads back as Len 0.
        /// </summary>
        public void WriteSZOT2(cFileOT2 fileOT2, int kanalNr)
        {
            if (Sz.Count > 0)
            {
                string name = GetNameSZ(kanalNr);
                fileOT2.WriteInteger(name, "Len", Sz.Count);
                for (int i = 0; i < Sz.Count; i++)
                {
                    string name2 = name + i.ToString();
                    Sz[i].WriteOT2(fileOT2, name2);
                }
            }
        }

        public void WriteDBOT2(cFileOT2 fileOT2, int kanalNr)
        {
            if (Db.Count > 0)
            {
                string name = GetNameDB(kanalNr);
                fileOT2.WriteInteger(name, "Len", Db.Count);
                for (int i = 0; i < Db.Count; i++)
                {
                    string name2 = name + i.ToString();
                    Db[i].WriteOT2(fileOT2, name2);
                }
            }
        }

        /// <summary>
        /// Brings the switch times into a fixed order and merges entries that differ only in their
        /// weekday values. Typ 3 entries with more than one weekday first lose their FixEndDay, as
        /// the merge below also does.
        /// </summary>
        private void OptimizeSZ(cKonfig konfig)
        {
            bool change;
            int e, t;

            for (e = 0; e < Sz.Count; e++)
            {
                if (Sz[e].Typ == 3 && Sz[e].WeekDay.Anzahl() > 1)
                {
                    Sz[e].FixEndDay.Value = 0;
                }
            }
            // Bubble sort by swapping neighbours with Reverse(e, 2). change turns false after any
            // swap, and passes repeat until one makes none. Order is ascending Typ; within a Typ,
            // ascending time with the higher Zustand first on equal times. Typ 2 compares week
            // seconds taken from the first weekday of each entry instead.
            do
            {
                change = true;
                for (e = 0; e < (Sz.Count - 1); e++)
                {
                    if (Sz[e].Typ > Sz[e + 1].Typ)
                    {
                        Sz.Reverse(e, 2);
                        change = false;
                    }
                    else if (Sz[e].Typ == Sz[e + 1].Typ)
                    {
                        if (Sz[e].Typ != 2)
                        {
                            if ((Sz[e].Zeit.ToSek() > Sz[e + 1].Zeit.ToSek()) ||
                                ((Sz[e].Zeit.ToSek() == Sz[e + 1].Zeit.ToSek()) &&
                                (Sz[e].Zustand < Sz[e + 1].Zustand)))
                            {
                                Sz.Reverse(e, 2);
                                change = false;
                            }
                        }
                        else if ((Sz[e].Typ == 2) && (Sz[e].Zeit.ToWSek(Sz[e].WeekDay.ToFirstWoTagNr()) > Sz[e + 1].Zeit.ToWSek(Sz[e + 1].WeekDay.ToFirstWoTagNr())))
                        {
                            Sz.Reverse(e, 2);
                            change = false;
                        }
                    }
                }
            } while (change == false);

            // Merge pass that checks every later entry e+t against e. A match needs equal time,
            // Typ, Zustand, Impuls and FixEnd, and a Typ other than 2. For Typ 3 it also needs
            // either both FixEndDay values cleared or single-day, or equal weekday values and
            // equal FixEndDay.
            for (e = 0; e < (Sz.Count - 1); e++)
            {
                t = 1;
                do
                {
                    if ((Sz[e].Zeit.ToSek() == Sz[e + t].Zeit.ToSek()) && (Sz[e].Typ == Sz[e + t].Typ) &&
                        (Sz[e].Zustand == Sz[e + t].Zustand) && (Sz[e].Impuls.ToSek() == Sz[e + t].Impuls.ToSek()) &&
                        (Sz[e].FixEnd.ToMin() == Sz[e + t].FixEnd.ToMin()) && (Sz[e].Typ != 2) &&
                        ((Sz[e].Typ != 3) ||
                        (((Sz[e].FixEndDay.Value == 0) || Sz[e].CheckFixOneDay(konfig)) &&
                        ((Sz[e + t].FixEndDay.Value == 0) || Sz[e + t].CheckFixOneDay(konfig))) ||
                        ((Sz[e].WeekDay.Value == Sz[e + t].WeekDay.Value) && (Sz[e].FixEndDay.Value == Sz[e + t].FixEndDay.Value))))
                    {
                        // The weekday values are OR-ed into e and the match is removed. t stays
                        // put because the next entry slides into position e+t. If the merged value
                        // covers more than one day, FixEndDay is cleared.
                        Sz[e].WeekDay.Value |= Sz[e + t].WeekDay.Value;
                        if (Sz[e].WeekDay.Anzahl() > 1)
                        {
                            Sz[e].FixEndDay.Value = 0;
                        }
                        Sz.RemoveAt(e + t);
                    }
                    else { t += 1; }
                } while ((e + t) <= (Sz.Count - 1));
            }
        }

        /// <summary>
        /// Sorts the date entries the same way OptimizeSZ sorts switch times, then removes exact
        /// duplicates, keeping the first of each group.
        /// </summary>
        private void OptimizeDB()
        {
            bool change;
            int e, t;

            // Primary order is ascending PrioDB; entries with equal PrioDB but different Typ keep
            // their relative order. Same-Typ entries are ordered by start: date for TypFix and
            // TypSerie, date then start hour for TypFixJJ, Ostern then hour, Cny then hour, and
            // tag then monat for TypWochenregel.
            do
            {
                change = true;
                for (e = 0; e < (Db.Count - 1); e++)
                {
                    if (Db[e].PrioDB() > Db[e + 1].PrioDB())
                    {
                        Db.Reverse(e, 2);
                        change = false;
                    }
                    else if (Db[e].Typ == Db[e + 1].Typ)
                    {
                        if ((Db[e].Typ == cDB.TypFix) ||
                            (Db[e].Typ == cDB.TypSerie))
                        {
                            if (Db[e].Start.Termin.ToDateTime() > Db[e + 1].Start.Termin.ToDateTime())
                            {
                                Db.Reverse(e, 2);
                                change = false;
                            }
                        }
                        else if (Db[e].Typ == cDB.TypFixJJ)
                        {
                            if ((Db[e].Start.Jj.ToDateTime() > Db[e + 1].Start.Jj.ToDateTime()) ||
                                ((Db[e].Start.Jj.ToDateTime() == Db[e + 1].Start.Jj.ToDateTime()) &&
                                (Db[e].Start.Termin.Zeit.Std > Db[e + 1].Start.Termin.Zeit.Std)))
                            {
                                Db.Reverse(e, 2);
                                change = false;
                            }
                        }
                        else if (Db[e].Typ == cDB.TypOstern)
                        {
                            if ((Db[e].Start.Ostern > Db[e + 1].Start.Ostern) ||
                                ((Db[e].Start.Ostern == Db[e + 1].Start.Ostern) &&
                                (Db[e].Start.Termin.Zeit.Std > Db[e + 1].Start.Termin.Zeit.Std)))
                            {
                                Db.Reverse(e, 2);
                                change = false;
                            }
                        }
                        else if (Db[e].Typ == cDB.TypCNY)
                        {
                            if ((Db[e].Start.Cny > Db[e + 1].Start.Cny) ||
                                ((Db[e].Start.Cny == Db[e + 1].Start.Cny) &&
                                (Db[e].Start.Termin.Zeit.Std > Db[e + 1].Start.Termin.Zeit.Std)))
                            {
                                Db.Reverse(e, 2);
                                change = false;
                            }
                        }
                        else if (Db[e].Typ == cDB.TypWochenregel)
                        {
                            if ((Db[e].WoRegel.tag > Db[e + 1].WoRegel.tag) ||
                                ((Db[e].WoRegel.tag == Db[e + 1].WoRegel.tag) &&
                                (Db[e].WoRegel.monat > Db[e + 1].WoRegel.monat)))
                            {
                                Db.Reverse(e, 2);
                                change = false;
                            }
                        }
                    }
                }
            } while (change == false);

            // Duplicate pass in which change means nothing was removed, so t advances only when
            // entry e+t survived. Candidates need the same Typ and start hour. Wochenregel entries
            // also need equal tag, wochentag, monat and Dauer. The others need the same end hour
            // and matching start and end for their type, and series entries the same Wiederholung.
            for (e = 0; e < (Db.Count - 1); e++)
            {
                t = 1;
                do
                {
                    change = true;
                    if ((Db[e].Typ == Db[e + t].Typ) &&
                        (Db[e].Start.Termin.Zeit.Std == Db[e + t].Start.Termin.Zeit.Std))
                    {
                        if (Db[e].Typ == cDB.TypWochenregel)
                        {
                            if ((Db[e].WoRegel.tag == Db[e + t].WoRegel.tag) &&
                                (Db[e].WoRegel.wochentag == Db[e + t].WoRegel.wochentag) &&
                                (Db[e].WoRegel.monat == Db[e + t].WoRegel.monat) &&
                                (Db[e].Dauer == Db[e + t].Dauer))
                            {
                                Db.RemoveAt(e + t);
                                change = false;
                            }
                        }
                        else if (Db[e].Ende.Termin.Zeit.Std == Db[e + t].Ende.Termin.Zeit.Std)
                        {
                            if (Db[e].Typ == cDB.TypFix)
                            {
                                if ((Db[e].Start.Termin.Datum.ToDateTime() == Db[e + t].Start.Termin.Datum.ToDateTime()) &&
                                    (Db[e].Ende.Termin.Datum.ToDateTime() == Db[e + t].Ende.Termin.Datum.ToDateTime()))
                                {
                                    Db.RemoveAt(e + t);
                                    change = false;
                                }
                            }
                            else if (Db[e].Typ == cDB.TypFixJJ)
                            {
                                if ((Db[e].Start.Jj.ToDateTime() == Db[e + t].Start.Jj.ToDateTime()) &&
                                    (Db[e].Ende.Jj.ToDateTime() == Db[e + t].Ende.Jj.ToDateTime()))
                                {
                                    Db.RemoveAt(e + t);
                                    change = false;
                                }
                            }
                            else if (Db[e].Typ == cDB.TypOstern)
                            {
                                if ((Db[e].Start.Ostern == Db[e + t].Start.Ostern) &&
                                    (Db[e].Ende.Ostern == Db[e + t].Ende.Ostern))
                                {
                                    Db.RemoveAt(e + t);
                                    change = false;
                                }
                            }
                            else if (Db[e].Typ == cDB.TypCNY)
                            {
                                if ((Db[e].Start.Cny == Db[e + t].Start.Cny) &&
                                    (Db[e].Ende.Cny == Db[e + t].Ende.Cny))
                                {
                                    Db.RemoveAt(e + t);
                                    change = false;
                                }
                            }
                            else if (Db[e].Typ == cDB.TypSerie)
                            {
                                if ((Db[e].Start.Termin.Datum.ToDateTime() == Db[e + t].Start.Termin.Datum.ToDateTime()) &&
                                    (Db[e].Ende.Termin.Datum.ToDateTime() == Db[e + t].Ende.Termin.Datum.ToDateTime()) &&
                                    (Db[e].Wiederholung == Db[e + t].Wiederholung))
                                {
                                    Db.RemoveAt(e + t);
                                    change = false;
                                }
                            }
                        }
                    }
                    if (change == true) { t += 1; }
                } while ((e + t) <= (Db.Count - 1));
            }
        }

        /// <summary>
        /// Switch times first, then date entries; only the switch-time merge needs konfig.
        /// </summary>
        public void Optimize(cKonfig konfig)
        {
            OptimizeSZ(konfig);
            OptimizeDB();
        }

        /// <summary>
        /// Writes date entries before switch times, each tagged with the number of this program.
        /// The owning channel calls this from the highest program down.
        /// </summary>
        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            for (int i = 0; i < Db.Count; i++)
            {
                Db[i].SetEep(eeprom, PNr);
            }

            for (int i = 0; i < Sz.Count; i++)
            {
                Sz[i].SetEep(eeprom, PNr, konfig);
            }
        }

        /// <summary>
        /// Builds one entry from the record currently in the EEPROM buffer, chosen by its code
        /// byte. SbZyklus, SbImpuls, SbSchaltz and SbFixSZ become a cSZ; SbDatBer and SbSerie
        /// become a cDB; any other code is skipped.
        /// </summary>
        public void GetEep(cEep eeprom)
        {
            int prTyp = eeprom.GetBufByte(cEep.SbAdrCode);
            switch (prTyp)
            {
                case cEep.SbZyklus:
                case cEep.SbImpuls:
                case cEep.SbSchaltz:
                case cEep.SbFixSZ:
                    cSZ sz = new cSZ();
                    sz.GetEep(eeprom);
                    Sz.Add(sz);
                    break;

                case cEep.SbDatBer:
                case cEep.SbSerie:
                    cDB db = new cDB();
                    db.GetEep(eeprom);
                    Db.Add(db);
                    break;
            }
        }

        internal void GetStbProfil(
            DatenJson.ObeliskControlProfile obeliskControlProfile,
            cKonfig konfig)
        {
            // Switch-time entries are imported unless feature 512 is set and this is one of the
            // last two special programs, whose switch times cKanal.Expand generates instead. With
            // anzSonder 16, programs 15 and 16 skip them.
            if (konfig.UhrTypT(512) == false ||
                (konfig.UhrTypT(512) == true &&
                pNr < konfig.anzSonder - 1))
            {
                for (int i = 0; i < obeliskControlProfile.entries.Count; i++)
                {
                    cSZ sz = new cSZ();
                    sz.GetStbEntry(obeliskControlProfile.entries[i]);
                    Sz.Add(sz);
                }
            }

            // Program 0 never receives calendar entries, and an ALWAYS calendar (the DauerEin/Aus
            // overrides) is no date entry.
            if (pNr > 0)
            {
                for (int i = 0; i < obeliskControlProfile.calendars.Count; i++)
                {
                    // ALWAYS calendars are skipped; every other calendar type becomes one date
                    // entry.
                    if (obeliskControlProfile.calendars[i].calendarType == eCalendarType.ALWAYS.ToString())
                        continue;
                    cDB db = new cDB();
                    db.GetStbCalendars(obeliskControlProfile.calendars[i]);
                    Db.Add(db);
                }
            }
        }

    }      
}
