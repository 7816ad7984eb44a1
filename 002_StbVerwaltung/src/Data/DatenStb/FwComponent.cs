/*
 * Name and version of one firmware component, both kept as text.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class FwComponent
    {
        public string name { get; set; }
        public string version { get; set; }
    }
}
