/*
 * Copies reports from the latest init response into latestReports and broadcasts
 * NEW_REPORTS_AVAILABLE when at least one report is present.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Reward Manager")]
public class RewardManager : GameManager {
	public List<DataObject> latestReports { get; private set; }
	#region Manager methods
	public override void Startup() {
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	private void OnCheckBonus()
	{
		// Returns before any init response exists, leaving latestReports unchanged.
		if (Managers.Initialization.LastResponse == null)
			return;

		InitResponse response = Managers.Initialization.LastResponse;
		latestReports = response.reports;

		if(latestReports != null && latestReports.Count > 0)
			Messenger.Broadcast("NEW_REPORTS_AVAILABLE");
	}
	#endregion
}
