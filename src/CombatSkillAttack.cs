using UnityEngine;

//a skill allows a unit to attack with projectiles, weapon fx, and setting off passive triggers
public class CombatSkillAttack : CombatSkill
{
	/// <summary>
	/// Turret kind codes; AttackType compares card.AttackType against these, so the numbers must
	/// match the card data's values.
	/// </summary>
	private const int ATTACK_MACHINEGUN = 1;
	private const int ATTACK_CANNON     = 2;
	private const int ATTACK_INCENDIARY = 3;
	private const int ATTACK_LASER		= 4;

	public CombatSkillAttack( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}

	
	//analyze the turret type from local player's inventory
	private int AttackType
	{
		get
		{	
			//default is simple machinegun
			int attackType = ATTACK_MACHINEGUN;
			if(actor!=null)
			{
				ServiceCardData cdata = actor.cardData;
				Tyrant.Data.Card card = Managers.Card.GetCardByID(cdata.CardID);
				
				// The laser check wins over poison: a card with both skills gets the laser effect.
				Tyrant.Data.CardSkill skill = Managers.Card.getCardSkill(cdata.CardID, "laser", 1);
				//if is laser
				if(skill != null)
				{
					attackType = ATTACK_LASER;
				}
				else
				if(Managers.Card.getCardSkillValue(cdata.CardID,1, "poison") > 0)
				{
					attackType = ATTACK_INCENDIARY;
				}
				//else use the card's default attack type
				else
				{
					// Any value other than 2, 3 or 4 from the card falls to the machinegun branch
					// in CreateVFX.
					attackType = card.AttackType;
				}
			}
			return attackType;
		}
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID = 0 )
	{
		if (target==null)return;
		// Without an actor there is no turret to turn: the target still takes the action's damage.
		if (actor==null)
		{
			base.DoActionOnCard( target );
			return;
		}
		//point gun turret to the specific target and delay value, execute attack method once the turning is done
		actor.pointTurretAt( target , Managers.Player.CombatInterval * 0.5f , () => {CreateVFX(target);} );
	}
	
	private void CreateVFX(CombatEntity target)
	{
		ProjectileEntity bolt;
		switch (AttackType)
		{
			case ATTACK_LASER:
				Managers.Audio.PlaySound( "laser" );
				bolt = createProjectile( target, "laser_attack" );
				bolt.setLine( 0.75f,0 );
				bolt.setActor( actor );
				break;
			case ATTACK_CANNON:
				Managers.Audio.PlaySound( "cannon_2" );
				bolt = createProjectile( target, "cannon_projectile" );
				bolt.setDirect( 1200 );
				if ( actor!= null ) 
				{
					actor.handleRecoil( 8.0f, 2.0f, 1 );
				}
				break;
			case ATTACK_INCENDIARY:
				Managers.Audio.PlaySound( "incendiary" );
				bolt = createProjectile( target, "flamethrower_mid" );
				bolt.setActor( actor );
				// Unlike the other branches this dereferences actor with no null check.
				bolt.setEmitter(actor.getWeaponPointTransform(),1.5f);
				break;
			default:
				// Random.Range with ints excludes the upper bound, so this picks one of mgun1 to
				// mgun4.
				int i = Random.Range(1,5);
				Managers.Audio.PlaySound("mgun"+i);
				
				bolt = createProjectile( target, "basic_gun_line" );
				bolt.setLine(0.5f,0.5f);
				bolt.setActor( actor );
				
				if ( actor!= null ) 
				{
					actor.handleRecoil( 3.0f, 0.05f, 4 );
				}
				break;
		}
		
		//yet it's attack damage will be applied in the base skill class
		base.DoActionOnCard( target );
		actor.doAttackAnimation( 3.0f );
		
		
		doAttackEffect();
	}
	
	/// <summary>
	/// Left empty so the base class spawns no extra projectile on top of the turret fire.
	/// </summary>
	protected override void PlayActorAnimation( CombatEntity actor )
	{
		//we are overriding this because weapon skill doesnt use the default projectile from this method
	}
	
	private void doAttackEffect()
	{
		if( actor == null )
		{
			Debug.LogError("skill attack actor animation, actor not found");
			return;
		}
		
		string animationName = null;
		// Only machinegun and laser get a muzzle flash; cannon and incendiary leave the name null
		// and play nothing.
		switch( AttackType )
		{
			case ATTACK_INCENDIARY:
			
				break;
			case ATTACK_CANNON:
				
				break;
			default:
				animationName = "machinegun_flash";
				break;
		}	
		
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
	}
	
	protected override void PlayTargetAnimation( CombatEntity target )
	{
		if( target == null )
		{
			Debug.LogError("skill attack target animation, target not found");
			return;
		}
		
		string animationName = null;
		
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
		
		// Damage is applied here even when no target effect plays, since animationName stays null.
		target.takeDamage( action.Value );
	}
}
