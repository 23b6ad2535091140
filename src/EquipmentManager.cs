/*
 * Holds the equipment catalogue as a list plus a lookup by EquipmentID. setEquipmentData builds
 * both and broadcasts EQUIPMENT_UPDATED. The lookups need that call first. Missing IDs give null,
 * an empty image string or rarity 1. canEquipItem checks the catalogue against the deck manager's
 * cards and the card manager's skills. Equip and unequip requests go to the server by coroutine,
 * and replies only show the server's message.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class EquipmentManager : GameManager
{
    protected List<ServiceEquipmentData> equipmentData;
	protected Dictionary<int,ServiceEquipmentData> equipmentLookup;

	public EquipmentManager() {
	}
	
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public List<ServiceEquipmentData> getEquipmentData() {
		return equipmentData;
	}
	public void setEquipmentData(List<ServiceEquipmentData> equipmentData) {
		this.equipmentData = equipmentData;
		
		// When an ID repeats, the first entry is kept and later ones are logged and left out of
		// the lookup, though they remain in the list.
		equipmentLookup = new Dictionary<int, ServiceEquipmentData>();
		foreach (ServiceEquipmentData equipment in equipmentData) {
			if (equipmentLookup.ContainsKey(equipment.EquipmentID)) {
				Debug.Log("Duplicate equipment: "+equipment.EquipmentID);
			} else {
				equipmentLookup.Add(equipment.EquipmentID, equipment);
			}
		}
		Messenger.Broadcast("EQUIPMENT_UPDATED");
	}

	public ServiceEquipmentData getEquipmentByID(int equipment_id) {
		if (equipmentLookup.ContainsKey(equipment_id)) {
			return equipmentLookup[equipment_id];
		}
		return null;
	}

	public string getEquipmentImage(int equipment_id) {
		ServiceEquipmentData equipment = getEquipmentByID(equipment_id);
		if (equipment != null) {
			return equipment.Image;
		}
		return string.Empty;
	}

	public int getEquipmentRarity(int equipment_id) {
		ServiceEquipmentData equipment = getEquipmentByID(equipment_id);
		if (equipment != null) {
			return equipment.Rarity;
		}
		// Unknown equipment counts as rarity 1.
		return 1;
	}

	/// <summary>
	/// Requires known equipment, an owned unit and at least one real bonus: positive attack,
	/// positive defense, or a skill. For example, attack 0, defense 0 and no skill give false. A
	/// skill bonus also needs the card to be able to take that skill at its current level.
	/// </summary>
	public bool canEquipItem(int unit_index, int equipment_id) {
		ServiceEquipmentData equipment = getEquipmentByID(equipment_id);
		if (equipment == null) {
			return false;
		}
		ServiceCardData card = Managers.Deck.getCard(unit_index);
		if (card == null) {
			return false;
		}
		if (equipment.AttackBonus <= 0 && equipment.DefenseBonus <= 0 && equipment.SkillBonus == null) {
			return false;
		}

		if (equipment.SkillBonus != null) {
			// can you even get this skill
			CardSkill cardSkill = Managers.Card.getCardSkill(card.CardID, equipment.SkillBonus.SkillID, card.Level);
			if (cardSkill == null) {
				return false;
			}
		}
		return true;
	}

	public void equipItem(int unit_index, int equipment_id) {
		StartCoroutine(Service.equipItem(unit_index, equipment_id, onEquipmentUpdated));
	}

	public void unequipItem(int unit_index) {
		StartCoroutine(Service.unequipItem(unit_index, onEquipmentUpdated));
	}

	/// <summary>
	/// Local data is not updated here; a non-empty result message is shown.
	/// </summary>
	public void onEquipmentUpdated(APIResponse response) {
		if (!string.IsNullOrEmpty(response.Response.ResultMessage)) {
			Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
		}
	}
}
