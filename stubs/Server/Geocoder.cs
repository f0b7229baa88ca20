// Stands in for the reverse-geocoding web service (/maps/api/geocode/xml): a small country table by latitude/longitude boxes, answering the country code.
using System.Globalization;
using System.Text;

namespace ServerStandIn
{
	public static class Geocoder
	{
		// Code, south, north, west, east: the countries of the client's country table, and Singapore outside it.
		static readonly (string Code, double South, double North, double West, double East)[] s_Boxes =
		{
			("HK", 22.15, 22.57, 113.83, 114.44),
			("TW", 21.8, 25.4, 119.9, 122.1),
			("SG", 1.16, 1.48, 103.6, 104.1),
			("JP", 24.0, 45.6, 122.9, 146.0),
			("AU", -43.7, -10.6, 113.0, 153.7),
			("US", 24.5, 49.4, -124.8, -66.9),
		};

		static string Find(double lat, double lng)
		{
			foreach ((string Code, double South, double North, double West, double East) b in s_Boxes)
			{
				if (lat >= b.South && lat <= b.North && lng >= b.West && lng <= b.East)
				{
					return b.Code;
				}
			}
			return null;
		}

		// latlng is "LAT,LNG"; an unreadable or unlisted place answers ZERO_RESULTS.
		public static string Answer(string latlng)
		{
			string[] parts = (latlng ?? string.Empty).Split(',');
			double lat, lng;
			if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
				|| !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng))
			{
				return Xml("ZERO_RESULTS", null);
			}
			string country = Find(lat, lng);
			return Xml(country == null ? "ZERO_RESULTS" : "OK", country);
		}

		static string Xml(string status, string country)
		{
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<GeocodeResponse>\n <status>" + status + "</status>\n");
			if (country != null)
			{
				sb.Append(" <result>\n  <address_component>\n   <short_name>" + country + "</short_name>\n   <type>country</type>\n  </address_component>\n </result>\n");
			}
			return sb.Append("</GeocodeResponse>\n").ToString();
		}
	}
}
