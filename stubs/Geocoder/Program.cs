// Stand-in for the geocoding web service (maps/api/geocode/json): not the real geocoding service, a plain
// replacement so the project's code can run here. It knows only the cities of a CSV file
// (country,city,latitude,longitude).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Geocoder
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Geocoder.exe PREFIX CITIES_CSV");
                return;
            }
            // Kopfzeile überspringen, Spalten: country,city,latitude,longitude
            string[][] cities = File.ReadAllLines(args[1], Encoding.UTF8).Skip(1)
                .Where(l => l.Trim() != "").Select(l => l.Split(',').Select(s => s.Trim()).ToArray()).ToArray();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Geocoder listening on " + args[0] + " with " + cities.Length + " cities");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string query = Uri.UnescapeDataString(ctx.Request.Url.Query.Replace('+', ' '));
                int start = query.IndexOf("address=");
                string address = start < 0 ? "" : query.Substring(start + 8).Split('&')[0];
                // Only a CSV city named in the address as a whole word, case ignored, is found,
                // and the first such row wins; a real geocoding service resolves whole addresses
                // and returns its own formatted_address.
                string[] city = cities.FirstOrDefault(c => (" " + address + " ").IndexOf(" " + c[1] + " ", StringComparison.OrdinalIgnoreCase) >= 0);
                string reply;
                if (ctx.Request.Url.AbsolutePath.EndsWith("/maps/api/geocode/json") && city != null)
                {
                    reply = "{\"status\":\"OK\",\"results\":[{\"formatted_address\":\"" + address.Replace("\"", "").Replace("\\", "") + ", " + city[0]
                        + "\",\"geometry\":{\"location\":{\"lat\":" + city[2] + ",\"lng\":" + city[3] + "}}}]}";
                }
                else
                {
                    reply = "{\"status\":\"ZERO_RESULTS\",\"results\":[]}";
                }
                Console.WriteLine("GET " + ctx.Request.Url.PathAndQuery + " -> " + (city != null ? city[1] : "none"));
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
