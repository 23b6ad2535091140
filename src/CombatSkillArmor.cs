/*
 * Shows the blocked amount on the blocking card, so a value of 3 reads "(-3)", and plays a hit
 * sound only for values above zero.
 */
using UnityEngine;

public class CombatSkillArmor : CombatSkill
{
	public CombatSkillArmor(CombatPlayer controller, string skillID) : base(controller, skillID) {}
	
	public override void DoBlock(CombatEntity blocker, string skillID, int val)
	{
		base.DoActionOnCard(target, 0);
		if(blocker == null) {
			Debug.LogWarning("skill target not found");
			return;
		}
		
		blocker.displayStatus("(-" + val + ")", "armored");
		if(val > 0) {
			Managers.Audio.PlaySound("armor_hit");
		}
	}
}
