using UnityEngine;

/// <summary>
/// Sound effects and music, as the player's sound and music settings allow. There is no sound
/// device here, so nothing is heard; the music that starts and stops is logged.
/// </summary>
public class AudioManager : GameManager
{
	/// <summary>
	/// The music asked for last (null after StopMusic); it plays while music is on.
	/// </summary>
	private string _music;
	private string _playing;

	public override void Startup()
	{
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnSettingUpdated);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnSettingUpdated);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Sound effects are too many to log; none is heard, with sound on or off.
	/// </summary>
	public void PlaySound(AudioClip clip)
	{
	}

	public void PlaySound(string soundName)
	{
	}

	public void PlayDefaultMusic()
	{
		_music = "default";
		OnSettingUpdated();
	}

	public void PlayBossMusic()
	{
		_music = "boss";
		OnSettingUpdated();
	}

	public void StopMusic()
	{
		_music = null;
		OnSettingUpdated();
	}

	/// <summary>
	/// Turning music off stops it; turning it on again plays what was asked for last.
	/// </summary>
	private void OnSettingUpdated()
	{
		string playing = Managers.Player.MusicSetting ? _music : null;
		if (playing != _playing)
		{
			_playing = playing;
			Debug.Log(playing != null ? "music: " + playing : "music: stopped");
		}
	}
}
