using System.Collections.Generic;

namespace DorvaDex.Data
{
	/// <summary>
	/// DataObject.convertDataList in extension form (list.convertDataList&lt;T&gt;()).
	/// </summary>
	public static class DataObjectExtensions
	{
		public static List<DataObject> convertDataList<T>(this List<T> list) where T : DataObject
		{
			return DataObject.convertDataList(list);
		}
	}
}
