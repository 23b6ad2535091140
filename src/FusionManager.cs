/*
 * Holds the fusion catalogue as a list plus a lookup by FusionID, both built by setFusionData,
 * which broadcasts FUSIONS_UPDATED. Per-unit and per-item info is fetched by coroutine straight
 * into the caller's callback. startFusion sends the request and records the achievement at once,
 * without waiting for the reply, which only shows a message.
 */
using UnityEngine;
using System.Collections.Generic;

using DorvaDex.Data;
using Tyrant.Data;
using System.Linq;

[AddComponentMenu("Tyrant/Managers/Fusion Manager")]
public class FusionManager : GameManager
{
    protected List<ServiceFusionData> fusionData;
	protected Dictionary<int,ServiceFusionData> fusionLookup;
    
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public List<ServiceFusionData> getFusionData() {
		return fusionData;
	}

	public void getFusionDataForUnit(int unit_id, APICallback function) {
		StartCoroutine(Service.getUnitInfo(unit_id, function));
	}
	public void getFusionDataForItem(int equip_id, APICallback function) {
		StartCoroutine(Service.getItemInfo(equip_id, function));
	}
	public void setFusionData(List<ServiceFusionData> fusionData) {
		this.fusionData = fusionData;
		
		// When an ID repeats, the first entry is kept and later ones are logged and left out of
		// the lookup.
		fusionLookup = new Dictionary<int, ServiceFusionData>();
		foreach (ServiceFusionData fusion in fusionData) {
			if (fusionLookup.ContainsKey(fusion.FusionID)) {
				Debug.Log("Duplicate fusion id="+fusion.FusionID);
			} else {
				fusionLookup.Add(fusion.FusionID, fusion);
			}
		}
		Messenger.Broadcast("FUSIONS_UPDATED");
	}

	public ServiceFusionData getFusionByID(int fusion_id) {
		// setFusionData must have run, or the lookup does not exist yet.
		if (fusionLookup.ContainsKey(fusion_id)) {
			return fusionLookup[fusion_id];
		}
		return null;
	}
    public ServiceFusionData getFusionByUnitID(int unit_id)
    {
        // Unlike getFusionByID, this has no null result: LINQ First throws when no fusion has this
        // UnitID.
        return fusionData.First(f => f.UnitID == unit_id);
    }

	/// <summary>
	/// Returns 0 before any data is set. Otherwise counts only researched fusions.
	/// </summary>
	public int getNumFusions() {
		if (fusionData == null) {
			return 0;
		}
		int num = 0;
		foreach (ServiceFusionData f in fusionData) {
			if (f.isResearched) {
				num += 1;
			}
		}
		return num;
	}

	public void startFusion(int fusion_id, List<int> components) {
		StartCoroutine(Service.startFusion(fusion_id, components, onStartFusion));
		// The fusion must exist in the lookup. The achievement is recorded before the server
		// replies, so it is recorded even if the fusion later fails. A positive ItemID counts as
		// an equipment fusion and takes precedence over UnitID.
		ServiceFusionData fusion = getFusionByID(fusion_id);
		if (fusion.ItemID > 0) {
			Managers.Achievement.recordFuseEquipment(fusion.ItemID);
		} else if (fusion.UnitID > 0) {
			Managers.Achievement.recordFusion(fusion.UnitID);
		}
	}

	public void onStartFusion(APIResponse response) {
		if (!string.IsNullOrEmpty(response.Response.ResultMessage)) {
			Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
		}
	}
}
