/*
 * Firmware version as three integers: major, minor and build.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class Version
    {
        public int build { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
    }
}
