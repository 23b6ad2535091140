using DorvaDex.Data;

/// <summary>
/// Analytics events: game events go to the game server's event log; the ad-network events have no
/// SDK here and are dropped.
/// </summary>
public class AnalyticsManager : GameManager
{
	/// <summary>
	/// Fields the server asks to add to every event.
	/// </summary>
	public JSONObject CommonFields { get; set; }

	public void logCortexEvent(string category, string subCategory, string itemID)
	{
		StartCoroutine(Service.LogEvent(category, subCategory, itemID));
	}

	public void SendFilteredAdXEvent(string eventName)
	{
	}

	public void SendSimpleAdXEvent(string eventName, string data, string currency)
	{
	}
}
