/*
 * Maps a status flag to its CombatStatusEffect subclass and uses the flag itself as the skill ID
 * key. An unknown flag is logged and gets the base class, which can still remove a status stored
 * under that flag.
 */
using UnityEngine;

public static class CombatStatusEffectFactory
{
	public static CombatStatusEffect Create(CombatPlayer controller, string statusFlag)
	{
		switch(statusFlag)
		{
		case "poison":		return new CombatStatusEffectPoison(controller, statusFlag, "poison");
		case "barrier":		return new CombatStatusEffectBarrier(controller, statusFlag, "barrier");
		case "weaken":		return new CombatStatusEffectWeaken(controller, statusFlag, "weaken");
		case "enfeeble":	return new CombatStatusEffectEnfeeble(controller, statusFlag, "enfeeble");
		case "emp":			return new CombatStatusEffectEMP(controller, statusFlag, "emp");
		default:				
			Debug.LogWarning("unknown status flag: " + statusFlag);
			return new CombatStatusEffect(controller, statusFlag, statusFlag);
		}
	}
}
