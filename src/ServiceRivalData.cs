/*
 * Describes an opponent for a hunting battle, built on the shared battle data base class. It maps
 * the rival's user id, rating, rewards, description and faction. It then turns the "items" object,
 * keyed by item id, into ServiceItemData entries.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;



public class ServiceRivalData : ServiceBattleData
{

    public ServiceRivalData(JSONObject json)
    {

        Map(json);
    }

    public string user_id { get; private set; }

    public int commander { get; private set; }

    public int gold { get; private set; }
    public int sp { get; private set; }

    public int rating { get; private set; }

    public string Desc { get; private set; }

	public int faction_id { get; private set; }
	
	public string FactionName { get; private set; }
	
	/// <summary>
	/// Every rival selects the hunting combat type, and user_id serves as its selection id.
	/// </summary>
	public override TCombatType BattleType { get { return TCombatType.Hunting; } }
	
	public override string SelectionID { get { return user_id; } }
	
	public  List<ServiceItemData>			items																				{ get; private set; }

    public override void Map(JSONObject json)
    {
		base.Map(json);
		
		user_id = json.ToJSONString("user_id", "0");
		
		// The rating comes from "hunting_elo".
		rating = json.ToJSONInt("hunting_elo", 0);

		commander = json.ToJSONInt("commander", 0);

		gold = json.ToJSONInt("gold", 0);

		sp = json.ToJSONInt("sp", 0);

		// Level is not assigned in this class, so the fallback text uses its value as it stands
		// after base.Map.
		Desc = json.ToJSONString("desc", "Level: " + Level.ToString());
		
		faction_id = json.ToJSONInt("faction_id", 0);
		
		FactionName = json.ToJSONString("faction_name", string.Empty);
		
		// Recreated on every Map, so it is empty rather than null when "items" is missing.
		items = new List<ServiceItemData>();
		
        if (json.HasField("items"))
        {
			// The index is incremented for every entry, including skipped ones, so keys[i] stays
			// aligned with list. Given {"12":{"number":3}}, the entry becomes item 12 with
			// quantity 3, unless its own "item_id" overrides the id.
			int i = 0;
            JSONObject itemsJson = json.GetField("items");
			
			foreach (JSONObject item in itemsJson.list)
			{
				if(item.Key != null)
				{
					items.Add(new ServiceItemData(Convert.ToInt32(itemsJson.keys[i]),item));
				}
				
				i++;
			}
        }
    }
};
