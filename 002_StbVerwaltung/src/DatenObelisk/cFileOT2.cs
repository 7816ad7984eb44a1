using System.Collections.Generic;
using System.Text;

namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Builds an OT2 text in the form cIniFile reads: "[Sec]" lines followed by "key=value" lines,
    /// each ended by "\r\n". Sections keep the order of their first write.
    /// </summary>
    public class cFileOT2
    {
        private List<string> sektionen = new List<string>();
        private Dictionary<string, List<string>> zeilen = new Dictionary<string, List<string>>();

        public void WriteString(string sec, string key, string v)
        {
            if (!zeilen.ContainsKey(sec))
            {
                sektionen.Add(sec);
                zeilen[sec] = new List<string>();
            }
            zeilen[sec].Add(key + "=" + v);
        }

        public void WriteInteger(string sec, string key, int v)
        {
            WriteString(sec, key, v.ToString());
        }

        public void WriteBool(string sec, string key, bool v)
        {
            WriteString(sec, key, v ? "1" : "0");
        }

        public string ListToString()
        {
            StringBuilder text = new StringBuilder();
            foreach (string sec in sektionen)
            {
                text.Append("[" + sec + "]\r\n");
                foreach (string zeile in zeilen[sec])
                {
                    text.Append(zeile + "\r\n");
                }
            }
            return text.ToString();
        }
    }
}
