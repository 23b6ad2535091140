using System.Collections.Generic;

namespace DorvaDex.Data
{
	/// <summary>
	/// Base of every data record; a record tests true when it exists.
	/// </summary>
	public class DataObject
	{
		public static List<DataObject> convertDataList<T>(List<T> list) where T : DataObject
		{
			return new List<DataObject>(list);
		}

		public static implicit operator bool(DataObject o)
		{
			return o != null;
		}
	}
}
