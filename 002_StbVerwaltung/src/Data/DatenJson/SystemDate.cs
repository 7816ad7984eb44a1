/*
 * Carries one system date as an unparsed string in systemDate.
 */
namespace StbVerwaltung.Data.DatenJson
{
    public class SystemDate
    {
        public string systemDate { get; set; }
    }
}
