/*
 * Sends a barrier missile at the target for the skill's action, and when a unit blocks damage
 * plays the barrier sound and shows the blocked amount above the blocker.
 */
using UnityEngine;

public class CombatSkillBarrier : CombatSkill
{
    public CombatSkillBarrier( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}	
    
	
	protected override void DoActionOnCard(CombatEntity target, int targetID)
	{
		if( target == null )
		{
			Debug.LogWarning("weaken attack target not found");
			return;
		}
		Managers.Audio.PlaySound( "barrier" );
		ProjectileEntity bolt = createProjectile( target, "barrier_projectile" );
		bolt.setMissile( 8.0f, 800.0f, 6.0f );
	}
	
	public override void DoBlock( CombatEntity blocker, string skillID, int val )
	{
		base.DoActionOnCard(target);
		if (blocker==null)
		{
			Debug.LogWarning("skill target not found");
			return;
		}

		Managers.Audio.PlaySound( "barrier" );
        // For example, val 3 shows (-3) with the barrier icon.
        blocker.displayStatus("(-" + val + ")", "barrier");
	}
}
