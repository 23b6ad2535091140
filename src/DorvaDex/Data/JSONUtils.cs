using System.Collections.Generic;
using System.Globalization;

namespace DorvaDex.Data
{
	/// <summary>
	/// Typed reads of a JSON object's fields. A null object, a missing field or JSON null gives the
	/// default; numbers may come as JSON numbers or as numeric strings.
	/// </summary>
	public static class JSONUtils
	{
		public static int ToJSONInt(this JSONObject json, string key, int defaultValue = 0)
		{
			return (int)ToJSONLong(json, key, defaultValue);
		}

		public static long ToJSONLong(this JSONObject json, string key, long defaultValue = 0)
		{
			return ToLong(Field(json, key), defaultValue);
		}

		public static int OwnToJSONInt(this JSONObject json)
		{
			return (int)ToLong(json, 0);
		}

		/// <summary>
		/// Numbers and bools give their text, objects and arrays their JSON text.
		/// </summary>
		public static string ToJSONString(this JSONObject json, string key, string defaultValue = "")
		{
			JSONObject node = Field(json, key);
			if (node == null)
			{
				return defaultValue;
			}
			if (node.str != null)
			{
				return node.str;
			}
			return node ? node.ToString() : defaultValue;
		}

		public static bool ToJSONBool(this JSONObject json, string key, bool defaultValue = false)
		{
			JSONObject node = Field(json, key);
			if (node == null || node.str == null)
			{
				return defaultValue;
			}
			bool b;
			if (bool.TryParse(node.str, out b))
			{
				return b;
			}
			double d;
			return double.TryParse(node.str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d != 0 : defaultValue;
		}

		public static List<int> ToJSONIntList(this JSONObject json, string key)
		{
			List<int> result = new List<int>();
			JSONObject node = Field(json, key);
			if (node != null)
			{
				foreach (JSONObject item in node.list)
				{
					result.Add((int)ToLong(item, 0));
				}
			}
			return result;
		}

		/// <summary>
		/// Accepts an array of strings or a single string.
		/// </summary>
		public static List<string> ToJSONStringList(this JSONObject json, string key)
		{
			List<string> result = new List<string>();
			JSONObject node = Field(json, key);
			if (node != null && node.str != null)
			{
				result.Add(node.str);
			}
			else if (node != null)
			{
				foreach (JSONObject item in node.list)
				{
					result.Add(item.str ?? item.ToString());
				}
			}
			return result;
		}

		private static JSONObject Field(JSONObject json, string key)
		{
			return json == null ? null : json.GetField(key);
		}

		private static long ToLong(JSONObject node, long defaultValue)
		{
			if (node == null || node.str == null)
			{
				return defaultValue;
			}
			long l;
			if (long.TryParse(node.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			return double.TryParse(node.str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : defaultValue;
		}
	}
}
