using DorvaDex.Data;

/// <summary>
/// Battle reports and hunting rivals, fetched on demand and broadcast when they arrive.
/// </summary>
public class StatsManager : GameManager
{
	public void GetReportsData()
	{
		StartCoroutine(Service.GetBattleReports(null));
	}

	public void GetRivalsData()
	{
		StartCoroutine(Service.GetHuntingRivals(OnRivalsData));
	}

	private void OnRivalsData(APIResponse response)
	{
		if (response.rivals != null)
		{
			Messenger<APIResponse>.Broadcast("HUNTING_RIVALS_UPDATED", response);
		}
	}

	/// <summary>
	/// Reports need the raw reply (GetReportsResponse), which only the dispatch gives.
	/// </summary>
	public override void OnAPIResponse(JSONObject response)
	{
		if (response.HasField("battle_reports"))
		{
			Messenger<GetReportsResponse>.Broadcast("BATTLE_REPORTS_UPDATED", new GetReportsResponse(response));
		}
	}
}
