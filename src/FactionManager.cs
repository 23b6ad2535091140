/*
 * Holds the server's faction list and level table, the player's own faction info and the minimum
 * level to join. Update methods replace each value whole. Joining and leaving go to the server by
 * coroutine, and the reply handler broadcasts FACTION_INFO_UPDATED, as UpdateMyFaction does.
 */
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class FactionManager : GameManager
{
	// generic server info
	public List<ServiceFactionData> factions { get; private set; }
	public List<ServiceFactionLevelData> factionLevels { get; private set; }

	// myfaction
	public ServiceFactionInfoData factionInfo { get; private set; }

	public int levelReq { get; private set; } // min level for joining a faction

	public FactionManager() {
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setConfig(int level_req) {
		levelReq = level_req;
	}

	public void UpdateFactions(List<ServiceFactionData> data) {
		factions = data;
	}

	public void UpdateFactionLevels(List<ServiceFactionLevelData> data) {
		factionLevels = data;
	}

	public void UpdateMyFaction(ServiceFactionInfoData factionInfo) {
		this.factionInfo = factionInfo;
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}

	public ServiceFactionInfoData getMyFactionInfo() {
		return factionInfo;
	}
	/// <summary>
	/// Returns 0 when the player has no faction info.
	/// </summary>
	public int getMyFactionID() {
		if (factionInfo == null) {
			return 0;
		}
		return factionInfo.id;
	}

	/// <summary>
	/// Linear search by id. Null when the list is unset or nothing matches.
	/// </summary>
	public ServiceFactionData getFaction(int faction_id) {
		if (factions != null) {
			foreach (ServiceFactionData faction in factions) {
				if (faction.id == faction_id) {
					return faction;
				}
			}
		}
		return null;
	}

	public void joinFaction(int faction_id) {
		StartCoroutine(Service.joinFaction(faction_id, onFactionUpdated));
	}

	public void leaveFaction() {
		StartCoroutine(Service.leaveFaction(onFactionUpdated));
	}

	/// <summary>
	/// Only broadcasts; the reply's content is not read here.
	/// </summary>
	public void onFactionUpdated(APIResponse response) {
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}

}
