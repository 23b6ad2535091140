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
	
	public int 		UnitID 		{ get; set; }
	
	public List<int> From		{ get; set; }
	
	public List<int> Into 		{ get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		// Both lists are rebuilt on every Map, so remapping never keeps old entries.
		From	= new List<int>();
		Into 	= new List<int>();
		
		UnitID = json.ToJSONInt("item_id", 0);
		
		JSONObject components = null;
		// Either list may be absent; it is then left empty rather than null.
		if(json.TryGetField("components",out components))
		{
			foreach(JSONObject card in components.list)
			{
				// Entries without an "item_id" are skipped instead of adding 0.
				if(card.HasField("item_id"))
				{
					From.Add(card.ToJSONInt("item_id", 0));
				}
			}
		}
		
		JSONObject used_in = null;
		if(json.TryGetField("used_in",out used_in))
		{
			foreach(JSONObject card in used_in.list)
			{
				if(card.HasField("item_id"))
				{
					Into.Add(card.ToJSONInt("item_id", 0));
				}
			}
		}
	}
};
