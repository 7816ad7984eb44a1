/*
 * Plain data holders for city favourites: cStadt keeps a place's position, time zone and name,
 * cLand groups cities under a name, and cFavorit wraps one cStadt.
 */
using System.Collections.Generic;

namespace StbVerwaltung.DatenObelisk
{
    public class cStadt
    {
        public int laenge;
        public int breite;
        public string name = "";
        /// <summary>
        /// 12 is also the zone cFav.ReadOT2 assigns when the key is missing.
        /// </summary>
        public int zeitZone = 12;
        public byte firstChar = 255;
        public byte checkSum = 255;
        public cStadt()
        {
        }
    };

    public class cLand
    {
        public string name;
        public List<cStadt> stadt;
        public cLand()
        {
            stadt = new List<cStadt>();
        }
    }
    public class cFavorit
    {
        public cStadt stadt = new cStadt();

        public cFavorit()
        {
        }
    }
}
