/*
 * A status change on one card during combat: which card, a status flag as a string, and an integer
 * value, filled from JSON by Map. Turns use it for the statuses listed at the start and end of a
 * turn.
 */
using DorvaDex.Data;

using UnityEngine;

public class ServiceCombatStatusData : ServiceData
{
	public ServiceCombatStatusData()
	{
	}

	public ServiceCombatStatusData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID { get; set; }

	public string StatusFlag { get; set; }

	public int StatusValue { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		CardUID = json.ToJSONInt("card_uid");
		StatusFlag = json.ToJSONString("status_flag");
		StatusValue = json.ToJSONInt("value");
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatStatusData: CardUID={0}, StatusFlag={1}, StatusValue={2}]",
			CardUID, StatusFlag, StatusValue);
	}
}
