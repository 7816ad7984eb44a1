/*
 * One file of an update: its name, size, hash string and the firmware component it belongs to.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class UpdateFileInfo
    {
        public string fileHash { get; set; }
        public string fileName { get; set; }
        public long fileSize { get; set; }
        public FwComponent fwComponent { get; set; }
    }
}
