/*
 * Collects the rewards from one server result. It holds gold, card ids, two ratings, sp, damage, a
 * message and a list of reward items. The items are built as ServiceItemData through the generic
 * list helper.
 */
using System.Collections.Generic;
using DorvaDex.Data;



public class ServiceRewardData : ServiceData
{
	/// <summary>
	/// Only this constructor pre-creates Cards. The JSON constructor gets it from Map instead.
	/// </summary>
	public ServiceRewardData() 
	{
		Cards = new List<int>();
	}
	
	public ServiceRewardData(JSONObject json)
	{
		Map(json);
	}
	
	public string UserID 				{ get; set; }
	public int Gold 					{ get; set; }
	public List<int> Cards 				{ get; set; }
	public int ArenaRating				{ get; set; }
	public int TrophyRating				{ get; set; }
	public int SP 						{ get; set; }
	public List<ServiceItemData> Items 	{ get; set; }
	public string Message				{ get; set; }
	public int Damage					{ get; set; }

    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		//get player data

		UserID = json.ToJSONString("user_id", "0");
		Gold = json.ToJSONInt("gold", 0);
		Cards = json.ToJSONIntList("card");
		// ArenaRating is read from "rating" and TrophyRating from "xp".
		ArenaRating = json.ToJSONInt("rating", 0);
		TrophyRating = json.ToJSONInt("xp", 0);
		SP = json.ToJSONInt("sp", 0);
	    Message = json.ToJSONString("message", string.Empty);
		Damage = json.ToJSONInt("damage", 0);
		// Each element of "items" becomes a ServiceItemData, whose quantity comes from its
		// "number" key.
		Items = json.ToJSONList<ServiceItemData>("items");
    }
};
