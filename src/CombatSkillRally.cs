/*
 * Gives the target a temporary attack buff of the action's value, with a rally effect, sound and
 * status text.
 */
using UnityEngine;

public class CombatSkillRally : CombatSkill
{
    public CombatSkillRally( CombatPlayer controller, string skillID ) : base( controller, skillID ) {}
    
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
            EffectName = "rally_actor",
            Duration = 1.5f,
            LoopForever = false,
            PlayImmediate = false
        };
        
        Managers.Audio.PlaySound( "rally" );
        target.doEffect( effect );
        // TempClearBegin keeps this apart from suppression's TempClearEnd. The detail panel adds
        // the two, so +3 rally and -2 suppression show Rallied 1.
        target.buffAttack( action.Value, AttackBuffType.TempClearBegin );
        target.displayStatus( "+" + action.Value + " Attack", "rally" );
    }
}
