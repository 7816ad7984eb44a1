/*
 * Classes that mirror the JSON response of the Google Geocoding web service, so a deserializer can
 * map it by property name. The response has a status and a list of results. Each result carries
 * address components with long and short names, a formatted address, a place id, types, and a
 * geometry holding a latitude/longitude point, its location type and a north-east/south-west
 * viewport.
 */
using System.Collections.Generic;

namespace StbVerwaltung.Helper.GoogleGeoLocation
{

    public class GeoLocation
    {
        public List<result> results { get; set; }
        public string status { get; set; }
    }

    public class result
    {
        public List<address_component> address_components { get; set; }
        public string formatted_address { get; set; }
        public geometry geometry { get; set; }
        public string place_id { get; set; }
        public string[] types { get; set; }
    }

    public class address_component
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public string[] types { get; set; }
    }

    public class geometry
    {
        public glocation location { get; set; }
        public string location_type { get; set; }
        public gviewport viewport { get; set; }
    }

    public class gviewport
    {
        public glocation northeast { get; set; }
        public glocation southwest { get; set; }
    }

    public class glocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

}
