/*
 * Marks a target: the turret turns toward it and, once turned, draws a laser line. A positive
 * action value plays the mark sound at once, before the turn ends, and shows for example +2 Damage
 * Taken.
 */
using UnityEngine;

public class CombatSkillEnfeeble : CombatSkill
{
    public CombatSkillEnfeeble( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}
    
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
        if (target == null)
        {
            Debug.LogWarning("weaken attack target not found");
            return;
        }
        
        actor.pointTurretAt(target,Managers.Player.CombatInterval * 0.5f , () => {CreateVFX(target);});
		
		if (action.Value > 0) 
		{
			Managers.Audio.PlaySound ("mark");
            target.displayStatus("+"+action.Value + " Damage Taken", "mark");
		}
    }
    
    private void CreateVFX ( CombatEntity target )
    {
		ProjectileEntity bolt = createProjectile( target, "laser_line" );
		// The line lasts half a combat interval, the same as the turn time.
		bolt.setLine(Managers.Player.CombatInterval * 0.5f, 0);
		bolt.setActor( actor );
	}
}
