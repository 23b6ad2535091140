/*
 * After the base removal step, a positive value attaches a looping "Weaken" debuff visual under
 * the weaken skill ID, with no sound. Zero or less only removes the status.
 */
using UnityEngine;

public class CombatStatusEffectWeaken : CombatStatusEffect
{
	public CombatStatusEffectWeaken(CombatPlayer controller, string statusFlag, string skillID) : base(controller, statusFlag, skillID) {}
	
	public override void DoEffect(CombatEntity target, int statusValue)
	{
		base.DoEffect(target, statusValue);
		if(target == null) {
			return;
		}
		
		if(statusValue > 0) {
			var effect = new CombatEffect() {
				SkillID = _skillID,
				Amount = statusValue,
				EffectName = "suppression_projectile",
				Duration = 0f,
				LoopForever = true,
				PlayImmediate = false,
				IsDebuff = true,
				StatusName = "Weaken"
			};
			target.setStatusEffect(_skillID, effect);
		}
	}
}
