// Stands in for the reverse-geocoding web service (/maps/api/geocode/xml): a small country table by latitude/longitude boxes.
using System.Globalization;
using System.Security;
using System.Text;

namespace ServerStandIn
{
	public static class Geocoder
	{
		// Code, name, south, north, west, east; the first box holding the point wins, so smaller ones come first.
		static readonly object[][] s_Boxes =
		{
			new object[] { "HK", "Hong Kong", 22.15, 22.57, 113.83, 114.44 },
			new object[] { "TW", "Taiwan", 21.8, 25.4, 119.9, 122.1 },
			new object[] { "SG", "Singapore", 1.16, 1.48, 103.6, 104.1 },
			new object[] { "KR", "South Korea", 34.3, 38.7, 125.0, 129.6 },
			new object[] { "JP", "Japan", 24.0, 45.6, 122.9, 146.0 },
			new object[] { "TH", "Thailand", 6.0, 20.5, 97.3, 105.7 },
			new object[] { "MY", "Malaysia", 0.85, 7.4, 99.6, 119.3 },
			new object[] { "CN", "China", 18.0, 53.6, 73.5, 134.8 },
			new object[] { "NZ", "New Zealand", -47.3, -34.4, 166.4, 178.6 },
			new object[] { "AU", "Australia", -43.7, -10.6, 113.0, 153.7 },
			new object[] { "US", "United States", 24.5, 49.4, -124.8, -66.9 },
			new object[] { "US", "United States", 51.0, 71.5, -170.0, -130.0 },
			new object[] { "US", "United States", 18.9, 22.3, -160.3, -154.8 },
			new object[] { "CA", "Canada", 41.7, 83.1, -141.0, -52.6 },
			new object[] { "GB", "United Kingdom", 49.9, 58.7, -8.2, 1.8 },
		};

		static string[] Find(double lat, double lng)
		{
			foreach (object[] b in s_Boxes)
			{
				if (lat >= (double)b[2] && lat <= (double)b[3] && lng >= (double)b[4] && lng <= (double)b[5])
				{
					return new string[] { (string)b[0], (string)b[1] };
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
			string[] country = Find(lat, lng);
			return Xml(country == null ? "ZERO_RESULTS" : "OK", country);
		}

		static string Xml(string status, string[] country)
		{
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<GeocodeResponse>\n <status>" + status + "</status>\n");
			if (country != null)
			{
				string name = SecurityElement.Escape(country[1]);
				sb.Append(" <result>\n  <type>country</type>\n  <type>political</type>\n  <formatted_address>" + name + "</formatted_address>\n");
				sb.Append("  <address_component>\n   <long_name>" + name + "</long_name>\n   <short_name>" + country[0] + "</short_name>\n");
				sb.Append("   <type>country</type>\n   <type>political</type>\n  </address_component>\n </result>\n");
			}
			return sb.Append("</GeocodeResponse>\n").ToString();
		}
	}
}
