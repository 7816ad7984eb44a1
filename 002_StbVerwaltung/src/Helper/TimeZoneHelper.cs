using System;
using System.IO;
using System.Linq;
using System.Timers;
using System.Xml.Serialization;

using StbVerwaltung.Message;

namespace StbVerwaltung.Helper
{
    public class TimeZoneHelper
    {
        #region public methods

            /// <summary>
            /// XML-Datei einlesen
            /// </summary>
        private static ZoneTzid xml;
        /// <summary>
        /// Loads the mapping file once; if loading fails, xml stays null and the file is read again
        /// on the next call.
        /// </summary>
        private static void readTimeZoneXml()
        {
            if (xml == null)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ZoneTzid));
                try
                {
                    // Relative to the application base directory, so the XML file must be deployed
                    // under Helper\TimeZone. Opened for reading only, so a read-only site or a
                    // concurrent load does not block it.
                    using (Stream reader = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Helper\\TimeZone\\windowsZones.xml", FileMode.Open, FileAccess.Read))
                    {
                        xml = (ZoneTzid)serializer.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(ex.Message, Logger.eLoggingType.ERROR);
                    xml = null;
                }
            }
        }

        /// <summary>
        /// Maps an Olson/IANA id to a Windows TimeZoneInfo, returning null when the file, the id or
        /// the system zone is missing.
        /// </summary>
        public static TimeZoneInfo OlsonTimeZoneToTimeZoneInfo(String olsonTimeZoneId)
        {
            readTimeZoneXml();
            if (xml == null)
            {
                return null;
            }
            // The first matching node wins.
            foreach (supplementalDataWindowsZonesMapTimezonesMapZone node in xml.windowsZones.mapTimezones.mapZone)
            {
                // type ist eine Liste als ein string (Leerzeichen-getrennt): erst teilen, dann exakt vergleichen
                if (node.type.Split(' ').Contains(olsonTimeZoneId))
                {
                    // timezone für c# Datenformat
                    TimeZoneInfo tz = null;
                    try
                    {
                        // The two exceptions below return null instead of propagating.
                        tz = TimeZoneConverter.TZConvert.GetTimeZoneInfo(node.other);
                    }
                    catch (TimeZoneNotFoundException)
                    {
                    }
                    catch (InvalidTimeZoneException)
                    {
                    }

                    return tz;
                }
            }
            return null;
        }
        #endregion
    }
}
