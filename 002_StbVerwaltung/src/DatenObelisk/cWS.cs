/*
 * Plain data record: a cDatum, a cZeit and two integer fields.
 */
namespace StbVerwaltung.DatenObelisk
{
    public class cWS
    {
        public cDatum datum = new cDatum();
        public cZeit stunde = new cZeit();
        public int eigeneRegel;
        public int woTag;
    }
}
