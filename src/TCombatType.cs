/// <summary>
/// Combat types the game distinguishes; declared order gives values 0 through 3.
/// </summary>
public enum TCombatType
{
	Mission,
	Hunting,
	Raid,
	Resume
}
