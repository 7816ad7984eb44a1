/*
 * Wrapper for devices.json that holds the device reports as one list under devices.
 */
using System.Collections.Generic;

namespace StbVerwaltung.Data.DatenStb
{
    public class Devices
    {
        public List<StbInfoMessage> devices { get; set; }
    }
}
