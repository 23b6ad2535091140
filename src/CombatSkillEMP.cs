/*
 * Fires an EMP missile at the target with the laser sound, and overrides the target animation with
 * an empty method, so the base target animation does not run.
 */
using UnityEngine;

public class CombatSkillEMP : CombatSkill
{
	public CombatSkillEMP( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID)
	{
		if( target == null )
		{
			Debug.LogWarning("weaken attack target not found");
			return;
		}
		
		Managers.Audio.PlaySound( "laser" );
		ProjectileEntity bolt = createProjectile( target, "emp_projectile" );
		bolt.setMissile( 2.0f, 600.0f, 15.0f );
	}
	
	protected override void PlayTargetAnimation(CombatEntity target)
	{
	}
}
