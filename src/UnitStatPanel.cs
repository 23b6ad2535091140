using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class UnitStatPanel : PagedGrid {

	public string name;
	public string id;

	/// <summary>
	/// Shows an owned card's attack, defense and skills at its level. Equipment bonuses are added
	/// to the values, and when includeNext holds, deltas to the next level are added as well.
	/// </summary>
	public void load(ServiceCardData cardData, bool includeNext = false)
	{
		_dataSource = new List<DataObject>();

		Card unitCard = Managers.Card.GetCardByID(cardData.CardID);

		int cardID = cardData.CardID;

		float attackMultiplier = cardData.PowerMultiplier;
		float defenseMultiplier = cardData.PowerMultiplier;
		int level = cardData.Level;

		// UnitIndex of 0 or below turns off the next-level preview.
		if (cardData.UnitIndex <= 0)
		{
			// the card isn't a regular squad unit
			includeNext = false;
		}

		//if we are dealing with a card from the user inventory, check to see if we are showing an upgrade preview
		if (includeNext && cardData.Level < unitCard.maxLevel)
		{
			// The preview raises only the second value passed to addStat. At maxLevel, level stays
			// the same, val equals nextVal and no delta appears.
			level++;
			defenseMultiplier = cardData.NextPowerMultiplier;
		}

		CardSkill equipmentSkill = null;
		int attackBonus = 0;
		int healthBonus = 0;

		// EquipmentID above 0 looks up the equipment. Its attack and defense bonuses are added to
		// the shown values, and its skill bonus is matched to a skill by ID.
		if (cardData.EquipmentID > 0)
		{
			ServiceEquipmentData equipmentData = Managers.Equipment.getEquipmentByID(cardData.EquipmentID);
			attackBonus = equipmentData.AttackBonus;
			healthBonus = equipmentData.DefenseBonus;
			equipmentSkill = equipmentData.SkillBonus;
		}

		//add the stats to the list
		addStat("Attack", Managers.Card.getCardAttack(cardID, cardData.Level), Managers.Card.getCardAttack(cardID, level), "icon_attack", true, "Amount of damage caused by direct attacks.", attackBonus);
		// Example: defense of 40 at the current level, 48 at the preview level and a bonus of 5
		// shows "45" with "+8". The bonus changes the value but not the delta.
		addStat("Defense", Managers.Card.getCardHealth(cardID, cardData.Level), Managers.Card.getCardHealth(cardID, level), "icon_defense", true, "Amount of damage taken before being destroyed.", healthBonus);
		// A null entry goes between the stat rows and the skill rows.
		_dataSource.Add(null);

		//extract the skill for the current level
		List<CardSkill> currentSkills = unitCard.getLevel(cardData.Level).Skills;

		//add the current levels skills first
		foreach (CardSkill skill in currentSkills)
		{
			int skillBonus = 0;
			// An equipment skill with the same SkillID adds its X to that skill's shown value and
			// turns the value green.
			if (equipmentSkill != null && equipmentSkill.SkillID == skill.SkillID)
			{
				skillBonus = equipmentSkill.X;
			}
			addSkill(cardID, skill, cardData.Level, includeNext, skillBonus);
		}

		//now add the next levels additional skills
		CardLevelStats nextLevel = unitCard.getLevel(cardData.Level + 1);
		// Skills that first appear at the next level are listed after the current ones.
		if (includeNext && nextLevel != null)
		{
			List<CardSkill> nextSkills = nextLevel.Skills;
			foreach (CardSkill skill in nextSkills)
			{
				// found means the skill is new at the next level. Any current skill with the same
				// ID clears it.
				bool found = true;
				foreach (CardSkill currentSkill in currentSkills)
				{
					if (currentSkill.SkillID == skill.SkillID)
					{
						found = false;
					}
				}

				if (found)
				{
					// The new row is built from a bare CardSkill that carries only the ID.
					// addSkill looks up its next-level values at level + 1.
					CardSkill newSkill = new CardSkill();
					newSkill.SkillID = skill.SkillID;
					addSkill(cardID, newSkill, cardData.Level, includeNext);
				}
			}
		}

		UpdateElements();
	}

	/// <summary>
	/// Compares one base upgrade level with the next. A null current becomes a default definition,
	/// and a null next reuses current, so no deltas appear.
	/// </summary>
	public void load(ServiceUpgradeLevelDefinition current, ServiceUpgradeLevelDefinition next)
	{
		_dataSource = new List<DataObject>();

		if (current == null)
			current = new ServiceUpgradeLevelDefinition();
		if (next == null)
			next = current;

		_dataSource.Add(new ServiceStatData("Level", "" + current.Level, "" + next.Level));

		// In repair-energy mode, squad health is shown in place of the squad count.
		if (Managers.Deck.isUsingRepairEnergy())
		{
			addStat("Squad Health", current.MaxSquadDamage, next.MaxSquadDamage);
		}
		else
		{
			addStat("Squads", current.NumSquads, next.NumSquads);
		}
		addStat("Scans", current.NumScans, next.NumScans);
		addStat("Outposts", current.NumStations, next.NumStations);
		addStat("Credits/hr", current.MoneyPerHour, next.MoneyPerHour);
		addStat("Bank cap", current.BankCap, next.BankCap);
		addStat("Max Credits", current.CreditCap, next.CreditCap);
		addStat("Base Health", current.CommanderHealth, next.CommanderHealth);
		// RepairBoost is negated and scaled to a percentage, so 0.25 shows as -25.
		addStat("Repair Time", -current.RepairBoost * 100f, -next.RepairBoost * 100f);

		UpdateElements();
	}

	/// <summary>
	/// Base stats and skills at level 1 with no preview. Both values come from level 1, so no
	/// deltas appear.
	/// </summary>
	public void load(Tyrant.Data.Card card)
	{
		_dataSource = new List<DataObject>();

		addStat("Attack", Managers.Card.getCardAttack(card.ID, 1), Managers.Card.getCardAttack(card.ID, 1), "icon_attack", true, "Amount of damage caused by direct attacks.");
		addStat("Defense", Managers.Card.getCardHealth(card.ID, 1), Managers.Card.getCardHealth(card.ID, 1), "icon_defense", true, "Amount of damage taken before being destroyed.");
		_dataSource.Add(null);

		//extract the skill for the current level
		List<CardSkill> currentSkills = card.getLevel(1).Skills;

		//add the current levels skills first
		foreach (CardSkill skill in currentSkills)
		{
			addSkill(card.ID, skill, 1, false);
		}

		UpdateElements();
	}

	/// <summary>
	/// Shows only what the equipment adds: attack and defense as rows going from 0 to the bonus,
	/// plus its bonus skill.
	/// </summary>
	public void load(ServiceEquipmentData equipment)
	{
		_dataSource = new List<DataObject>();

		if (equipment.AttackBonus > 0)
		{
			addStat("Attack", 0, equipment.AttackBonus, "icon_attack", false, "Amount of damage caused by direct attacks.");
		}
		if (equipment.DefenseBonus > 0)
		{
			addStat("Defense", 0, equipment.DefenseBonus, "icon_defense", true, "Amount of damage taken before being destroyed.");
		}
		if (equipment.SkillBonus != null)
		{
			// The bonus skill is passed as the next-level skill against a bare skill carrying only
			// the ID, so its X is compared with the bare skill's X.
			CardSkill nextLevelSkill = new CardSkill();
			nextLevelSkill.SkillID = equipment.SkillBonus.SkillID;
			addSkill(nextLevelSkill, equipment.SkillBonus, true);
		}

		UpdateElements();
	}

	private void addSkill(CardSkill skill, CardSkill nextLevelSkill, bool includeNext, int bonus = 0)
	{
		string name = Managers.Card.getCardSkillName(skill);
		string val = string.Empty;
		// A negative X leaves the value text empty. Otherwise the value is X plus the bonus, so X
		// 3 with a bonus of 2 shows "5".
		if (skill.X >= 0)
		{
			val = "" + (skill.X + bonus);
		}
		string nextVal = null;
		// A delta appears only when the next X is larger, so going from 3 to 5 shows "+2".
		if (includeNext && nextLevelSkill != null && nextLevelSkill.X > skill.X)
		{
			nextVal = "+" + (nextLevelSkill.X - skill.X);
		}
		string icon = Managers.Card.getSkillIcon(skill.SkillID) + " 1" ;
		SkillType skillType = Managers.Card.GetSkillTypeByID(skill.SkillID);

		ServiceStatData data;

		// Skills that are not unlocked show "[Research]" in gray, with no value or delta, and are
		// flagged as locked.
		bool locked = !Managers.Upgrade.isSkillUnlocked(skill.SkillID);
		if(locked == false)
		{
			 data = new ServiceStatData(name, val, nextVal, icon);
		}
		else
		{
			data = new ServiceStatData(name, "[Research]", null, icon);
			data.color = Color.gray;
			data.isLocked = true;
		}


		// Green marks a value raised by equipment, and white is used otherwise.
		data.valueColor = (bonus > 0) ? Color.green : Color.white;
		data.skill_id = skill.SkillID;
		data.desc = skillType.Desc;

		_dataSource.Add(data);
	}

	private void addSkill(int card_id, CardSkill skill, int level, bool includeNext, int bonus = 0)
	{
		// Looks up the same skill at level + 1 to supply the preview value.
		CardSkill nextLevelSkill = Managers.Card.getCardSkill(card_id, skill.SkillID, level + 1);

		addSkill(skill, nextLevelSkill, includeNext, bonus);
	}

	/// <summary>
	/// force keeps a row even when both values are zero. bonus is added to the shown value but not
	/// to the delta.
	/// </summary>
	private void addStat(string name, float val, float nextVal, string icon = null, bool force = false, string desc = null, int bonus = 0)
	{
		if (!force && val == 0 && nextVal == 0) return;


		ServiceStatData data = new ServiceStatData(name, "" + (val + bonus));
		// The delta text always starts with "+", so going from 10 to 12 shows "+2".
		if (val != nextVal)
		{
			data.nextVal = "+" + (nextVal - val);
		}
		data.icon = icon;
		data.desc = desc;
		data.valueColor = (bonus > 0) ? Color.green : Color.white;
		_dataSource.Add(data);
	}

	/// <summary>
	/// Appends one effect row, red for a debuff and green otherwise, and redraws at once. A zero
	/// value adds nothing.
	/// </summary>
	public void addEffect(string name, float val, bool isDebuff)
	{
		if (val == 0) return;

		ServiceStatData data = new ServiceStatData(name, "" + val);
		data.color = isDebuff ? Color.red : Color.green;
		_dataSource.Add(data);
		UpdateElements();
	}

	public void Clear()
	{
		// Redraws only when there were rows to remove. A null source is left as it is.
		if (_dataSource!=null && _dataSource.Count > 0)
		{
			_dataSource.Clear();
			UpdateElements();
		}
	}
}
