using System.Collections.Generic;

namespace DorvaDex.Data
{
	/// <summary>
	/// Maps every child of an array or object into a new T; a missing node gives an empty list.
	/// </summary>
	public static class JSONObjectExtension_ServiceData
	{
		public static List<T> ToJSONList<T>(this JSONObject json, string key) where T : ServiceData, new()
		{
			return ToJSONList<T>(json == null ? null : json.GetField(key));
		}

		public static List<T> ToJSONList<T>(this JSONObject json) where T : ServiceData, new()
		{
			List<T> result = new List<T>();
			if (json != null)
			{
				foreach (JSONObject item in json.list)
				{
					T data = new T();
					data.Map(item);
					result.Add(data);
				}
			}
			return result;
		}
	}
}
