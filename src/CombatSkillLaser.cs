/*
 * Replaces the target animation with plain damage of the action's value, tagged laser, with no
 * effect or sound.
 */
using UnityEngine;

public class CombatSkillLaser : CombatSkill
{
		public CombatSkillLaser( CombatPlayer controller, string skillID ) : base(controller, skillID ) {}

		protected override void PlayTargetAnimation( CombatEntity target )
		{
				if( target == null )
				{
						Debug.LogError("skill attack target animation, target not found");
						return;
				}
				
				target.takeDamage( action.Value ,"laser");
		}
}
