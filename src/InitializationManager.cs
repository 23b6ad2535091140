using UnityEngine;

/// <summary>
/// Fetches the player's whole game state ("init", later "update") and keeps the last reply for
/// the managers that read it at start-up.
/// </summary>
public class InitializationManager : GameManager
{
	public InitResponse LastResponse { get; private set; }
	public string Version { get; private set; }

	/// <summary>
	/// Set when the reply came before the managers were ready, so its deferred parts still apply.
	/// </summary>
	private bool _applyWhenReady;

	public override void Startup()
	{
		Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		StartCoroutine(Service.InitGame(OnInitData));
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		_status = TManagerStatus.Shutdown;
	}

	public void Refresh()
	{
		StartCoroutine(Service.UpdateGame(OnInitData));
	}

	public void ForceRefresh()
	{
		Refresh();
	}

	private void OnInitData(InitResponse response)
	{
		LastResponse = response;
		// A battle left unfinished is resumed with the host and battle ids the init reply carries.
		if (response.battleToResume)
		{
			Managers.Combat.HostID = response.BattleData.HostID;
			Managers.Combat.BattleID = response.BattleData.BattleID;
		}
		Managers.Player.UpdateMaxEnergy(response.MaxEnergy);
		Managers.Player.UpdateMaxStamina(response.MaxStamina);
		_applyWhenReady = !DorvaDex.AbstractManagers.IsReady;
		Messenger.Broadcast("INITIAL_DATA_UPDATED");
		_status = TManagerStatus.Started;
	}

	/// <summary>
	/// APIResponse leaves decks, tasks, notifications and analytics fields alone until the managers
	/// are ready.
	/// </summary>
	private void OnManagersBecameReady()
	{
		if (_applyWhenReady)
		{
			_applyWhenReady = false;
			LastResponse.updateData();
			LastResponse.updateNotifications();
			Managers.Analytics.CommonFields = LastResponse.commonFields;
		}
	}

	/// <summary>
	/// Every reply passes its version here. A reply that rejects the credentials drops the saved
	/// ones, so the next sign-in makes a new account.
	/// </summary>
	public void CheckVersion(string version)
	{
		Version = version;
		if (version == "INVALID CREDENTIALS")
		{
			PlayerPrefs.DeleteKey("user_id");
			PlayerPrefs.DeleteKey("password");
			Managers.Authentication.UserID = string.Empty;
			Managers.Authentication.Password = string.Empty;
		}
	}
}
