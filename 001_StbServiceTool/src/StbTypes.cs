/*
 * Declares plain data classes with public get/set auto-properties and no behavior, plus enums, all
 * nested inside StbTypes so they are named StbTypes.Relay and so on. Several classes are built
 * from others. LogicalDeviceInfo and StbInfoMessage both hold Relay lists, and UpdateProfile holds
 * an UpdateManifest that holds UpdateFileInfo, FwComponent and Version objects. The enums list
 * names that mirror several string properties, such as ipV4AddressType or updateState. No property
 * is typed with an enum, so nothing here checks that such a string holds one of those names.
 */
using System;
using System.Collections.Generic;

namespace StbServiceTool
{
    public class StbTypes
    {
        public class LogicalDeviceProfile
        {
            /// <summary>
            /// No collection property in this file has an initializer, so combinations, devices and
            /// every other list are null until assigned or filled. Code that reads them must allow
            /// for null.
            /// </summary>
            public List<List<bool>> combinations { get; set; }
            public string deviceName { get; set; }
            public string deviceType { get; set; }
            public List<string> devices { get; set; }
            public int startUpValue { get; set; }
        }

        /// <summary>
        /// This name/value pair is reused by LogicalDeviceInfo.relays and StbInfoMessage.relays, so
        /// changing its shape affects both.
        /// </summary>
        public class Relay
        {
            public string name { get; set; }
            public int value { get; set; }
        }

    public class LogicalDeviceInfo
    {
        public string deviceName { get; set; }
        /// <summary>
        /// operatingHours is a long, so unlike the int value fields it can hold counts above
        /// 2,147,483,647.
        /// </summary>
        public long operatingHours { get; set; }
        public string profileName { get; set; }
        public List<Relay> relays { get; set; }
        public int value { get; set; }
    }

    /// <summary>
    /// The string fields here carry names that correspond to e_month, e_occurrencePer,
    /// e_occurrenceType and e_weekDay, but this class neither checks nor converts them.
    /// </summary>
    public class ControlProfileCalendar
    {
        public int day { get; set; }
        public string month { get; set; }
        public int occurrence { get; set; }
        public string occurrencePer { get; set; }
        public string occurrenceType { get; set; }
        public string weekDay { get; set; }
    }

    public class ControlProfilePulse
    {
        /// <summary>
        /// duration is a long with no unit stated in the code, and type holds a name matching
        /// e_pulseType.
        /// </summary>
        public long duration { get; set; }
        public string type { get; set; }
    }

    public class ControlProfileEntry
    {
        /// <summary>
        /// hour, minute and second are separate ints with no range check, so an entry can hold
        /// values such as 25 or 61 unless whatever fills it rejects them.
        /// </summary>
        public int hour { get; set; }
        public int minute { get; set; }
        public int second { get; set; }
        public ControlProfilePulse pulseConfig { get; set; }
        public int value { get; set; }
    }

    public class ControlProfile
    {
        public bool active { get; set; }
        public List<ControlProfileCalendar> calendars { get; set; }
        public List<ControlProfileEntry> entries { get; set; }
        public string name { get; set; }
        public int priority { get; set; }
    }

    public class ControlProgram
    {
        public string deviceName { get; set; }
        /// <summary>
        /// Profiles are referenced by name strings, not by ControlProfile objects, so renaming a
        /// profile leaves these references unchanged unless the caller updates them too.
        /// </summary>
        public List<string> profileNames { get; set; }
    }

        public class CommunicationProfile
        {
            public int conRetries { get; set; }
            public int conRetryWait { get; set; }
            public string emtId { get; set; }
            public string gwIpAddress { get; set; }
            /// <summary>
            /// Ports are plain ints, and nothing here limits them to the 0 to 65535 range a port
            /// can take.
            /// </summary>
            public int gwIpPort { get; set; }
            public string jwtIssuer { get; set; }
            /// <summary>
            /// jwtSecret and the certificate fields are plain strings, so this class does no
            /// encoding or key handling of its own.
            /// </summary>
            public string jwtSecret { get; set; }
            public int localIpPort { get; set; }
            public string localTlsCert { get; set; }
            public string name { get; set; }
            public string purpose { get; set; }
            public string smgwTlsCert { get; set; }
        }

    public class LogbookEntry
    {
        public string dateTime { get; set; }
        public int eventType { get; set; }
        public string level { get; set; }
        public string message { get; set; }
        public string outcome { get; set; }
        /// <summary>
        /// recordNumber is a long while eventType and subjectIdentity are ints. dateTime is a
        /// string rather than a DateTime, so sorting by it compares text.
        /// </summary>
        public long recordNumber { get; set; }
        public int subjectIdentity { get; set; }
    }

        public class SystemDate
        {
            public string systemDate { get; set; }
        }

        public class FwComponent
        {
            public string name { get; set; }
            public string version { get; set; }
        }

        /// <summary>
        /// Inside StbTypes this nested Version hides System.Version, so fwVersion and
        /// fwTargetVersions use these three ints rather than the framework type. Code outside
        /// StbTypes must write StbTypes.Version to reach it.
        /// </summary>
        public class Version
        {
            public int build { get; set; }
            public int majorVersion { get; set; }
            public int minorVersion { get; set; }
        }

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
            /// <summary>
            /// Temperature and voltage readings are kept as strings, so any arithmetic on them
            /// needs a parse first.
            /// </summary>
            public string temperaturValue { get; set; }
            public string voltageValue { get; set; }
        }

        public class CertificateProfile
        {
            public string alias { get; set; }
            public string certData { get; set; }
            public string keyData { get; set; }
            public string type { get; set; }
        }

