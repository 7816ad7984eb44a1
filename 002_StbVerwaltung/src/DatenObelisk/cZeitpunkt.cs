using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Start or end of a date entry: a date with hour (Termin), the same day and month in the leap
    /// year 2016 (Jj), and the day offsets from Easter (Ostern) and Chinese New Year (Cny).
    /// </summary>
    public class cZeitpunkt
    {
        public cDatumZeit Termin { get; set; } = new cDatumZeit();
        public cDatum Jj { get; set; } = new cDatum();
        public int Ostern { get; set; }
        public int Cny { get; set; }

        public void GetProfilPointDate(ObeliskControlProfilePoint point)
        {
            GetProfilPointDateYearly(point);
            Termin.Datum.Jahr = point.year;
        }

        public void GetProfilPointDateYearly(ObeliskControlProfilePoint point)
        {
            Termin.Datum.Jahr = cDatum.DefaultSchaltjahr;
            Termin.Datum.SetValueMonat(point.month);
            Termin.Datum.Tag = point.day;
            Termin.Zeit.Std = point.hour;
            Jj.DatumToDatum(Termin.Datum);
        }

        public void GetProfilPointEaster(ObeliskControlProfilePoint point)
        {
            Ostern = point.easterOffset;
            Termin.Zeit.Std = point.hour;
        }
    }
}
