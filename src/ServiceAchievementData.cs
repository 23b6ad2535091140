/*
 * Describes one achievement: its progress toward a target, display text and art, optional rewards
 * and optional requirements, plus speech lines for when it opens and when it completes. The only
 * constructor maps from JSON, and all setters except the speech lists are private, so values come
 * from Map. The reward and requirement blocks are read only when present, and their fields keep
 * their defaults otherwise.
 */
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;
using DorvaDex.Data;
using UnityEngine;

public class ServiceAchievementData : ServiceData
{
    /// <summary>
    /// Type codes that callers can compare against the type property; this class itself does not
    /// use them.
    /// </summary>
    public const int BATTLE_TYPE = 2;
    public const int HELI_UPGRADE_TYPE = 3;
    public const int LEVEL_TYPE = 4;    
    public const int UNIT_UPGRADE_TYPE = 5;
    public const int KONG_TYPE = 6;
    public const int FUSION_TYPE = 8;
    public const int MISSION_TYPE = 10;

	public ServiceAchievementData (JSONObject json)
	{
		Map( json );
	}

    public int achievement_id { get; private set; }
	public int progress { get; private set; }
	public int max_progress { get; private set; }
	public int type { get; private set; }

	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
    public string portrait { get; private set; }

	public int gold { get; private set; }
	public int wb { get; private set; }
	public int card { get; private set; }
	public Vector4 color { get; private set; }
	public int upgradeID { get; private set; }
	public int mission_id { get; private set; }
	public int campaign_id { get; private set; }
	public long endTime { get; private set; }
	public ServiceCardData unit { get; private set; }

    public List<MissionSpeechLine> speechOpen { get; set; }
    public List<MissionSpeechLine> speechComplete { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        name = JSONUtils.ToJSONString(json, "name");
        description = JSONUtils.ToJSONString(json, "description");
        icon = JSONUtils.ToJSONString(json, "icon");
        // A missing portrait falls back to "elia".
        portrait = JSONUtils.ToJSONString(json , "portrait", "elia");
        progress = JSONUtils.ToJSONInt(json, "progress");
        max_progress = JSONUtils.ToJSONInt(json, "max_progress");
        type = JSONUtils.ToJSONInt(json, "type");
        achievement_id = JSONUtils.ToJSONInt(json, "achievement_id");

        // Each speech list comes back empty when its block is missing or has no "line" array.
        speechOpen = getSpeechLines(json.GetField("speech"));
        speechComplete = getSpeechLines(json.GetField("speech_complete"));
        endTime = JSONUtils.ToJSONLong(json, "end_time");

        // Inside "reward", "sc" is stored as gold and "hc" as wb; unit is built only when a "unit"
        // object is present.
        if (json.HasField("reward"))
        {
            JSONObject rewardJson = json.GetField("reward");
            gold = JSONUtils.ToJSONInt(rewardJson, "sc");
            wb = JSONUtils.ToJSONInt(rewardJson, "hc");
            if (rewardJson.HasField("unit"))
            {
                JSONObject unitJson = rewardJson.GetField("unit");
                unit = new ServiceCardData(unitJson);
            }

        }

        // Each requirement sub-object is optional; the ones that are absent leave their ID unset.
        if (json.HasField("req"))
        {
            JSONObject reqJson = json.GetField("req");
            JSONObject upgradeJson = reqJson.GetField("base_upgrade");
            if (upgradeJson != null)
            {
                upgradeID = JSONUtils.ToJSONInt(upgradeJson, "upgrade");
            }
            JSONObject missionJson = reqJson.GetField("mission");
            if (missionJson != null)
            {
                mission_id = JSONUtils.ToJSONInt(missionJson, "id");
            }
            JSONObject campaignJson = reqJson.GetField("campaign");
            if (campaignJson != null)
            {
                campaign_id = JSONUtils.ToJSONInt(campaignJson, "id");
            }

        }
    }

	/// <summary>
	/// Complete once progress reaches the target: 3 of 3 or 4 of 3 is true and 2 of 3 is false, and
	/// a max_progress of 0 makes any non-negative progress complete.
	/// </summary>
	public bool isComplete() {
		return (progress >= max_progress);
	}

    /// <summary>
    /// Returns an empty list unless obj exists and has a "line" field, and in that case returns the
    /// mapped MissionSpeechLine list.
    /// </summary>
    private List<MissionSpeechLine> getSpeechLines(JSONObject obj) {
		List<MissionSpeechLine> speeches = new List<MissionSpeechLine> ();
		if (obj != null && obj.HasField("line")) {
            speeches = JSONObjectExtension_ServiceData.ToJSONList <MissionSpeechLine>(obj, "line");
		}
		return speeches;
	}
}
