/*
 * Restarts the manager system. Start forces a shutdown, and the MANAGERS_SHUTDOWN message triggers
 * a forced startup. MANAGERS_BECAME_READY then routes to the transition screen, a resumed battle
 * or the base screen.
 */
using UnityEngine;
using DorvaDex;

[AddComponentMenu("Tyrant/Reset/Reset Controller")]
public class ResetController : MonoBehaviour
{
    private void Awake()
    {
        Debug.Log("reset controller awake");

        Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
        Messenger.AddListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
    }

	private void Start()
	{
        AbstractManagers.ForceShutdown();
    }

	private void OnDestroy()
	{
        Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
        Messenger.RemoveListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
	}

	private void OnManagersShutdown()
	{
		// restart our managers
        AbstractManagers.ForceStartup();
	}

	private void OnManagersBecameReady()
	{
		if (Managers.App.FORCE_TRANSITION)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Transition);
		}
		else
		{
			// A pending battle is resumed only when the tutorial is disabled. Otherwise the player
			// lands on the base screen.
			if (Managers.Initialization.LastResponse.battleToResume && Managers.Tutorial.Disabled)
			{
				Managers.Combat.ResumeCombat();
			}
			else
			{
				Managers.ScreenMgr.NavigateTo(TScreen.Base);	
			}
		}
	}
}
