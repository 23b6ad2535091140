/*
 * Runs the base action, then gives the actor a camouflage material with value 2 and an Evade
 * status with the camo sound; a null target stops before any of this.
 */
using UnityEngine;

public class CombatSkillEvade : CombatSkill
{
    public CombatSkillEvade( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}

    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        base.DoActionOnCard(target);

        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }

        if( actor != null )
        {
            actor.swapMaterial( "active_camo", 2 );
        }
        Managers.Audio.PlaySound( "camo" );
        actor.displayStatus( "(Evade)", "camo" );
    }
}
