/*
 * Collects the data kept for one Stb: network address, serial number, a user note, a checked flag,
 * an offline flag and a time stamp. It also holds nested configuration objects, relay states as
 * parallel actual and target lists, control programs and logical device information.
 */
using System;
using StbVerwaltung.DatenJson;
using StbVerwaltung.Data.DatenStb;
using System.Collections.Generic;
using StbVerwaltung.Message;
using LogicalDeviceInfo = StbServiceTool.StbTypes.LogicalDeviceInfo;

namespace StbVerwaltung.DatenStb
{
    public class Stb
    {
        public string IpAdress { get; set; }

        public string SerialNumber { get; set; }

        public string Note { get; set; }

        public bool IsChecked { get; set; }

        public bool Offline { get; set; }

        public string TimeStamp { get; set; }

        public int Index { get; set; }

        public SystemInformation systemInformation { get; set; }

        public TimezoneConfiguration timezoneConfiguration { get; set; }

        public Address Address { get; set; }

        public string ot2FileString { get; set; }

        public JObeliskControlInfo obeliskControlInfo { get; set; }

        public List<int> relaysStatusActual { get; set; }

        public List<int> relaysStatusTarget { get; set; }

        public List<JObeliskControlProgram> obeliskControlProgramList { get; set; }

        public List<LogicalDeviceInfo> logicalDevicesInfo { get; set; }

        public Stb()
        {
            // Only Address is created up front, so callers can write its fields right after
            // construction; every list and other object stays null until assigned.
            Address = new Address();
        }
    }
}
