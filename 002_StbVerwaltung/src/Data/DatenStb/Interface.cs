/*
 * One named network interface with its addresses kept as unparsed strings.
 */
using System.Collections.Generic;

namespace StbVerwaltung.Data.DatenStb
{
    public class Interface
    {
        public List<string> addresses { get; set; }
        public string name { get; set; }
    }
}
