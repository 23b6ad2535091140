/*
 * Holds the display and launch data for one map battle, built from campaign, rival or raid service
 * records; each constructor maps its source's fields and sets battleType, and highlightMission
 * broadcasts this object as the selected map target.
 */
using UnityEngine;
using System.Collections.Generic;

using Tyrant.Data;

public class BattleData {
    public ServiceBattleData ServiceData {
        get;
        private set;
    }
    public string Name {
        get;
        private set;
    }
    public string FactionName {
        get;
        private set;
    }
    public long EndTime {
        get;
        private set;
    }
    /// <summary>
    /// An EndTime of zero or less means untimed; the raid and parameterless constructors leave it
    /// at 0.
    /// </summary>
    public bool IsTimed {
        get {
            return EndTime > 0;
        }
    }
    public int PowerLevel {
        get;
        private set;
    }
    public float PowerLevelRating {
        get;
        private set;
    }
    public List<SkillType> Skills {
        get;
        private set;
    }
    public List<MissionSpeechLine> IntroSpeech {
        get;
        private set;
    }

    /// <summary>
    /// Resolves each skill ID through Managers.Card, so Skills keeps the order of data.Skills.
    /// </summary>
    private void InitBaseData(ServiceBattleData data) {
        Name = data.Name;
        Skills = new List<SkillType>();
        foreach(string s in data.Skills) {
            Skills.Add(Managers.Card.GetSkillTypeByID(s));
        }
    }

    /// <summary>
    /// Leaves every property at its default, so Skills and Name are null.
    /// </summary>
    public BattleData() {
    }
    
    public BattleData(ServiceCampaignData campaignData) {
        ServiceData = campaignData;
        InitBaseData(campaignData);
        location_id = campaignData.Location;
        campaign_id = campaignData.CampaignID;
        // Campaign battles use their campaign ID, as text, for battle_id.
        battle_id = campaignData.CampaignID.ToString();
        battleType = TCombatType.Mission;
        EndTime = campaignData.EndTime;
        PowerLevel = (int)campaignData.PowerLevel;
        PowerLevelRating = campaignData.PowerLevelRating;
        sensorLevel = campaignData.SensorLevelReq;
        dominanceLevel = campaignData.DominanceReq;
        desc = campaignData.Desc;
        IntroSpeech = campaignData.SpeechMap;
    }
    
    public BattleData(ServiceRivalData rivalData) {
        ServiceData = rivalData;
        InitBaseData(rivalData);
        FactionName = rivalData.FactionName;
        location_id = rivalData.Location;
        // Rival battles are keyed by the rival's user_id and carry no sensor or dominance
        // requirement.
        battle_id = rivalData.user_id;
        battleType = TCombatType.Hunting;
        EndTime = rivalData.EndTime;
        PowerLevel = (int)rivalData.PowerLevel;
        PowerLevelRating = rivalData.PowerLevelRating;
        sensorLevel = 0;
        dominanceLevel = 0;
        desc = rivalData.Desc;
    }

    /// <summary>
    /// Does not call InitBaseData: Skills is empty, ServiceData, FactionName and IntroSpeech stay
    /// null and EndTime stays 0, so the battle is untimed.
    /// </summary>
    public BattleData(ServiceRaidBattleData raidData) {
        Skills = new List<SkillType>();
        location_id = raidData.RegionID;
        battle_id = raidData.BattleID.ToString();
        battleType = TCombatType.Raid;
        PowerLevel = 0;
        sensorLevel = 0;
        dominanceLevel = 0;
        Name = raidData.Name;
        desc = raidData.Description;

    }

    public int location_id {
        get;
        private set;
    }

    public TCombatType battleType {
        get;
        private set;
    }

    public string battle_id {
        get;
        private set;
    }

    public string desc {
        get;
        private set;
    }

    public int campaign_id {
        get;
        private set;
    }

    /// <summary>
    /// No constructor sets raid_id; it is the only property here with a public setter.
    /// </summary>
    public int raid_id {
        get;
        set;
    }

    public int sensorLevel {
        get;
        private set;
    }

    public int dominanceLevel {
        get;
        private set;
    }

    public void highlightMission()
    {
        Messenger<BattleData>.Broadcast("MAP_TARGET_SELECTED", this);
    }
}
