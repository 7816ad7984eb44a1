using System.Text;

namespace StbVerwaltung.DatenObelisk
{
    public class cFav
    {
        /// <summary>
        /// The device stores at most 10 favourites.
        /// </summary>
        public const uint FavMax = 10;

        public cFavorit[] favorit = new cFavorit[FavMax];
        int adrEep = 0;

        private const int OffsTJFavorit = 2122;
        private const int OffsFavAnzStadt = 2;
        private const int OffsFavOffsStadt = 4;
        private const int OffsFavZeichensatz = 6;
        private const int OffsFavVersion = 7;
        private const int OffsFavoritStadt = 8;

        private const int LenFavoritStadt = 6;
        private const int OffsFavoritLaenge = 2;
        private const int OffsFavoritBreite = 4;
        private const int OffsFavoritZeitZone = 5;

        public cFav()
        {
            for (uint i = 0; i < FavMax; i++)
            {
                favorit[i] = new cFavorit();
            }
        }

        string GetNameFav(int k)
        {
            return "DataF" + k.ToString();
        }

        /// <summary>
        /// All ten sections are read. A missing section gives an empty name and time zone 12.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypT(24))
            {
                string s1;
                for (int i = 0; i < FavMax; i++)
                {
                    s1 = GetNameFav(i);
                    favorit[i].stadt.name = ini.ReadString(s1, "Na", "");
                    favorit[i].stadt.laenge = ini.ReadInteger(s1, "La", 0);
                    favorit[i].stadt.breite = ini.ReadInteger(s1, "Br", 0);
                    favorit[i].stadt.zeitZone = ini.ReadInteger(s1, "Zz", 12);
                }
            }

        }


        /// <summary>
        /// Only named slots are written, each under its own section; ReadOT2 gives the missing
        /// ones an empty name again.
        /// </summary>
        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypT(24))
            {
                string s1;
                for (int i = 0; i < FavMax; i++)
                {
                    if (favorit[i].stadt.name.Length == 0)
                        continue;
                    s1 = GetNameFav(i);
                    fileOT2.WriteString(s1, "Na", favorit[i].stadt.name);
                    fileOT2.WriteInteger(s1, "La", favorit[i].stadt.laenge);
                    fileOT2.WriteInteger(s1, "Br", favorit[i].stadt.breite);
                    fileOT2.WriteInteger(s1, "Zz", favorit[i].stadt.zeitZone);
                }
            }

        }

        /// <summary>
        /// A favourite counts as used when its name is not empty.
        /// </summary>
        int GetAnzFav()
        {
            int result;
            result = 0;
            for (int i = 0; i < FavMax; i++)
            {
                if (favorit[i].stadt.name.Length > 0)
                    result++;
            }
            return result;
        }
        public void SetAdressenEep(cEep eeprom)
        {
            adrEep = eeprom.adrEinstellungen + OffsTJFavorit;
        }


        /// <summary>
        /// Layout: a header, then a table of 6 bytes per city, then the names. k starts just after
        /// the table. Example: with 3 cities the first name is at offset 8 + 18 = 26. Empty slots
        /// are skipped, so table entry i holds the i-th named favourite.
        /// </summary>
        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                int k;
                int n = -1;
                int nofStadt;
                string s1;

                nofStadt = GetAnzFav();
                k = OffsFavoritStadt + (LenFavoritStadt * nofStadt);

                eeprom.SetWord(adrEep + OffsFavAnzStadt, nofStadt);
                eeprom.SetWord(adrEep + OffsFavOffsStadt, OffsFavoritStadt);
                eeprom.SetByte(adrEep + OffsFavZeichensatz, 1);
                eeprom.SetByte(adrEep + OffsFavVersion, 0);
                for (int i = 0; i < nofStadt; i++)
                {
                    do
                    {
                        n++;
                    } while (favorit[n].stadt.name.Length == 0);
                    // Each table entry starts with the offset of its name, taken from the start of
                    // the block.
                    eeprom.SetWord(adrEep + OffsFavoritStadt + i * LenFavoritStadt, k);
                    eeprom.SetWord(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritLaenge, favorit[n].stadt.laenge);
                    eeprom.SetByte(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritBreite, favorit[n].stadt.breite);
                    eeprom.SetByte(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritZeitZone, favorit[n].stadt.zeitZone);
                    s1 = favorit[n].stadt.name;
                    // The name is written one byte per character, and bit 7 is set on the last
                    // character to mark its end. Only the low 7 bits of the other characters are
                    // kept, so a character above 127 cannot end the name early.
                    for (int j = 0; j < s1.Length - 1; j++)
                    {
                        eeprom.SetByte(adrEep + k, s1[j] & 127);
                        k++;
                    }
                    eeprom.SetByte(adrEep + k, s1[s1.Length - 1] | 128);
                    k++;
                }
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp(4) || konfig.ObeliskTyp(7))
            {
                int offsStadt;
                int nofStadt;

                // Only the low byte of the count word is read. A count above FavMax is taken as no
                // favourites at all.
                nofStadt = eeprom.GetByte(adrEep + OffsFavAnzStadt);
                if (nofStadt > FavMax)
                {
                    nofStadt = 0;
                }
                for (int i = 0; i < nofStadt; i++)
                {
                    // The name offset is a word, as SetEep writes it.
                    offsStadt = eeprom.GetWord(adrEep + OffsFavoritStadt + i * LenFavoritStadt);
                    // The casts restore signs: longitude as a signed 16-bit value, latitude as a
                    // signed byte.
                    favorit[i].stadt.laenge = (short)(eeprom.GetWord(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritLaenge));
                    favorit[i].stadt.breite = (sbyte)(eeprom.GetByte(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritBreite));
                    favorit[i].stadt.zeitZone = eeprom.GetByte(adrEep + OffsFavoritStadt + (i * LenFavoritStadt) + OffsFavoritZeitZone);
                    favorit[i].stadt.name = eeprom.GetString(adrEep + offsStadt);
                }
                // Slots the device does not hold are cleared.
                for (int i = nofStadt; i < FavMax; i++)
                {
                    favorit[i] = new cFavorit();
                }

            }
        }
    } // class cFav
}
