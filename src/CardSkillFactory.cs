/*
 * Maps a skill ID from combat action data to the CombatSkill subclass that plays it. The ID is
 * always passed through unchanged, so paired IDs such as "strike" and "strikeall" share one class
 * but keep their own ID. CombatSkill.DoSkill also calls Create for each block entry in an action.
 */
using UnityEngine;

public static class CardSkillFactory
{
	public static CombatSkill Create(CombatPlayer controller, string skillID)
	{
		switch(skillID)
		{
		case "0":       return new CombatSkillAttack(controller, skillID);
		case "armored": return new CombatSkillArmor(controller, skillID);
		case "barrierall":
		case "barrier": return new CombatSkillBarrier(controller, skillID);
		case "strikeall":
		case "strike":	return new CombatSkillStrike(controller, skillID);
		case "weakenall":
		case "weaken":	return new CombatSkillWeaken(controller, skillID);
		case "enfeebleall":
		case "enfeeble":return new CombatSkillEnfeeble(controller, skillID);
		case "poison": return new CombatSkillPoison(controller, skillID);
		case "berserk": return new CombatSkillBerserk(controller, skillID);
		case "rallyall":
		case "rally": return new CombatSkillRally(controller, skillID);
		case "pierce": return new CombatSkillPierce(controller, skillID);
		case "shrapnel": return new CombatSkillShrapnel(controller, skillID);
		case "laser": return new CombatSkillLaser(controller, skillID);
		case "evade": return new CombatSkillEvade(controller, skillID);
		case "counter": return new CombatSkillAttack(controller, skillID);
		case "flank":
		case "cover": return new CombatSkillCover(controller, skillID);
		case "emp": return new CombatSkillEMP(controller, skillID);
		// A null or empty ID lands here silently and yields a plain CombatSkill, while any other
		// unmatched ID is logged first, so callers always get a usable object.
		default:	
			if(!string.IsNullOrEmpty(skillID)) {
				Debug.LogWarning("unknown skill: " + skillID);
			}
			return new CombatSkill(controller, skillID);
		}
	}
	
	/// <summary>
	/// Builds a new array on each call, and its eight IDs are a subset of those Create matches.
	/// </summary>
	public static string[] GetSkillIDs()
	{
		return new string[]
		{
			"strike", "poison", "berserk", "rally", 
			"pierce", "evade", "counter", "cover"
		};
	}
}
