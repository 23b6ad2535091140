using UnityEngine;

/// <summary>
/// Hands out the game's static data files (cards, tutorials) as text.
/// </summary>
public class DataManager : GameManager
{
	/// <summary>
	/// The text of the Resources file named by key, e.g. "cardsdata".
	/// </summary>
	public string GetData(string key)
	{
		return (Resources.Load(key) as TextAsset).text;
	}
}
