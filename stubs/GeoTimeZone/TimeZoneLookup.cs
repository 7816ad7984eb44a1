// Stand-in for the GeoTimeZone package (TimeZoneLookup): not the real GeoTimeZone, a plain replacement so the
// project's code can run here. It answers the zone whose TZDB location (NodaTime) lies nearest.
using System;
using System.Linq;
using NodaTime.TimeZones;

namespace GeoTimeZone
{
    public static class TimeZoneLookup
    {
        public static TimeZoneResult GetTimeZone(double latitude, double longitude)
        {
            TzdbZoneLocation nearest = TzdbDateTimeZoneSource.Default.ZoneLocations
                .OrderBy(z => Distance(latitude, longitude, z.Latitude, z.Longitude))
                .First();
            return new TimeZoneResult(nearest.ZoneId);
        }

        /// <summary>
        /// Großkreiswinkel zwischen zwei Punkten (Bogenmaß).
        /// </summary>
        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double toRad = Math.PI / 180.0;
            double dLat = (lat2 - lat1) * toRad;
            double dLon = (lon2 - lon1) * toRad;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * toRad) * Math.Cos(lat2 * toRad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }
    }

    public class TimeZoneResult
    {
        public TimeZoneResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}
