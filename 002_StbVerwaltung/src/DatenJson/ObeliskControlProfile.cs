using System.Collections.Generic;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Schaltprofil im Stb (/obelisk/control/profiles)
    /// </summary>
    public class ObeliskControlProfile
    {
        public string name { get; set; }
        public int priority { get; set; }
        public bool active { get; set; }
        public List<ObeliskControlProfileCalendar> calendars { get; set; } = new List<ObeliskControlProfileCalendar>();
        public List<ObeliskControlProfileEntry> entries { get; set; } = new List<ObeliskControlProfileEntry>();
    }

    /// <summary>
    /// Zeitraum eines Profils; calendarType ist ein Name aus eCalendarType
    /// </summary>
    public class ObeliskControlProfileCalendar
    {
        public string calendarType { get; set; }
        public ObeliskControlProfilePoint startPoint { get; set; }
        public ObeliskControlProfilePoint endPoint { get; set; }
    }

    /// <summary>
    /// Anfang oder Ende eines Zeitraums: DATE nutzt year, month (Name aus eMonth), day und hour,
    /// DATE_YEARLY month, day und hour, EASTER easterOffset (Tage ab Ostersonntag) und hour
    /// </summary>
    public class ObeliskControlProfilePoint
    {
        public int year { get; set; }
        public string month { get; set; }
        public int day { get; set; }
        public int hour { get; set; }
        public int easterOffset { get; set; }
    }

    /// <summary>
    /// Schaltzeit eines Profils: type aus eEntryType, value der Zustand, time Sekunden des Tages,
    /// weekDays Namen aus eWeekDay
    /// </summary>
    public class ObeliskControlProfileEntry
    {
        public string type { get; set; }
        public int value { get; set; }
        public int time { get; set; }
        public List<string> weekDays { get; set; } = new List<string>();
    }

    /// <summary>
    /// Arten einer Schaltzeit, die Werte sind cSZ.Typ
    /// </summary>
    public enum eEntryType
    {
        STANDARD = 0,
        PULSE = 1,
        CYCLE = 2,
        FIXED = 3,
    }
}
