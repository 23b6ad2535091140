/*
 * After the base removal step, a positive value marks the card with a looping "Mark" debuff visual
 * under the enfeeble skill ID and plays the "berserk" sound.
 */
using UnityEngine;

public class CombatStatusEffectEnfeeble : CombatStatusEffect
{
	public CombatStatusEffectEnfeeble(CombatPlayer controller, string statusFlag, string skillID) : base(controller, statusFlag, skillID) {}
	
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
				EffectName = "mark_target",
				Duration = 0f,
				LoopForever = true,
				PlayImmediate = false,
				IsDebuff = true,
				StatusName = "Mark"
			};
			target.setStatusEffect(_skillID, effect);
			Managers.Audio.PlaySound("berserk");
		}
	}
}
