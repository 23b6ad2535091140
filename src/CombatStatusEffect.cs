/*
 * Base status effect. DoEffect removes the status stored under the skill ID when the value is zero
 * or less, and subclasses add their looping visual when it is positive. StopEffect removes it only
 * at exactly zero, and a null target is logged and ignored.
 */
using UnityEngine;

public class CombatStatusEffect
{
	protected readonly CombatPlayer _controller;
	protected readonly string _statusFlag;
	protected readonly string _skillID;
	
	public CombatStatusEffect(CombatPlayer controller, string statusFlag, string skillID)
	{
		_controller = controller;
		_statusFlag = statusFlag;
		_skillID = skillID;
	}
	
	public virtual void DoEffect(CombatEntity target, int statusValue)
	{
		if(target == null) {
			Debug.LogWarning("unknown target card for do status effect: " + _statusFlag + ", " + statusValue);
			return;
		}
		
		if(statusValue > 0) {
		}
		else {
			target.removeStatusEffect(_skillID);
		}
	}
	
	
	public virtual void StopEffect(CombatEntity target, int statusValue)
	{
		if(target == null) {
			Debug.LogWarning("unknown target card for do status effect: " + _statusFlag + ", " + statusValue);
			return;
		}
		
		if(statusValue == 0) {
			target.removeStatusEffect(_skillID);
		}
	}
}
