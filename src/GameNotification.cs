using System;

/// <summary>
/// One in-game notice. Empty IconName or SoundName leaves the popup's own; Callback runs on a tap.
/// </summary>
public class GameNotification
{
	public string Title;
	public string Message;
	public string IconName;
	public string SoundName;
	public Action Callback;
}
