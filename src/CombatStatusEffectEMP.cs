/*
 * After the base removal step, a positive value attaches a looping "EMP" debuff visual raised 25
 * units above the card. It is stored under the skill ID that the base class removes once the value
 * reaches zero or less.
 */
using UnityEngine;

public class CombatStatusEffectEMP : CombatStatusEffect
{
	public CombatStatusEffectEMP(CombatPlayer controller, string statusFlag, string skillID) : base(controller, statusFlag, skillID) {}
	
	public override void DoEffect(CombatEntity target, int statusValue)
	{
		base.DoEffect(target, statusValue);
		if(target == null) {
			return;
		}
		
		if(statusValue > 0) {
			var cardData = Managers.Card.GetCardByID(target.cardData.CardID);
			var effect = new CombatEffect() {
				SkillID = _skillID,
				Amount = statusValue,
				EffectName = "emp_loop",
				Duration = 0f,
				LoopForever = true,
				PlayImmediate = false,
				IsDebuff = true,
				StatusName = "EMP",
				Offset = new Vector3(0f, 25, 0f)
			};
			target.setStatusEffect(_skillID, effect);
		}
	}
}
