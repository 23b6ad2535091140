/// <summary>
/// Store item "item_type" values; 0 is an ordinary item.
/// </summary>
public enum ItemType
{
	Gacha = 1
}
