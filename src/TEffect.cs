/// <summary>
/// Effect kinds; Skill is the only member, with value 0.
/// </summary>
public enum TEffect
{
	Skill
}
