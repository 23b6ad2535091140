/*
 * Records a unit's fusion links: the card ids it is fused from and the card ids it helps create.
 * Both come from arrays of objects under "components" and "used_in".
 */
using System.Collections.Generic;
using DorvaDex.Data;



public class ServiceUnitFusionData : ServiceData
{
	public ServiceUnitFusionData() {
		From	= new List<int>();
		Into 	= new List<int>();
	}

	public ServiceUnitFusionData(JSONObject json)
	{
		Map(json);
	}
	
	public int 		UnitID 		{ get; set; }
	
	public List<int> From		{ get; set; }
	
	public List<int> Into 		{ get; set; }

	/// <summary>
	/// The lists are recreated on every call, so mapping again replaces them instead of appending.
	/// </summary>
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		From	= new List<int>();
		Into 	= new List<int>();
		
		UnitID = json.ToJSONInt("id", 0);
		
		// These arrays are read with GetField and iterated directly, without the presence check
		// the item version uses.
		JSONObject components = json.GetField("components");
		foreach(JSONObject card in components.list)
		{
			// Entries without "card_id" are skipped.
			if(card.HasField("card_id"))
			{
				From.Add(card.ToJSONInt("card_id", 0));
			}
		}
		
		JSONObject used_in = json.GetField("used_in");
		foreach(JSONObject card in used_in.list)
		{
			if(card.HasField("card_id"))
			{
				Into.Add(card.ToJSONInt("card_id", 0));
			}
		}
	}
};
