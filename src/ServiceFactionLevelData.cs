/*
 * Parses one faction level entry from JSON: a level number, name and title strings, and a points
 * value, all read by key with no fallbacks.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using UnityEngine;

public class ServiceFactionLevelData : ServiceData
{
    public ServiceFactionLevelData()
    {
    }

    public ServiceFactionLevelData(JSONObject json)
    {
        Map (json);
    }

    public int level     { get; set; }
    public string name   { get; set; }
    public string title  { get; set; }
    public int points    { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // Faction level data.
        level  = json.ToJSONInt("level");
        name   = json.ToJSONString("name");
        title  = json.ToJSONString("title");
        points = json.ToJSONInt("points");
    }
}
