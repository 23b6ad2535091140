using UnityEngine;

/// <summary>
/// Particle effects and the graphics quality settings.
/// </summary>
public class EffectsManager : GameManager
{
	/// <summary>
	/// A new instance of the named effect (Resources "Effects/name"); projectiles move and time out with it.
	/// </summary>
	public Transform GetInstance(TEffect type, string effectName, int count)
	{
		return ((GameObject)Instantiate(Resources.Load("Effects/" + effectName))).transform;
	}

	public void EnsureQuality(Transform root, int quality)
	{
	}

	public int getQualityFlag(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public void setQualityFlag(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
}
