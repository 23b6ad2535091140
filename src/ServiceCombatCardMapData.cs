/*
 * A card as placed in a combat, with its combat-unique id plus its current health and attack. It
 * is built either from a card and level through the base class or by parsing JSON.
 */
using DorvaDex.Data;

using UnityEngine;

using Tyrant.Data;
using Tyrant.Utils;

public class ServiceCombatCardMapData : ServiceCardData
{
	public ServiceCombatCardMapData()
	{
	}

	public ServiceCombatCardMapData(int cardUID, Card card, int level)
		:
		base(card, level)
	{
		CardUID = cardUID;
	}

	public ServiceCombatCardMapData(JSONObject json)
	{
		Map(json);
	}
	public int CardUID { get; set; }

	public int Health { get; set; }

	public int Attack { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		// The unique id comes from the key this entry sits under in its parent object, not from a
		// field, so the parent must key each entry by an integer string.
		CardUID = json.Key.ToInt();
		Health = json.ToJSONInt("health");
		Attack = json.ToJSONInt("attack");
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatCardMapData: CardUID={0}, CardID={1}]",
			CardUID, CardID);
	}

}
