using System.Collections.Generic;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Programm eines Kanals im Stb (/obelisk/control/programs); programFunction ist ein Name aus
    /// eProgramFunction
    /// </summary>
    public class ObeliskControlProgram
    {
        public string deviceName { get; set; }
        public List<string> profileNames { get; set; } = new List<string>();
        public string programFunction { get; set; }
        public ObeliskAstroConfig astroConfig { get; set; }
    }

    /// <summary>
    /// Astroeinstellung eines Kanals; die Werte der Enums sind die von cAstro, pulseDuration in s
    /// </summary>
    public class ObeliskAstroConfig
    {
        public enum eAstroMode
        {
            EVENING_ON_MORNING_OFF = 0,
            EVENING_OFF_MORNING_ON = 1,
            PULSE = 2,
        }

        public enum eAstroTime
        {
            SUNSET = 0,
            TWILIGHT = 1,
            DARKNESS = 2,
        }

        public enum eAstroPulseMode
        {
            EVENING_MORNING = 0,
            MORNING = 1,
            EVENING = 2,
        }

        public string astroMode { get; set; }
        public int offsetMorning { get; set; }
        public int offsetEvening { get; set; }
        public string astroZeit { get; set; }
        public string astroPulseMode { get; set; }
        public int pulseDuration { get; set; }
    }
}
