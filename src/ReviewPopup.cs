/*
 * Asks the player for a review and remembers a final answer in PlayerPrefs under skipReview.
 */
using UnityEngine;

public class ReviewPopup : Popup {
	public int reviewLaunchCount = 3;
	public int reviewHoursBetweenPrompts = 48;
	public string reviewTitle = "Do you like this game?";
	public string reviewMessage = "Please review the game if you do!";

	private static bool opened = false;
	/// <summary>
	/// Only the first call in a run does anything, because the static flag is set before the
	/// checks. Even then it opens only when skipReview is absent and the player is above level 4.
	/// </summary>
	public void open(){
		if(opened)
			return;

		opened = true;
		if(PlayerPrefs.HasKey("skipReview"))
			return;
		
		if(Managers.Player.Level <= 4)
			return;
		
		// The popup's labels wake when it first shows, so their text is set once it is open.
		OpenPopup();
		TitleTextSlot.SetText(reviewTitle);
		DetailTextSlot.SetText(reviewMessage);
		
	}
	
	public void onReviewTapped(){
		EtceteraAndroid.showWebView("https://play.google.com/store/apps/details?id="+Managers.App.ANDROID_BUNDLE);
		PlayerPrefs.SetInt("skipReview",1);
		ClosePopup();
	}
	
	public void onLaterTapped(){
		ClosePopup();
	}
	
	public void onNeverTapped(){
		PlayerPrefs.SetInt("skipReview",1);
		ClosePopup();
	}
}
