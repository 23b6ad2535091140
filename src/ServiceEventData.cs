/*
 * Parses a timed event: its id, display text and art, linked campaign, bundle, event box and
 * achievement ids, and start and end times. Display strings get fixed fallbacks, such as "???" for
 * name and description and a default portrait and icon name.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using UnityEngine;

public class ServiceEventData : ServiceData
{
    public ServiceEventData()
    {
    }

    public ServiceEventData(JSONObject json)
    {
        Map(json);
    }

    public int EventID { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
    public string Portrait { get; set; }
    public string Icon { get; set; }
    public int Campaign { get; set; }
    public int BundlePackage { get; set; }
    public int EventBox { get; set; }

    public int Achievement { get; set; }

    public long StartTime { get; set; }
    public long EndTime { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
		
		EventID = json.ToJSONInt("id");
        Name = json.ToJSONString("name", "???");
        Desc = json.ToJSONString("desc", "???");
        Portrait = json.ToJSONString("portrait", "flamethrower");
        Icon = json.ToJSONString("icon", "icon_player_objective");
        Campaign = json.ToJSONInt("campaign");
        BundlePackage = json.ToJSONInt("bundle_package");
        EventBox = json.ToJSONInt("event_box");
        Achievement = json.ToJSONInt("achievement");
        StartTime = json.ToJSONLong("start_time");
        EndTime = json.ToJSONLong("end_time");
		
		// Each parsed event writes its name to the Unity log.
		Debug.Log ("Loaded event name=" + Name);
    }
}
