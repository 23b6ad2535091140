/*
 * Launches a missile at the target and splits the visuals between its two sides. The actor side
 * plays the launch effect and sound. The target side plays the hit effect and sound, deals the
 * action's value as missile damage, then runs the actor's attack animation. DoActionOnCard only
 * creates the projectile, so the damage lands in PlayTargetAnimation.
 */
using UnityEngine;

public class CombatSkillStrike : CombatSkill
{
    public CombatSkillStrike( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}
    
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }
        
        ProjectileEntity missile = createProjectile( target, "missile_projectile" );
        missile.setMissile(2.0f, 400.0f, 6.0f);
    }
    
    protected override void PlayActorAnimation(CombatEntity actor)
    {
        if( actor == null )
        {
            Debug.LogError("skill attack actor animation, actor not found");
            return;
        }
        
        CombatEffect effect = new CombatEffect
        {
            SkillID = _skillID,
            Amount = 0,
            EffectName = "missile_actor",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };
        
        Managers.Audio.PlaySound( "missle_launch_1" );
        actor.doEffect( effect, true );
    }
	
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
			EffectName = "missile_target",
			Duration = 1.0f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		target.doEffect( effect );
		Managers.Audio.PlaySound( "missile_hit_small" );
		target.takeDamage( action.Value , "missile");
		// Uses the actor field, because this override receives only the target.
		actor.doAttackAnimation( 3.0f );
    }
}
