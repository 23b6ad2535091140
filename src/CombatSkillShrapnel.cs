/*
 * Replaces the target animation with a one-second concussive effect, damage of the action's value
 * tagged shrapnel, and the strike sound, in that order; a null target gets an error log and none
 * of them.
 */
using UnityEngine;

public class CombatSkillShrapnel : CombatSkill
{
    public CombatSkillShrapnel( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
    

    protected override void PlayTargetAnimation(CombatEntity target)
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
		target.takeDamage( action.Value , "shrapnel");
		Managers.Audio.PlaySound("Strike");
	}
}
