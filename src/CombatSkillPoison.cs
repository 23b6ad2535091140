/*
 * Runs the base action, then deals the action's value to the target as damage tagged incendiary; a
 * null target gets nothing beyond the base call.
 */
using UnityEngine;

public class CombatSkillPoison : CombatSkill
{
    public CombatSkillPoison( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
    
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        base.DoActionOnCard(target);
        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }

        target.takeDamage(action.Value,"incendiary");
		
	}
	
}
