using System;
using StbVerwaltung.DatenObelisk;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Namen der Kanäle und Profile im Stb und ihre Nummern in den OT2-Daten
    /// </summary>
    public static class JTools
    {
        private const string NameKanal = "Kanal0";
        private const string NameProg = "Prog";
        private const string NameDauerEin = "DauerEin";
        private const string NameDauerAus = "DauerAus";

        /// <summary>
        /// Relaisname (S1, W1, S2, W2) zu Relaisnummer 1..4
        /// </summary>
        public static int GetNummerRelais(string relais)
        {
            return (int)(eRelaisName)Enum.Parse(typeof(eRelaisName), relais);
        }

        public static string GetNameKanal(int kanalNr)
        {
            return NameKanal + kanalNr.ToString();
        }

        public static string GetNameKanalProg(int kanalNr, int progNr)
        {
            return GetNameKanal(kanalNr) + NameProg + progNr.ToString();
        }

        /// <summary>
        /// "Kanal0n", "Kanal0nProgp", "Kanal0nDauerEin" und "Kanal0nDauerAus" geben n
        /// </summary>
        public static int GetNummerKanal(string name)
        {
            return Convert.ToInt32(name.Substring(NameKanal.Length, 1));
        }

        /// <summary>
        /// "Kanal0nProgp" gibt p. DauerEin und DauerAus sind die Sonderprogramme anzSonder - 1 und
        /// anzSonder eines Stb (siehe cKanal.Expand).
        /// </summary>
        public static int GetNummerProg(string name)
        {
            int anzSonder = cKonstDevice.CAnzSonder[cKonstDevice.DeviceTabTC[1]];
            string rest = name.Substring(NameKanal.Length + 1);
            if (rest == NameDauerEin)
            {
                return anzSonder - 1;
            }
            if (rest == NameDauerAus)
            {
                return anzSonder;
            }
            return Convert.ToInt32(rest.Substring(NameProg.Length));
        }
    }
}
