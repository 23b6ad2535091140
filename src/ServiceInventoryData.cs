/*
 * Holds how many of one item the player owns, read from "item_id" and "num_owned", each 0 when
 * missing.
 */
using DorvaDex.Data;



public class ServiceInventoryData : ServiceData
{
	public ServiceInventoryData() {}
	
	public ServiceInventoryData(JSONObject json)
	{
		Map(json);
	}
	
	public int				ItemID						{ get; set; }
	public int				NumOwned					{ get; set; }
	
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		ItemID = json.ToJSONInt("item_id", 0);
		
		NumOwned = json.ToJSONInt("num_owned", 0);
	}
};
