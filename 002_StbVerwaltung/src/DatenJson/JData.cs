using System;
using System.Collections.Generic;
using StbVerwaltung.DatenObelisk;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Stb-Daten einer OT2-Einstellung (nach cData.Expand): je Kanal 1..anzKanal seine Profile und
    /// sein Programm
    /// </summary>
    public class JData
    {
        public List<JKanal> JKanalList { get; set; } = new List<JKanal>();

        public int Device { get; set; }

        public string Version { get; set; }

        public JData(cData data)
        {
            Device = data.Konfig.device;
            Version = data.Konfig.version;
            // Channels are numbered from 1, so data.Kanal[0] is never read; an anzKanal of 0 gives
            // an empty JKanalList.
            for (int k = 1; k <= data.Konfig.anzKanal; k++)
            {
                JKanalList.Add(new JKanal(data.Kanal[k], data.Konfig));
            }
        }
    }

    /// <summary>
    /// Ein Kanal: je Programm 0..anzSonder ein Profil, dazu das Programm des Kanals mit den Namen
    /// der aktiven Profile. Umkehrung von cKanal.GetStbPrograms und cProg.GetStbProfil.
    /// </summary>
    public class JKanal
    {
        /// <summary>
        /// Date entries whose Typ is not a key here are skipped in GetProfile, so only these three
        /// types become calendars.
        /// </summary>
        private static readonly Dictionary<int, eCalendarType> KalenderTyp = new Dictionary<int, eCalendarType>
        {
            { cDB.TypFix, eCalendarType.DATE },
            { cDB.TypFixJJ, eCalendarType.DATE_YEARLY },
            { cDB.TypOstern, eCalendarType.EASTER },
        };

        public List<JProg> jProgList { get; set; } = new List<JProg>();

        public JObeliskControlProgram jObeliskControlProgram { get; set; }

        public JKanal(cKanal kanal, cKonfig konfig)
        {
            cAstro astro = kanal.Astro;
            ObeliskControlProgram program = new ObeliskControlProgram
            {
                deviceName = JTools.GetNameKanal(kanal.KNr),
                // kfSZ und kfAstro haben die Werte von TIME und ASTRO
                programFunction = ((eProgramFunction)kanal.KanalFunktion).ToString(),
                astroConfig = new ObeliskAstroConfig
                {
                    // Modus 2 und 3 (amImpuls) sind beide Impuls
                    astroMode = ((ObeliskAstroConfig.eAstroMode)Math.Min(astro.mode, 2)).ToString(),
                    offsetMorning = astro.offsetMorgens,
                    offsetEvening = astro.offsetAbends,
                    astroZeit = ((ObeliskAstroConfig.eAstroTime)astro.astroZeit).ToString(),
                    astroPulseMode = ((ObeliskAstroConfig.eAstroPulseMode)astro.impulsMode).ToString(),
                    pulseDuration = astro.impulsZeit.ToSek(),
                },
            };
            // The bound is inclusive: anzSonder 2 gives three profiles, program 0 and two special
            // programs. Every profile goes into jProgList, but only active ones are named in the
            // program.
            for (int p = 0; p <= konfig.anzSonder; p++)
            {
                ObeliskControlProfile profile = GetProfile(kanal.KNr, kanal.Prog[p]);
                if (profile.active)
                {
                    program.profileNames.Add(profile.name);
                }
                jProgList.Add(new JProg(profile));
            }
            // Built only after the loop, because the program's Json is serialized in the
            // constructor and must already hold all profile names.
            jObeliskControlProgram = new JObeliskControlProgram(program);
        }

        /// <summary>
        /// Das höhere Programm gewinnt (priority = Programmnummer). Programm 0 gilt immer
        /// (ALWAYS), die Sonderprogramme an ihren Datumseinträgen vom Typ DATE, DATE_YEARLY und
        /// EASTER.
        /// </summary>
        private static ObeliskControlProfile GetProfile(int kanalNr, cProg prog)
        {
            // A profile with neither switching times nor date entries is still built and sent, but
            // it is not listed in the program.
            ObeliskControlProfile profile = new ObeliskControlProfile
            {
                name = JTools.GetNameKanalProg(kanalNr, prog.PNr),
                priority = prog.PNr,
                active = prog.Sz.Count > 0 || prog.Db.Count > 0,
            };
            foreach (cSZ sz in prog.Sz)
            {
                ObeliskControlProfileEntry entry = new ObeliskControlProfileEntry
                {
                    type = ((eEntryType)sz.Typ).ToString(),
                    value = sz.Zustand,
                    time = sz.Zeit.ToSek(),
                };
                // 128 (cProg.Expand) gilt an allen Tagen
                int maske = (sz.WeekDay.Value & 128) > 0 ? 127 : sz.WeekDay.Value;
                // Bit t maps to eWeekDay value t. For example, mask 5 (bits 0 and 2) gives
                // weekdays 0 and 2, and 128 gives all seven.
                for (int t = 0; t < 7; t++)
                {
                    if ((maske & (1 << t)) > 0)
                    {
                        entry.weekDays.Add(((eWeekDay)t).ToString());
                    }
                }
                profile.entries.Add(entry);
            }
            // Program 0 gets the ALWAYS calendar with empty points in addition to any date entries
            // it has.
            if (prog.PNr == 0)
            {
                profile.calendars.Add(new ObeliskControlProfileCalendar
                {
                    calendarType = eCalendarType.ALWAYS.ToString(),
                    startPoint = new ObeliskControlProfilePoint(),
                    endPoint = new ObeliskControlProfilePoint(),
                });
            }
            foreach (cDB db in prog.Db)
            {
                if (KalenderTyp.ContainsKey(db.Typ))
                {
                    profile.calendars.Add(new ObeliskControlProfileCalendar
                    {
                        calendarType = KalenderTyp[db.Typ].ToString(),
                        startPoint = GetPoint(db.Typ, db.Start),
                        endPoint = GetPoint(db.Typ, db.Ende),
                    });
                }
            }
            return profile;
        }

        /// <summary>
        /// Umkehrung von cZeitpunkt.GetProfilPoint*
        /// </summary>
        private static ObeliskControlProfilePoint GetPoint(int typ, cZeitpunkt zeitpunkt)
        {
            // Only the hour of the time is carried over; minutes and seconds are dropped.
            ObeliskControlProfilePoint point = new ObeliskControlProfilePoint { hour = zeitpunkt.Termin.Zeit.Std };
            if (typ == cDB.TypOstern)
            {
                // Easter points carry only the offset, with no year, month or day.
                point.easterOffset = zeitpunkt.Ostern;
            }
            else
            {
                point.year = zeitpunkt.Termin.Datum.Jahr;
                // Monat is 1-based and eMonth starts at 0, so month 3 becomes eMonth value 2.
                point.month = ((eMonth)(zeitpunkt.Termin.Datum.Monat - 1)).ToString();
                point.day = zeitpunkt.Termin.Datum.Tag;
            }
            return point;
        }
    }
}
