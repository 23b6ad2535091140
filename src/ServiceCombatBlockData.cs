/*
 * Holds one block entry of a combat log, read from JSON: the card's unique id, the skill id as a
 * string, and an integer amount. The JSON constructor fills it through Map.
 */
using DorvaDex.Data;
using UnityEngine;

public class ServiceCombatBlockData : ServiceData
{
	public ServiceCombatBlockData()
	{
	}

	public ServiceCombatBlockData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID { get; set; }

	public string SkillID { get; set; }

	public int Value { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		CardUID = json.ToJSONInt("card_uid");
		SkillID = json.ToJSONString("skill");
		Value = json.ToJSONInt("value");
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatBlockData: CardUID={0}, SkillID={1}, Value={2}]",
			CardUID, SkillID, Value);
	}
}
