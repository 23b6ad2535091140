/*
 * After the base removal step, a positive value attaches a looping, non-debuff "Barrier" visual
 * under the barrier skill ID and plays the "berserk" sound. Zero or less leaves only the base
 * removal.
 */
using UnityEngine;

public class CombatStatusEffectBarrier : CombatStatusEffect
{
	public CombatStatusEffectBarrier(CombatPlayer controller, string statusFlag, string skillID) : base(controller, statusFlag, skillID) {}
	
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
				EffectName = "barrier_loop",
				Duration = 0f,
				LoopForever = true,
				PlayImmediate = false,
				IsDebuff = false,
				StatusName = "Barrier"
			};
			target.setStatusEffect(_skillID, effect);
			Managers.Audio.PlaySound("berserk");
		}
	}
}
