/*
 * Records an item's fusion links: the item ids it is built from and the ids it is used to build.
 * Both come from arrays of objects in the payload.
 */
using System.Collections.Generic;
using DorvaDex.Data;



public class ServiceItemFusionData : ServiceData
{
	public ServiceItemFusionData() {
		From	= new List<int>();
		Into 	= new List<int>();
	}

	public ServiceItemFusionData(JSONObject json)
	{
		Map(json);
	}
	
	public int 		ItemID 		{ get; set; }
	
	public List<int> From		{ get; set; }
	
	public List<int> Into 		{ get; set; }

	/// <summary>
	/// The lists are recreated on every call, so mapping twice does not append duplicates. A
	/// missing "components" or "used_in" key leaves the matching list empty.
	/// </summary>
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		From	= new List<int>();
		Into 	= new List<int>();
		
		ItemID = json.ToJSONInt("item_id", 0);
		
		JSONObject components = null;
		if(json.TryGetField("components",out components))
		{
			foreach(JSONObject item in components.list)
			{
				// Entries without "item_id" are skipped instead of adding a 0.
				if(item.HasField("item_id"))
				{
					From.Add(item.ToJSONInt("item_id", 0));
				}
			}
		}
		
		JSONObject used_in = null;
		if(json.TryGetField("used_in",out used_in))
		{
			foreach(JSONObject item in used_in.list)
			{
				if(item.HasField("item_id"))
				{
					Into.Add(item.ToJSONInt("item_id", 0));
				}
			}
		}
	}
};
