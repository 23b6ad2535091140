using UnityEngine;

/// <summary>
/// Particle effects and the graphics quality settings.
/// </summary>
public class EffectsManager : GameManager
{
	/// <summary>
	/// There is no effect art, so no instance is made; callers skip the effect on null.
	/// </summary>
	public Transform GetInstance(TEffect type, string effectName, int count)
	{
		return null;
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
