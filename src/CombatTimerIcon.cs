/*
 * Shows a countdown number inside a segmented frame sprite and mirrors the icon for the attacking
 * or defending side.
 */
using UnityEngine;

public class CombatTimerIcon : MonoBehaviour
{
	public tk2dTextMesh timeLabel;
	public GameObject bg;
	public tk2dSprite timerFrame;
	public BounceOut bounceOut;
	
	public void setTime(int time, int maxTime)
	{
		if(time > 0) {
			gameObject.SetActive(true);
		} 
		else {
			// At zero or below, the icon bounces out rather than being activated.
			bounceOut.bounceOut(0.5f);
		}
		timeLabel.text = "" + time;
		
		// The full-ring sprite is the fallback: maxTime 3 with time 3, or any maxTime outside 2 to
		// 4, keeps it, while maxTime 3 with time 2 picks "combat_timer_2_3".
		string frameName = "combat_timer_section_4";
		switch(maxTime) {
			case 4:
				switch(time) {
					case 1: frameName = "combat_timer_section_1"; break;
					case 2: frameName = "combat_timer_section_2"; break;
					case 3: frameName = "combat_timer_section_3"; break;
				}
				break;
			case 3:
				switch(time) {
					case 1: frameName = "combat_timer_1_3"; break;
					case 2: frameName = "combat_timer_2_3"; break;
				}
				break;
			case 2:
				switch(time) {
					case 1: frameName = "combat_timer_section_2"; break;
				}
				break;
		}
		Managers.Sprite.SwapSprite(timerFrame, TSprite.UI, frameName);
	}
	
	public void setDirection(bool attacker)
	{
		if(attacker) {
			if(bg != null) {
				bg.transform.localScale = Vector3.one;
				transform.localPosition = new Vector3(-65f, 0f, 0f);
			}
		}
		else {
			if(bg != null)
			{
				bg.transform.localScale = new Vector3(-1f, 1f, 1f);
				transform.localPosition = new Vector3(100f, 0f, 0f);
			}
		}
	}
}
