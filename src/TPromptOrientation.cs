/// <summary>
/// Prompt placements, centered or pointing up or down; CENTER is 0.
/// </summary>
public enum TPromptOrientation
{
	CENTER,
	PointingUp,
	PointingDown
}
