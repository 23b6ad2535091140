/*
 * Parses a faction's id, name, description, character and picture, plus its boost tiers as
 * ServiceFactionBoostData entries.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using System.Collections.Generic;
using UnityEngine;

public class ServiceFactionData : ServiceData
{
    public ServiceFactionData()
    {
    }

    public ServiceFactionData(JSONObject json)
    {
        Map (json);
    }

    public int id            { get; set; }
    public string name       { get; set; }
    public string desc       { get; set; }
    public string character  { get; set; }
    public string picture    { get; set; }
  
    public List<ServiceFactionBoostData> boosts { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // Faction data.
        id         = json.ToJSONInt("id");
        name       = json.ToJSONString("name");
        desc       = json.ToJSONString("description");
        // A fixed default character name is passed as the fallback for character; the other string
        // reads pass no fallback.
        character  = json.ToJSONString("character", "elia");
        picture    = json.ToJSONString("picture");

        // Proccess JSONDataArray.
        boosts    = json.ToJSONList<ServiceFactionBoostData>("boost");
    }
}
