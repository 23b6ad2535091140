/*
 * Answers an attack with a return shot. DoActionOnCard turns the actor's turret toward the target,
 * and once the turn ends, CreateVFX picks a projectile from the actor card's attack type. That
 * type is kept in the attackType field, which the actor and target animation overrides read to
 * choose the muzzle flash and firing sound. Damage is dealt in PlayTargetAnimation and tagged
 * counter.
 */
using UnityEngine;

public class CombatSkillCounter : CombatSkill
{
	private const int ATTACK_MACHINEGUN = 1;
	private const int ATTACK_CANNON     = 2;
	private const int ATTACK_INCENDIARY = 3;

	/// <summary>
	/// Starts at 0, which every switch below treats like the machine-gun case, until CreateVFX sets
	/// it.
	/// </summary>
	private int attackType;

    public CombatSkillCounter( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}

	
    protected override void DoActionOnCard( CombatEntity target, int targetID = 0 )
    {
        base.DoActionOnCard(target);
        if ( target == null ) 
		{
			return;
		}
        
        actor.pointTurretAt( target, Managers.Player.CombatInterval * 0.5f, CreateVFX );
    }
    
    private void CreateVFX()
	{
		// Reset on each shot so a cardless actor falls back to the machine gun rather than the
		// previous shot's type.
		attackType = ATTACK_MACHINEGUN;

		ProjectileEntity bolt;
		if ( actor!= null )
		{
			//use the turrent attack vfx as counter
			ServiceCardData cdata = actor.cardData; 
			Tyrant.Data.Card card = Managers.Card.GetCardByID(cdata.CardID);
			// A card with a level-1 poison value fires flame instead of using its own attack type.
			if(Managers.Card.getCardSkillValue(cdata.CardID,1, "poison") > 0)
			{
				attackType = ATTACK_INCENDIARY;
			}
			else
			{
				attackType = card.AttackType;
			}
		}
		
		// Any card attack type other than cannon or incendiary takes the machine-gun branch.
		switch (attackType)
		{
			case ATTACK_CANNON:
			{
				bolt = createProjectile( target, "cannon_projectile" );
				bolt.setDirect( 1200 );
		
				
				if ( actor!= null ) 
				{
					actor.handleRecoil( 2.0f, 1.0f, 1 );
					
				}
			}
			break;
			case ATTACK_INCENDIARY:
			{
				bolt = createProjectile( target, "flame_lime" );
				bolt.setLine( 1.0f, 0.25f );
				bolt.setActor( actor );
			}
			break;
			default:
			{
				bolt = createProjectile( target, "basic_gun_line" );
				bolt.setLine( 0.5f, 0.5f );
				bolt.setActor( actor );
				
				if ( actor!= null ) 
				{
					actor.handleRecoil( 1.0f, 0.05f, 4 );
				}
			}
			break;
		}
		
	}
	
	protected override void PlayActorAnimation( CombatEntity actor )
	{
		if( actor == null )
		{
			Debug.LogError("skill attack actor animation, actor not found");
			return;
		}
		
		string animationName = null;
		switch( attackType )
		{
			case ATTACK_INCENDIARY:
				break;
			case ATTACK_CANNON:				
				break;
			default:
				animationName = "machinegun_flash";
				break;
		}	
		
		// Turns the turret over 2 seconds, with no completion callback.
		actor.pointTurretAt( target, 2.0f );
		
		if( !string.IsNullOrEmpty( animationName ) )
		{
			CombatEffect effect = new CombatEffect
			{
				SkillID = _skillID,
				Amount = 0,
				EffectName = animationName,
				Duration = 0.6f,
				LoopForever = false,
				PlayImmediate = false
			};
			actor.doEffect( effect, true );
		}

        // Shows the cover icon with empty text.
        actor.displayStatus( string.Empty, "cover" );
	}
	
	protected override void PlayTargetAnimation( CombatEntity target )
	{
		if( target == null )
		{
			Debug.LogError("skill attack target animation, target not found");
			return;
		}
		
		//muzzle flash for turret, explosion/spark for target
		string animationName = null;
		switch( attackType )
		{
			case ATTACK_INCENDIARY:
				break;
			case ATTACK_CANNON:						
				{
					Managers.Audio.PlaySound("art_launch_1");
				}
				break;
			default:
				{
					// With int arguments Random.Range excludes the upper bound, so one of mgun1 to
					// mgun4 plays.
					int i = Random.Range(1,5);
					Managers.Audio.PlaySound("mgun"+i);
				}
				break;
		}	
		
		if( !string.IsNullOrEmpty( animationName ) )
		{
			CombatEffect effect = new CombatEffect
			{
				SkillID = _skillID,
				Amount = 0,
				EffectName = animationName,
				Duration = 1.0f,
				LoopForever = false,
				PlayImmediate = false
			};
			target.doEffect( effect );
		}
		
		// Deals the action's value tagged counter, after the sound chosen above.
		target.takeDamage( action.Value, "counter" );
	}
}
