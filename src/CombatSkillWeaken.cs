/*
 * Fires a suppression missile at the target, and on the target side lowers the target's attack by
 * the action's value as a temporary buff.
 */
using UnityEngine;

public class CombatSkillWeaken : CombatSkill
{
    public CombatSkillWeaken( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
 
   
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        if( target == null )
        {
            Debug.LogWarning("weaken attack target not found");
            return;
        }

        ProjectileEntity suppressBolt = createProjectile( target, "suppression_projectile" );
        suppressBolt.setMissile( 2.0f, 600.0f, 15.0f );
    }
    
    protected override void PlayTargetAnimation(CombatEntity target)
    {
        if (action.Value > 0)
        {
            Managers.Audio.PlaySound("suppress");
            // A negative TempClearEnd buff: a value of 3 adds -3 and shows -3 Attack, while 0 or
            // less changes nothing.
            target.buffAttack(-action.Value, AttackBuffType.TempClearEnd);
            target.displayStatus("-" + action.Value + " Attack", "suppression");
        }
        
    }
}
