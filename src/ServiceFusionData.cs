/*
 * Parses a fusion recipe: what it produces (a card or an item), how many, its upgrade target,
 * research state and fuse time, and the cards and items it consumes. getOrder then turns the
 * product into a sort key, using rarity lookups from the card and equipment managers.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using System.Collections.Generic;

public class ServiceFusionData : ServiceData
{
    public ServiceFusionData()
    {
    }

    public ServiceFusionData(JSONObject json)
    {
        Map(json);
    }

    public int FusionID { get; set; }
    public string Name { get; set; }
    public int ItemID { get; set; }
    public int Number { get; set; }
    public int UnitID { get; set; }
    public List<int> CardRequirements { get; set; }
    public List<ServiceItemData> ItemRequirements { get; set; }

    public bool isResearched { get; set; }
    public int UpgradeID { get; set; }
    public int FuseTime { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        FusionID = json.ToJSONInt("id");
        Name = json.ToJSONString("name", "Unknown Fusion");
        UnitID = json.ToJSONInt("card_id");
        ItemID = json.ToJSONInt("item_id");
        Number = json.ToJSONInt("number", 1);
        UpgradeID = json.ToJSONInt("upgrade_id");
        isResearched = json.ToJSONInt("researched") > 0;

        FuseTime = json.ToJSONInt("time");

        // Each resource entry can add a card id, an item requirement, or both. For example,
        // {card_id: 5} adds 5 to CardRequirements, while {item_id: 7, number: 3} adds item 7 with
        // quantity 3. Without a resource field, both lists stay unset.
        if (json.HasField("resource"))
        {
            JSONObject resource = json.GetField("resource");

            CardRequirements = new List<int>();
            ItemRequirements = new List<ServiceItemData>();

            foreach (JSONObject item in resource.list)
            {
                if (item.HasField("card_id"))
                {
                    CardRequirements.Add(item.ToJSONInt("card_id"));
                }

                if (item.HasField("item_id"))
                {
                    ServiceItemData reqItem = new ServiceItemData();
                    reqItem.itemID = item.ToJSONInt("item_id");
                    reqItem.quantity = item.ToJSONInt("number");
                    ItemRequirements.Add(reqItem);
                }
            }
        }
    }

    // initial title sorting algo
	public int getOrder()
	{
		// A card product wins over an item when both ids are positive. For example, rarity 3 and
		// UnitID 1234 give 31234, while an item of rarity 2 with ItemID 4005 gives 20000 + 4005 -
		// 1000 = 23005.
		if(UnitID > 0)
		{
			// card id
			return Managers.Card.getCardRarity(UnitID) * 10000 + UnitID;
		}
		else if(ItemID > 0)
		{
			// downgrade from 4000->3000 to get items in 3000 range
			// item rarity + item id smallest to largest
			return Managers.Equipment.getEquipmentRarity(ItemID) * 10000 + ItemID - 1000;
		}
        else
        {
            // not found?
            return 0;
        }
			
	}
}
