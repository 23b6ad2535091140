/*
 * Holds an item id and a quantity. The id can come from the caller or from the item's own JSON.
 */
using DorvaDex.Data;



public class ServiceItemData : ServiceData
{
	public ServiceItemData() {}
	
	/// <summary>
	/// The id is set before Map, so a key from the parent object supplies it when the item JSON
	/// lacks "item_id".
	/// </summary>
	public ServiceItemData(int itemID, JSONObject json)
	{
		this.itemID = itemID;
		
		Map(json);
	}
	
	public int				itemID				{ get; set; }
	public int				quantity			{ get; set; }
	
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		if(json.HasField("item_id"))
		{
			this.itemID= json.ToJSONInt("item_id", 0);
		}
		
		// Quantity is read from "number" and is 0 when that key is missing.
		this.quantity	= json.ToJSONInt("number", 0);
	}
}
