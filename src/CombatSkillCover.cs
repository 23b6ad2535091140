/*
 * Moves the acting unit, not the target, to the lane given by the action's value after the base
 * action runs; a null target skips the move.
 */
using UnityEngine;

public class CombatSkillCover : CombatSkill
{
    public CombatSkillCover( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
    
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
		base.DoActionOnCard(target);
        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }
        
        //change the ally unit to a specific row position
        actor.setLanePosition(action.Value);
    }
}
