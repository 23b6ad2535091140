/*
 * After the base removal step, a positive value attaches a looping "Enflamed" fire debuff and
 * plays the incendiary sound. For infantry cards the effect sits on the ground, shifted by (0, -3,
 * 3), while other cards use no offset.
 */
using UnityEngine;

public class CombatStatusEffectPoison : CombatStatusEffect
{
	public CombatStatusEffectPoison(CombatPlayer controller, string statusFlag, string skillID) : base(controller, statusFlag, skillID) {}
	
	public override void DoEffect(CombatEntity target, int statusValue)
	{
		base.DoEffect(target, statusValue);
		if(target == null) {
			return;
		}
		
		if(statusValue > 0) {
			var card = Managers.Card.GetCardByID(target.cardData.CardID);
			var effect = new CombatEffect() {
				SkillID = _skillID,
				Amount = statusValue,
				EffectName = "big_incendiary",
				Duration = 0f,
				LoopForever = true,
				PlayImmediate = false,
				IsDebuff = true,
				StatusName = "Enflamed",
                OnGround = card.IsInfantry,
                Offset = (card.IsInfantry ? new Vector3(0f, -3, 3f) : Vector3.zero)
			};
			target.setStatusEffect(_skillID, effect);
			Managers.Audio.PlaySound("incendiary");
		}
	}
}
