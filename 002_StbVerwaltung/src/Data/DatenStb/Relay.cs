/*
 * One relay of a device, given by its name and an integer value.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class Relay
    {
        public string name { get; set; }
        public int value { get; set; }
    }
}
