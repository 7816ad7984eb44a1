/*
 * cDatum holds a calendar date as three separate integers and converts it to and from DateTime and
 * whole-day OLE Automation serial numbers, while cDatumZeit pairs one cDatum with one cZeit to
 * build a single DateTime. The setters do no checks, so an impossible date only fails when
 * ToDateTime, ToOADate or GetDiffTage builds a DateTime and that constructor throws.
 * CheckSchaltTag is the one correcting step, pulling 29 February back to 28 in non-leap years.
 */
using System;
using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
    public class cDatum
    {
        public const int DefaultSchaltjahr = 2016;
        public const int ProdJahr = 2016;
        public const int AbsJahr = 2000;
        public const int MinJahr = 2008;
        public const int MaxJahr = 2099;

        int jahr;
        int monat;
        int tag;
        public int Jahr { get => jahr; set => jahr = value; }
        public int Monat { get => monat; set => monat = value; }
        public int Tag { get => tag; set => tag = value; }
        
        /// <summary>
        /// A new date starts at 1 January of ProdJahr.
        /// </summary>
        public cDatum()
        {
            jahr = ProdJahr;
            monat = 1;
            tag = 1;
        }

        public void DateToDatum(DateTime dateVar)
        {
            Jahr = dateVar.Year;
            Monat = dateVar.Month;
            Tag = dateVar.Day;  
        }

        public void DatumToDatum(cDatum dateVar)
        {
            Jahr = dateVar.Jahr;
            Monat = dateVar.Monat;
            Tag = dateVar.Tag;
        }

        /// <summary>
        /// The serial counts whole days, so 2 becomes 1 January 1900 because FromOADate starts
        /// counting at 30 December 1899.
        /// </summary>
        public void OADateToDatum(int OADateVar)
        {
            DateToDatum(DateTime.FromOADate(OADateVar));
        }

        public DateTime ToDateTime()
        {
            return new DateTime(Jahr, Monat, Tag, 0, 0, 0);
        }

        /// <summary>
        /// The DateTime is at midnight, so the double already holds a whole number and the cast
        /// loses nothing.
        /// </summary>
        public int ToOADate()
        {
            return (int)new DateTime(Jahr, Monat, Tag).ToOADate();
        }

        /// <summary>
        /// The result is positive when EndeDatum is later. For example, 28 February 2016 to 1 March
        /// 2016 gives 2, because 2016 has a 29 February.
        /// </summary>
        public int GetDiffTage(cDatum EndeDatum)
        {
            DateTime dateBeg = new DateTime(Jahr, Monat, Tag);
            DateTime dateEnd = new DateTime(EndeDatum.Jahr, EndeDatum.Monat, EndeDatum.Tag);
            TimeSpan dateDiff = dateEnd - dateBeg;

            return (int)dateDiff.TotalDays;
        }

        /// <summary>
        /// 29 February 2017 becomes 28 February 2017, while 29 February 2016 is left alone. Other
        /// months are never touched.
        /// </summary>
        public void CheckSchaltTag()
        {
            if (Monat == 2)
            {
                if ((Tag == 29) && (!DateTime.IsLeapYear(Jahr)))
                {
                    Tag = 28;
                }
            }
        }

        /// <summary>
        /// Compares against the names of eMonth values 0 to 11 and stores the position plus one. If
        /// no name matches, Monat keeps its previous value.
        /// </summary>
        public void SetValueMonat(string sMonth)
        {
            for (int i = 0; i < 12; i++)
            {
                if (sMonth == ((eMonth)i).ToString())
                {
                    Monat = i + 1;
                }
            }
        }
    }

    public class cDatumZeit
    {
        public cDatum Datum { get => datum; set => datum = value; }
        public cZeit Zeit { get => zeit; set => zeit = value; }

        cDatum datum = new cDatum();
        cZeit zeit = new cZeit();

        public cDatumZeit()
        {
        }

        /// <summary>
        /// Throws if either the date part or the time part is out of range.
        /// </summary>
        public DateTime ToDateTime()
        {
            return new DateTime(Datum.Jahr, Datum.Monat, Datum.Tag, Zeit.Std, Zeit.Min, Zeit.Sek);
        }
    }
}
