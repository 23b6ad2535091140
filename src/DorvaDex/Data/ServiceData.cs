namespace DorvaDex.Data
{
	/// <summary>
	/// Base of the records read from server JSON.
	/// </summary>
	public class ServiceData : DataObject
	{
		public virtual void Map(JSONObject json)
		{
		}
	}
}
