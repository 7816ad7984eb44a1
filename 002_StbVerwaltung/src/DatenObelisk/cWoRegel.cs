namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Week rule of a date entry: the tag-th weekday wochentag (cWeek numbering) in month monat.
    /// </summary>
    public class cWoRegel
    {
        public int tag;
        public int wochentag;
        public int monat;
    }
}
