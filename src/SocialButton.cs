/*
 * Shows an on or off sprite for Social.localUser's sign-in state and rechecks it every second. A
 * tap opens achievements when the user is signed in, or starts authentication otherwise.
 */
using UnityEngine;

public class SocialButton: MonoBehaviour {

    [SerializeField]
    private tk2dSprite sprite;
    /// <summary>
    /// The timer starts at 0, so the first Update refreshes straight away.
    /// </summary>
    float timer = 0;
    

    void Start () {
        refreshDisplay();
    }
	
    void OnEnable() {
        refreshDisplay();
    }
    
	void Update () {
        timer -= Time.deltaTime;
        if(timer < 0) {
            timer = 1;
            refreshDisplay();
        }
	}
    
    private bool isLoggedIn() {
        return Social.localUser != null && Social.localUser.authenticated;
    }

    public void refreshDisplay() {
        if (isLoggedIn()) {
            Managers.Sprite.SwapSprite(sprite, TSprite.UI, "googleplay_on");
        } else {
            Managers.Sprite.SwapSprite(sprite, TSprite.UI, "googleplay_off");
        }
        // This reactivates the button every time the display refreshes.
        gameObject.SetActive(true);
    }

    //callback when a button like the friends button is tapped
    public void onTap() {
        if (isLoggedIn()) {
            Social.ShowAchievementsUI();
        }
        else {
            Social.localUser.Authenticate(OnAuthCB);
        }
    }
    /// <summary>
    /// This only logs the result; the sprite catches up at the next one-second poll.
    /// </summary>
    private void OnAuthCB(bool result) {
        Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id);
    }
}
