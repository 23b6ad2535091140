using UnityEngine;

/// <summary>
/// Hands out the game's static data files (cards, tutorials) as text.
/// </summary>
public class DataManager : GameManager
{
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The text of the Resources file named by key, e.g. "cardsdata".
	/// </summary>
	public string GetData(string key)
	{
		return (Resources.Load(key) as TextAsset).text;
	}
}
