namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Weekday mask. Weekday numbers run 1 (Monday) to 7 (Sunday), day n is bit n - 1, so bit i
    /// is eWeekDay i. Bit 7 (128) marks a switching time of a special program that holds on every
    /// day of its dates (cProg.Expand).
    /// </summary>
    public class cWeek
    {
        public int Value { get; set; }

        public cWeek(int mask)
        {
            Value = mask;
        }

        /// <summary>
        /// Mask of one weekday number; 0 gives the empty mask.
        /// </summary>
        public static int WoTagNrToWeekDay(int woTagNr)
        {
            return (1 << woTagNr) >> 1;
        }

        /// <summary>
        /// Number of the first weekday set, 0 if none is set.
        /// </summary>
        public int ToFirstWoTagNr()
        {
            for (int nr = 1; nr <= 7; nr++)
            {
                if ((Value & WoTagNrToWeekDay(nr)) > 0) return nr;
            }
            return 0;
        }

        public int Anzahl()
        {
            int anzahl = 0;
            for (int nr = 1; nr <= 7; nr++)
            {
                if ((Value & WoTagNrToWeekDay(nr)) > 0) anzahl++;
            }
            return anzahl;
        }
    }
}
