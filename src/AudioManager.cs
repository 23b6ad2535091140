using UnityEngine;

/// <summary>
/// Sound effects and music. There is no sound device here, so nothing is played.
/// </summary>
public class AudioManager : GameManager
{
	public void PlaySound(AudioClip clip)
	{
	}

	public void PlaySound(string soundName)
	{
	}

	public void PlayDefaultMusic()
	{
		Debug.Log("music: default");
	}

	public void PlayBossMusic()
	{
		Debug.Log("music: boss");
	}

	public void StopMusic()
	{
		Debug.Log("music: stopped");
	}
}
