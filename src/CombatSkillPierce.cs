/*
 * Replaces the target animation with a one-second concussive effect and the strike sound; unlike
 * Shrapnel, which uses the same effect, it deals no damage itself.
 */
using UnityEngine;

public class CombatSkillPierce : CombatSkill
{
		public CombatSkillPierce( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}

		protected override void PlayTargetAnimation( CombatEntity target )
		{
				if( target == null )
				{
						Debug.LogError("skill attack target animation, target not found");
						return;
				}

				CombatEffect effect = new CombatEffect
				{
				  SkillID = _skillID,
				  Amount = 0,
				  EffectName = "concussive_target",
				  Duration = 1.0f,
				  LoopForever = false,
				  PlayImmediate = false
				};
				
				target.doEffect( effect );
				Managers.Audio.PlaySound("Strike");
		}
}
