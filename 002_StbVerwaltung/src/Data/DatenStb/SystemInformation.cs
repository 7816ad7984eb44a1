/*
 * Device system data with firmware, hardware and kernel versions, serial, time, temperature and
 * voltage, most of them as strings; sortFwComponents puts the firmware list into a fixed display
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace StbVerwaltung.Data.DatenStb
{
    public class SystemInformation
    {
        public string controlProfileMode { get; set; }
        public List<FwComponent> fwComponents { get; set; }
        public string fwType { get; set; }
        public Version fwVersion { get; set; }
        public string hwVersion { get; set; }
        public string kernelVersion { get; set; }
        public bool naOk { get; set; }
        public string serialNo { get; set; }
        public string systemTime { get; set; }
        public string temperaturValue { get; set; }
        public string voltageValue { get; set; }

        /// <summary>
        /// Sortiert Fw-Components anhand ihrer Komponente - hat den Effekt, dass die Reihenfolge in der View immer gleich ist.
        /// </summary>
        /// <returns></returns>
        public List<FwComponent> sortFwComponents()
        {
            //Wicht für Reihenfolge der Ausgabe der fwComponents!
            foreach (FwComponent fw in fwComponents)
            {
                // Known names get a digit prefix that fixes their place: kernel 0, application 1,
                // obelisk-support 2, notifier 3, test-support 4. The prefix stays in the name. A
                // second call matches no case, so names are never prefixed twice.
                switch (fw.name)
                {
                    case "stb-application":
                        fw.name = "1" + fw.name;
                        break;
                    case "stb-notifier":
                        fw.name = "3" + fw.name;
                        break;
                    case "stb-test-support":
                        fw.name = "4" + fw.name;
                        break;
                    case "stb-obelisk-support":
                        fw.name = "2" + fw.name;
                        break;
                    case "stb-kernel":
                        fw.name = "0" + fw.name;
                        break;
                    default:
                        break;
                }
            }
            // Sorts by the prefixed names and stores the result back in fwComponents, so the
            // property and the return value are the same new list. Unlisted names keep their text
            // and take part in the same sort.
            fwComponents = fwComponents.OrderBy(x => x.name).ToList(); // alphabetisch/numerisch sortieren
            return fwComponents;
        }
    }
}
