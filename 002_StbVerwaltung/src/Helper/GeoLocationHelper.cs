/*
 * Looks up coordinates for an address. It sends one HTTP GET to a geocoding endpoint whose base
 * address comes from the geocoderAddress app setting, reads the whole JSON reply as text and
 * deserializes it into a GoogleGeoLocation.GeoLocation object.
 */
using System.Web;

namespace StbVerwaltung.Helper
{
    public class GeoLocationHelper
    {
        public GoogleGeoLocation.GeoLocation GetLongitudeAndLatidudeByAddress(string country, string city, string street, string streetNumber)
        {
            string jsonstring = string.Empty;
            // The address parts are joined with "+" as they are given. For example, "12", "Main",
            // "Berlin" gives "...json?address=12+Main+Berlin&sensor=true_or_false".
            string googleApiUrl = System.Configuration.ConfigurationManager.AppSettings["geocoderAddress"] + "/maps/api/geocode/json?address=" + streetNumber + "+" + street + "+" + city + "&sensor=true_or_false";
            System.Net.HttpWebRequest apiRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(googleApiUrl);
            // Replies compressed with GZip are decompressed before the reader sees them.
            apiRequest.AutomaticDecompression = System.Net.DecompressionMethods.GZip;
            using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)apiRequest.GetResponse())
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                    {
                        jsonstring = reader.ReadToEnd();
                    }
                }
            }
            // JavaScriptSerializer matches JSON properties to GeoLocation members by name.
            return new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<GoogleGeoLocation.GeoLocation>(jsonstring);
        }

    }
}
