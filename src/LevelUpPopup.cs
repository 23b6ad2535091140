/*
 * Opens a popup showing the player's level. It can close itself after lifetime seconds through the
 * same path as the OK button, which broadcasts COMBAT_LEVEL_UP_CONFIRMED.
 */
using UnityEngine;
using System.Collections;

public class LevelUpPopup : Popup
{
	public TypeWriterLabel label;
	public float lifetime = 3.5f;
	public bool isTimerBased;
	
	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void ShowLevelUp()
	{
		OpenPopup();
		if(isTimerBased) {
			StartCoroutine(EndAfter(lifetime));
		}
		Managers.Audio.PlaySound("levelup");

		label.SetText(""+Managers.Player.Level);
	}
	
	IEnumerator EndAfter(float seconds)
	{
        yield return new WaitForSeconds(seconds);
		OKButtonTapped();
	}
	
	public void OKButtonTapped()
	{
		// Stops a pending auto-close, so a tap does not lead to a second close and broadcast.
		StopAllCoroutines();
		ClosePopup();
		Messenger.Broadcast("COMBAT_LEVEL_UP_CONFIRMED");
	}
}
