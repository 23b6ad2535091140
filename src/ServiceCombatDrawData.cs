/*
 * One card draw in a combat turn. The card's unique id is read from the JSON node's own value
 * rather than from a named field, so each draw entry is a bare number.
 */
using DorvaDex.Data;
using UnityEngine;

public class ServiceCombatDrawData : ServiceData
{
	public ServiceCombatDrawData()
	{
	}

	public ServiceCombatDrawData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		CardUID = json.OwnToJSONInt();
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatDrawData: CardUID={0}]",
			CardUID);
	}
}
