/*
 * Parses a gacha banner: id, name, banner image, time window and cost, the cards it can give with
 * their caps and labels, and how many of each the player has received.
 */
using System;
using System.Collections.Generic;

using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using UnityEngine;

public class ServiceGachaData : ServiceData
{
    public ServiceGachaData()
    {
    }

    public ServiceGachaData(JSONObject json)
    {
        Map(json);
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public string WebBanner { get; set; }
    public long EndTime { get; set; }
	public long StartTime { get; set; }
    public int Cost { get; set; }

	public List<GachaUnit> Cards;
    public override void Map(JSONObject json)
    {
        base.Map(json);

        ID = json.ToJSONInt("id");
        Name = json.ToJSONString("name");
        WebBanner = json.ToJSONString("web_banner");
        EndTime = json.ToJSONLong("end_time");
		StartTime = json.ToJSONLong("start_time");
        Cost = json.ToJSONInt("wb_cost");

        // Cards is rebuilt on every Map call, so received counts always attach to the current card
        // list.
        Cards = new List<GachaUnit>();

        JSONObject cardsJSON = json.GetField("card");

        if (cardsJSON && cardsJSON.list.Count > 0)
        {
            foreach (JSONObject item in cardsJSON.list)
            {
                GachaUnit card = new GachaUnit();
                card.unitID = item.ToJSONInt("id");
                card.max = item.ToJSONInt("count");
                card.labelType = item.ToJSONInt("label");

                Cards.Add(card);
            }
        }

        // cards_received is an object keyed by unit id, and gachaindex walks its keys in step with
        // its values so that each count pairs with its key. For example, keys "101" and "205" with
        // values "2" and "1" set num 2 on the card with unitID 101 and num 1 on the card with 205.
        // Keys with no matching card are skipped.
        int gachaindex = 0;
        JSONObject gachaReceived = json.GetField("cards_received");

        if (gachaReceived && gachaReceived.keys.Count > 0)
        {
            foreach (JSONObject item in gachaReceived.list)
            {
                int index = Cards.FindIndex(delegate(GachaUnit c) { return c.unitID.ToString() == gachaReceived.keys[gachaindex].ToString(); });
                if (index != -1)
                    Cards[index].num = Convert.ToInt32(item.str);
                gachaindex++;
            }
        }
    }
}