        public class UpdateFileInfo
        {
            public string fileHash { get; set; }
            public string fileName { get; set; }
            /// <summary>
            /// fileSize is a long, so sizes beyond the int range fit. fileHash is text, and the
            /// manifest's fileDigestAlgo names its algorithm, also as text.
            /// </summary>
            public long fileSize { get; set; }
            public FwComponent fwComponent { get; set; }
        }

        public class UpdateManifest
        {
            public List<UpdateFileInfo> files { get; set; }
            public string fileDigestAlgo { get; set; }
            public List<Version> fwTargetVersions { get; set; }
            public string fwType { get; set; }
            public Version fwVersion { get; set; }
            public List<string> hwTargetTypes { get; set; }
            public List<string> hwTargetVersions { get; set; }
        }

        public class UpdateProfile
        {
            public string commProfile { get; set; }
            public string downloadTime { get; set; }
            public string filePath { get; set; }
            /// <summary>
            /// manifestDigest and manifestDigestAlgo describe the manifest itself, apart from the
            /// per-file hashes in updateManifest.files.
            /// </summary>
            public string manifestDigest { get; set; }
            public string manifestDigestAlgo { get; set; }
            public string manifestPath { get; set; }
            public string name { get; set; }
            public UpdateManifest updateManifest { get; set; }
            public int updateRetries { get; set; }
            /// <summary>
            /// updateState is a string whose expected names match e_updateState, while
            /// updateRetries is an int count.
            /// </summary>
            public string updateState { get; set; }
            public string updateTime { get; set; }
        }

        public class InterfaceConfiguration
        {
            public string ipV4AddressType { get; set; }
            public bool ipV4Enabled { get; set; }
            public string ipV4Gateway { get; set; }
            public string ipV4IpAddress { get; set; }
            public string ipV4NetMask { get; set; }
            public bool ipV6Enabled { get; set; }
        }

        public class NetworkConfiguration
        {
            /// <summary>
            /// The two interfaces are configured separately as cls1 and cls2, and useBridge is a
            /// flag next to them.
            /// </summary>
            public InterfaceConfiguration cls1 { get; set; }
            public InterfaceConfiguration cls2 { get; set; }
            public bool useBridge { get; set; }
        }

        public class NtpConfiguration
        {
            public string ntpServerAddress { get; set; }
            public bool useNtp { get; set; }
        }

        public class TimezoneConfiguration
        {
            /// <summary>
            /// latitude and longitude are ints, so fractional degrees cannot be stored.
            /// </summary>
            public int latitude { get; set; }
            public int longitude { get; set; }
            public string zoneId { get; set; }
        }

        public class Interface
        {
            public List<string> addresses { get; set; }
            public string name { get; set; }
        }

        public class StbInfoMessage
        {
            public List<Interface> interfaces { get; set; }
            public List<Relay> relays { get; set; }
            public string serialNo { get; set; }
        }

        /// <summary>
        /// The enums declare no explicit values, so each member's number is its position counted
        /// from 0: STATIC is 0 and DHCP is 1. Reordering members changes the numbers that any
        /// stored or cast value relies on.
        /// </summary>
        public enum e_ipV4AddressType
        {
            STATIC,
            DHCP
        }

        public enum e_puropse
        {
            HKS3,
            HKS4,
            HKS3_UPDATE,
            UPDATE
        }

        public enum e_type
        {
            SMGW,
            STB,
            SIGNROOT
        }

        public enum e_updateState
        {
            WAITING,
            CHECK_MANIFEST,
            CHECK_FILES,
            DOWNLOADING_MANIFEST,
            DOWNLOADING_FILES,
            WAIT_FOR_UPDATING,
            UPDATING,
            UPDATE_OK,
            UPDATE_ERROR,
            UPDATE_STOPPED
        }
        
        /// <summary>
        /// JANUARY is 0 here while DateTime.Month is 1-based, so month number m maps to (e_month)(m
        /// - 1). For example, March is month 3 and maps to MARCH at 2.
        /// </summary>
        public enum e_month
        {
            JANUARY,
            FEBRUARY,
            MARCH,
            APRIL,
            MAY,
            JUNE,
            JULY,
            AUGUST,
            SEPTEMBER,
            OCTOBER,
            NOVEMBER,
            DECEMBER
        }

        public enum e_occurrencePer
        {
            ONCE,
            DAY,
            WEEK,
            MONTH,
            YEAR
        }
        
        public enum e_pulseType
        {
            PULSE,
            PERSISTENT
        }

        /// <summary>
        /// MONDAY is 0 here, while System.DayOfWeek has Sunday as 0 and Monday as 1, so the two
        /// cannot be cast directly into each other.
        /// </summary>
        public enum e_weekDay
        {
            MONDAY,
            TUESDAY,
            WEDNESDAY,
            THURSDAY,
            FRIDAY,
            SATURDAY,
            SUNDAY
        }
        
        public enum e_occurrenceType
        {
            TIME,
            WEEK_DAY,
            WEEK_OF_YEAR,
            DAY_OF_MONTH,
            DAY_OF_YEAR
        }
        
        public enum e_deviceType
        {
            ON_OFF,
            STEP,
            COMBINATION
        }

        public class NotifierConfiguration
        {
            /// <summary>
            /// maxFailedRequests and reqOkRequests are int thresholds, and periodUnit and
            /// shortPeriodUnit are free-text units. Nothing here keeps shortPeriodValueMin at or
            /// below shortPeriodValueMax.
            /// </summary>
            public int maxFailedRequests { get; set; }
            public string periodUnit { get; set; }
            public int periodValue { get; set; }
            public int reqOkRequests { get; set; }
            public string shortPeriodUnit { get; set; }
            public int shortPeriodValueMax { get; set; }
            public int shortPeriodValueMin { get; set; }
            public string url { get; set; }
        }
    }
}
