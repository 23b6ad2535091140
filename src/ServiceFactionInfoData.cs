/*
 * Parses summary numbers for one faction: its id, member count and combined rating.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using UnityEngine;

public class ServiceFactionInfoData : ServiceData
{
    public ServiceFactionInfoData()
    {
    }

    public ServiceFactionInfoData(JSONObject json)
    {
        Map (json);
    }

	public int id            { get; set; }
    public int numMembers    { get; set; }
    public int totalRating   { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // Faction data.
        id          = json.ToJSONInt("faction_id");
        numMembers  = json.ToJSONInt("num_members");
        totalRating = json.ToJSONInt("total_rating");
    }
}
