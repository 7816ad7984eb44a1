/*
 * One device report as stored in devices.json: interfaces, relays, serial number, a timestamp
 * string (Unix seconds once stored by the host) and an offline flag.
 */
using StbVerwaltung.Data.DatenStb;
using System.Collections.Generic;

namespace StbVerwaltung.Data.DatenStb
{
    public class StbInfoMessage
    {
        public List<Interface> interfaces { get; set; }
        public List<Relay> relays { get; set; }
        public string serialNo { get; set; }
        public string timeStamp { get; set; }
        public bool offline { get; set; }
    }
}
