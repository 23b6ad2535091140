/// <summary>
/// Slots of CombatEntity.attackBuff: slot 1 clears when a turn begins, slot 2 when a turn ends.
/// </summary>
public enum AttackBuffType
{
	Permanent,
	TempClearBegin,
	TempClearEnd
}
