/*
 * Boot component that waits for the MANAGERS_BECAME_READY message, keeps the managers object
 * across scene loads and picks the first screen. Checks run in this order: combat debug cheat,
 * forced transition, a battle to resume with the tutorial disabled, a campaign not yet started,
 * and otherwise the base screen. Unless an early branch returned, it then activates Google Play
 * Games and may try a sign-in.
 */
using UnityEngine;
using Tyrant;
using DorvaDex.Data;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Bootloader/Startup")]
public class Startup : MonoBehaviour {

	public Managers GlobalManagers;

	void Awake()
	{
		// @NOTE: If we ever add the ability to access the login screen behind another screen, need
		// to move this out of Awake or fix listeners.

		Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
	}

	// Use this for initialization
	void Start () {
	}

	void OnDestroy()
	{
		// Removes the listener added in Awake so a destroyed Startup is no longer called.
		Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
	}

	private void OnManagersBecameReady()
	{
		// Keeps the managers alive through the screen navigation that follows.
		DontDestroyOnLoad(GlobalManagers.gameObject);

		// The debug and transition branches return early and skip the Google Play setup below.
		if (CheatUtil.CombatDebugEnabled)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
			return;
		}
		else if (Managers.App.FORCE_TRANSITION)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Transition, false, string.Empty);
			return;
		}
		else if (Managers.Initialization.LastResponse.battleToResume && Managers.Tutorial.Disabled)
		{
			Managers.Combat.ResumeCombat();
		}
		else if (Managers.Mission.getCampaignProgress(1) <= 0)
		{
			Managers.Combat.StartMission();
		}
		else
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
		}

		// GPGStartup holds 0 when no attempt was made, 1 after an attempt with no success
		// reported, and 2 after a success. Sign-in runs only for 0 or 2, so once an attempt does
		// not succeed, no later automatic attempt is made.
		int gpgRequest = PlayerPrefs.GetInt("GPGStartup", 0);

		GooglePlayGames.PlayGamesPlatform.Activate();


		if( !Managers.Tutorial.InTutorial && gpgRequest != 1)
		{
			if(!AppInfo.IsAmazonBuild)
			{
				Debug.Log("GPG ATTEMPTING TO LOGIN");
				PlayerPrefs.SetInt("GPGStartup", 1);
				Social.localUser.Authenticate(OnAuthCB);
			}
		}
	}

	private void OnAuthCB(bool result)
	{
		Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id);
		if(result)
		{
			PlayerPrefs.SetInt("GPGStartup", 2);
		}
	}
}
