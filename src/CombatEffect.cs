/*
 * Plain data holder for a combat visual effect: the skill and amount it belongs to, its effect and
 * status names, timing and loop flags, a debuff flag, and scale and offset for placement.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class CombatEffect {

	public CombatEffect() {}

	public string SkillID { get; set; }

	public int Amount { get; set; }

	public string EffectName { get; set; }

	public float Duration { get; set; }

	public bool LoopForever { get; set; }

	public bool PlayImmediate { get; set; }

	public bool OnGround { get; set; }

	public string StatusName { get; set; }

	public bool IsDebuff { get; set; }

	public Vector3 Scale { get; set; }

	public Vector3 Offset { get; set; }




}
