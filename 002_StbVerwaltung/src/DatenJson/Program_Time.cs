using Newtonsoft.Json;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Typ für endliche Programmfunktionen
    /// </summary>
    public enum eProgramFunction
    {
        TIME = 0,
        ASTRO = 1,
    }

    /// <summary>
    /// Namen für alle Relais
    /// </summary>
    public enum eRelaisName
    {
        /// <summary>
        /// Numbering starts at 1, so zero is not a valid relay name.
        /// </summary>
        S1 = 1,
        W1 = 2,
        S2 = 3,
        W2 = 4,
    }

    /// <summary>
    /// Wochentage
    /// </summary>
    public enum eWeekDay
    {
        /// <summary>
        /// Monday is 0 here, unlike .NET DayOfWeek where Sunday is 0.
        /// </summary>
        MONDAY = 0,
        TUESDAY = 1,
        WEDNESDAY = 2,
        THURSDAY = 3,
        FRIDAY = 4,
        SATURDAY = 5,
        SUNDAY = 6,
    }
}
