// Stand-in for Google's reverse-geocoding server, which these machines can't reach. It listens on
// 127.0.0.1 and answers ?latlng=LAT,LON with a GeocodeResponse holding the postal code, province and
// town of the nearest place in places.csv.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Phone
{
    static class Geocoder
    {
        /// <summary>Starts the server and gives the address to ask it at.</summary>
        public static string Start(string placesFile)
        {
            var places = File.ReadAllLines(placesFile).Skip(1).Select(line => line.Split(',')).ToArray();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    Answer(listener.GetContext(), places);
                }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/maps/api/geocode/xml";
        }

        static void Answer(HttpListenerContext context, string[][] places)
        {
            var response = new XElement("GeocodeResponse");
            try
            {
                // Only latlng is read, and any key parameter is ignored. Google's service refuses
                // a request that has no valid API key.
                var latlng = context.Request.QueryString["latlng"].Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                double Distance(string[] place)
                {
                    double north = double.Parse(place[4], CultureInfo.InvariantCulture) - latlng[0];
                    double east = (double.Parse(place[5], CultureInfo.InvariantCulture) - latlng[1]) * Math.Cos(latlng[0] * Math.PI / 180);
                    return north * north + east * east;
                }
                var nearest = places.OrderBy(Distance).First();
                // Always gives one result with three components, each with short_name equal to
                // long_name. Google may give several results, more component types and abbreviated
                // short names.
                response.Add(new XElement("status", "OK"), new XElement("result",
                    Component(nearest[1], "postal_code"), Component(nearest[2], "administrative_area_level_2"), Component(nearest[3], "locality")));
            }
            catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException)
            {
                response.Add(new XElement("status", "INVALID_REQUEST"));
            }
            byte[] body = Encoding.UTF8.GetBytes(response.ToString());
            context.Response.ContentType = "application/xml; charset=UTF-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static XElement Component(string name, string type)
        {
            return new XElement("address_component", new XElement("long_name", name), new XElement("short_name", name), new XElement("type", type));
        }
    }
}
