/*
 * One faction boost tier: the level it applies at and the skill bonuses it grants, each parsed as
 * a CardSkill from the skill array.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using System.Collections.Generic;
using UnityEngine;

public class ServiceFactionBoostData : ServiceData
{
    public ServiceFactionBoostData()
    {
    }

    public ServiceFactionBoostData(JSONObject json)
    {
        Map (json);
    }

    public int level  { get; set; }
    public List<CardSkill> skillBonusList { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // Faction boost data.
        level = json.ToJSONInt("level");
        skillBonusList = json.ToJSONList<CardSkill>("skill");
    }
}
