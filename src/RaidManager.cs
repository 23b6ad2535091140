/*
 * Keeps the current raids and raid battles taken from API responses. When a response lacks a
 * field, the previous list stays, or an empty list is created if none exists yet.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class RaidManager : GameManager {
	public List<ServiceRaidData> CurrentRaids { get; private set; }
	public List<ServiceRaidBattleData> RaidBattles { get; private set; }
	
	public override void Startup() {
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(JSONObject json)
	{
		if(json.HasField("raids"))
			CurrentRaids = json.ToJSONList<ServiceRaidData>("raids");
		else if(CurrentRaids == null)
			CurrentRaids = new List<ServiceRaidData>();

		if(json.HasField("raid_battles"))
			RaidBattles = json.ToJSONList<ServiceRaidBattleData>("raid_battles");
		else if(RaidBattles == null)
			RaidBattles = new List<ServiceRaidBattleData>();
	}

    public ServiceRaidBattleData GetBattleData(int battleID)
    {
        // A linear search by battle ID that returns the first match, or null when no battle
        // matches.
        for (int i = 0; i < RaidBattles.Count; i++)
        {
            if (RaidBattles[i].BattleID == battleID)
                return RaidBattles[i];
        }
        return null;
    }
}
