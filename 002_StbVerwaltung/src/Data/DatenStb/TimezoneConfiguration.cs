/*
 * Location settings for a time zone: coordinates as doubles, zone and country identifiers, and
 * country and city names.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class TimezoneConfiguration
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string zoneId { get; set; }
        public string countryId { get; set; }
        public string country { get; set; }
        public string city { get; set; }
    }
}
