namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Time of day (or a duration) in hours, minutes and seconds.
    /// </summary>
    public class cZeit
    {
        public int Std { get; set; }
        public int Min { get; set; }
        public int Sek { get; set; }

        public cZeit()
        {
        }

        public cZeit(int std, int min, int sek)
        {
            Std = std;
            Min = min;
            Sek = sek;
        }

        public int ToSek()
        {
            return Std * 3600 + Min * 60 + Sek;
        }

        public void SekToZeit(int sek)
        {
            Std = sek / 3600;
            Min = sek / 60 % 60;
            Sek = sek % 60;
        }

        public int ToMin()
        {
            return Std * 60 + Min;
        }

        public void MinToZeit(int min)
        {
            Std = min / 60;
            Min = min % 60;
            Sek = 0;
        }

        /// <summary>
        /// Seconds since Monday 00:00 for weekday number woTagNr (1 = Monday, see cWeek).
        /// </summary>
        public int ToWSek(int woTagNr)
        {
            return (woTagNr - 1) * 86400 + ToSek();
        }
    }
}
