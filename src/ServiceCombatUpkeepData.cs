/*
 * Upkeep entries of a turn reuse the action record's fields and parsing; Map adds nothing to the
 * base.
 */
using DorvaDex.Data;
using UnityEngine;

public class ServiceCombatUpkeepData : ServiceCombatActionData
{
	public ServiceCombatUpkeepData()
	{
	}

	public ServiceCombatUpkeepData(JSONObject json)
		:
		base(json)
	{
	}
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
	}
}
