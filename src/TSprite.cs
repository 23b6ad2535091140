/// <summary>
/// Sprite categories the game separates: UI has value 0, Card 1.
/// </summary>
public enum TSprite
{
	UI,
	Card
}
