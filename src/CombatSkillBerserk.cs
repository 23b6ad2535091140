/*
 * Gives the target a permanent attack buff of the action's value, with a berserk effect, sound and
 * status text; the detail panel lists Permanent buffs as Berserked.
 */
using UnityEngine;

public class CombatSkillBerserk : CombatSkill
{
    public CombatSkillBerserk( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
        
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        base.DoActionOnCard(target);

        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }
		
		CombatEffect effect = new CombatEffect
		{
			SkillID = _skillID,
			Amount = 0,
			EffectName = "berserk_actor",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
        Managers.Audio.PlaySound( "berserk" );
        target.doEffect( effect );
        target.buffAttack( action.Value , AttackBuffType.Permanent );
        // For example, a value of 2 shows +2 Attack.
        target.displayStatus( "+"+action.Value + " Attack", "berserk" );
    }
}
