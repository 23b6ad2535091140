/*
 * Holds the local player's profile, stats and settings. UpdateUserData copies them from a server
 * data object, and values that regenerate are derived from the time elapsed since then. Each
 * setting setter updates its cached field and then starts a coroutine that sends the flag to the
 * service; notifications go to PlayerPrefs instead. Refresh and ScanRivals request fresh data, and
 * their callback feeds UpdateUserData. Update checks the task data about once a second, and when a
 * timed task has ended it asks the initialization manager for a forced refresh, at most once per
 * five seconds.
 */
using UnityEngine;
using System;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Player Manager")]
public class PlayerManager : GameManager
{
	private string _playerName;
	private DateTime _installDate;
	private bool _musicSetting = true;
	private bool _soundSetting = true;
	private bool _notifSetting = true;
	private bool _autoPilotSetting;
	private int _combatSpeedSetting;
	private int _tutorialSetting;

	public ServiceUserData UserData { get; private set; }
	public string PlayerName { get { return _playerName; } }
	public DateTime InstallDate { get { return _installDate; } }

	#region Player settings
	public bool MusicSetting
	{
		get { return _musicSetting; }
		set
		{
			// Returning on an unchanged value avoids a redundant service call and broadcast.
			if (_musicSetting == value)
				return;

			_musicSetting = value;
			// Stored on the server as 1 or 0. OnUserFlagSet broadcasts again when the call
			// answers, so listeners can hear the change twice.
			StartCoroutine(Service.SetUserFlag("music", value ? 1 : 0, OnUserFlagSet));
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	public bool SoundSetting
	{
		get { return _soundSetting; }
		set
		{
			if (_soundSetting == value)
				return;

			_soundSetting = value;
			StartCoroutine(Service.SetUserFlag("sound", value ? 1 : 0, OnUserFlagSet));
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	public bool NotifSetting
	{
		get { return _notifSetting; }
		set
		{
			if (_notifSetting == value)
				return;

			_notifSetting = value;
			// Unlike the other settings, notifications live only in local PlayerPrefs, and
			// UpdateUserData reads them back from there rather than from the server flags.
			PlayerPrefs.SetInt("notifications", value ? 1 : 0);
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	public bool AutoPilotSetting
	{
		get { return _autoPilotSetting; }
		set
		{
			if (_autoPilotSetting == value)
				return;

			_autoPilotSetting = value;
			// There is no broadcast here, so listeners learn of the change only when OnUserFlagSet
			// runs.
			StartCoroutine(Service.SetUserFlag("autopilot", value ? 1 : 0, OnUserFlagSet));
		}
	}

	public int CombatSpeedSetting
	{
		// A stored value of 0 or less reads as speed 1, so this getter never returns less than 1.
		get { return _combatSpeedSetting > 0 ? _combatSpeedSetting : 1; }
		set
		{
			if (_combatSpeedSetting == value)
				return;

			// Values outside 1..4 are clamped before they are sent; for example, 7 becomes 4 and 0
			// becomes 1.
			_combatSpeedSetting = Mathf.Clamp(value, 1, 4);
			StartCoroutine(Service.SetUserFlag("speed", _combatSpeedSetting, OnUserFlagSet));
		}
	}

    public float CombatInterval
    { 
		get
   		{ 
			// The base interval of 1.5 is divided by the speed: speed 1 gives 1.5, and speed 3
			// gives 0.5.
			return 1.5f/CombatSpeedSetting;
        }
	}
		
	public int TutorialSetting
	{
		get { return _tutorialSetting; }
		set
		{
			if (_tutorialSetting == value)
				return;

			_tutorialSetting = value;
			// Sent as the raw integer rather than as 1 or 0.
			StartCoroutine(Service.SetUserFlag("tutorial", _tutorialSetting, OnUserFlagSet));
		}
	}

	public long EnergyNotificationTime { get; set; }
	public long StaminaNotificationTime { get; set; }
	#endregion

	#region Player stats
    protected int _gold;
    protected int _maxGold;
    protected int _warBonds;
    public int Gold { get { return _gold; } }
    public int MaxGold { get { return _maxGold; } }
    public int WarBonds { get { return _warBonds; } }

	public int XP			{ get; set; }		
        
    protected int _energy;
	protected long _energyRechargeTime;
	protected int _maxEnergy;

	/// <summary>
	/// Adds one energy for each full recharge period since the last local update, capped at
	/// MaxEnergy. For example, with 3 energy, 250 seconds elapsed and a recharge time of 100, the
	/// result is 3 + 2 = 5.
	/// </summary>
	public int Energy { get { return Math.Min (_energy + (int)Math.Floor((double)SecondsSinceLastUpdate/(double)_energyRechargeTime), MaxEnergy); } }
	public long energyRechargeTime { get { return _energyRechargeTime; } }
	public int MaxEnergy { get { return _maxEnergy; } }
        
    protected int _stamina;
	protected long _staminaRechargeTime;
	protected long _lastStaminaTime;
	protected int _maxStamina;

	/// <summary>
	/// Unlike energy, stamina is measured from the server's last stamina time on the game clock and
	/// refills fractionally. For example, 150 elapsed at a recharge time of 100 adds 1.5.
	/// </summary>
	public float Stamina { get { float elapsed = DorvaDex.AbstractManagers.GameTime.seconds - _lastStaminaTime; float refilled = elapsed/_staminaRechargeTime; return Math.Min (_stamina + refilled, MaxStamina); } }
	public long StaminaRechargeTime { get { return _staminaRechargeTime; } }
	public long LastStaminaTime { get { return _lastStaminaTime; } }
	public int MaxStamina { get { return _maxStamina; } }

    protected int _salvagePoints;
    protected int _maxSalvage;
	protected int _maxCards;
	protected int _activeDeckID;

	public int SalvagePoints { get { return _salvagePoints; } }
	public int MaxSalvage { get { return _maxSalvage; } }
	public int MaxCards { get { return _maxCards; } }
	public int ActiveDeckID { get { return _activeDeckID; } }
        
	protected int _nameChanges;

	public int NameChanges { get { return _nameChanges; } }

    protected int _stars;
	public int Stars { get { return _stars; } }

	protected int _huntingLevel;
	protected int _huntingWins;
	protected int _trophyRating;
	protected int _battlesFought;
	protected int _battlesRewarded;

	public int HuntingLevel { get { return _huntingLevel; } }
	public int HuntingWins { get { return _huntingWins; } }
	public int TrophyRating { get { return _trophyRating; } }
	public int BattlesFought { get { return _battlesFought; } }
	public int BattlesRewarded { get { return _battlesRewarded; } }
	/// <summary>
	/// BattlesRewarded minus BattlesFought, with no lower bound applied.
	/// </summary>
	public int BattlesRewardsRemaining { get { return BattlesRewarded - BattlesFought; } }

	protected int _arenaRating;
	protected int _arenaWins;
	protected int _arenaLosses;

	public int ArenaRating { get { return _arenaRating; } }
	public int ArenaWins { get { return _arenaWins; } }
	public int ArenaLosses { get { return _arenaLosses; } }
	public int ArenaBattles { get { return _arenaWins + _arenaLosses; } }

	protected int _commanderUnlockRarity;
	public int CommanderUnlockRarity { get { return _commanderUnlockRarity; } }

	protected int _promotionPoints;
	public int PromotionPoints { get { return _promotionPoints; } }

	protected int _baseXP;
	protected int _nextXP;
	protected int _level;
	public int BaseXP { get { return _baseXP; } }
	public int NextXP { get { return _nextXP; } }
	public int Level { get { return _level; } }

	protected bool _gainedLevel;
	/// <summary>
	/// Reading this property consumes the flag. The first read after a level gain returns true and
	/// clears it, so later reads return false.
	/// </summary>
	public bool GainedLevel { get { bool result = _gainedLevel; _gainedLevel = false; return result; } }

	protected string _levelName;
	public string LevelName { get { return _levelName; } }

	protected int _tokensBought;
	protected int _tokensSpent;
	public int TokensBought { get { return _tokensBought; } }
	public int TokensSpent { get { return _tokensSpent; } }

	protected long _shieldEndTime;
	public long ShieldEndTime { get { return _shieldEndTime; } }

	public bool hasKongCreds { get; private set; }

	protected int _lastServerUpdateTime;
	protected long _lastLocalUpdateTime;
	public int LastServerUpdateTime { get { return _lastServerUpdateTime; } }
	public long LastLocalUpdateTime { get { return _lastLocalUpdateTime; } }

	/// <summary>
	/// Measured against the local tick count stored in UpdateUserData, not against server time, and
	/// truncated to whole seconds.
	/// </summary>
	public int SecondsSinceLastUpdate { get { return (int) new TimeSpan(DateTime.Now.Ticks - _lastLocalUpdateTime).TotalSeconds; } }
	public int MinutesSinceLastUpdate { get { return (int) new TimeSpan(DateTime.Now.Ticks - _lastLocalUpdateTime).TotalMinutes; } }
	#endregion

	public ServiceUserTaskData taskData;
	protected float taskTimer;
	protected float refreshTimer;
	protected bool needRefresh;
	
	void Update()
	{
		// Counting down frame time makes updateTasks run about once per second.
		taskTimer -= Time.deltaTime;
		if(taskTimer <= 0)
		{
			updateTasks();
			taskTimer = 1f;
		}

		// While the five-second cooldown runs, a pending refresh waits, and needRefresh stays set
		// until it can fire.
		if(refreshTimer > 0)
		{
			refreshTimer -= Time.deltaTime;
		}
		else if(needRefresh) 
		{
			needRefresh = false;
			Managers.Initialization.ForceRefresh();
			refreshTimer = 5f;
		}
	}

	#region Manager methods
	public override void Startup() 
	{
		// Subscribing first means later init responses also update taskData, while the direct call
		// picks up data that is already loaded.
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		OnInitialDataUpdated();
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated()
	{
		// Only the task data is taken from the init response here; profile fields arrive through
		// UpdateUserData.
		InitResponse response = Managers.Initialization.LastResponse;

		taskData = response.userTaskData;
	}
	#endregion

	public void UpdateMaxEnergy(int maxEnergy)
	{
		_maxEnergy = maxEnergy;
	}

	public void UpdateMaxStamina(int maxStamina)
	{
		_maxStamina = maxStamina;
	}

	public bool isProtected()
	{
		// The shield is active while its end time is later than the game clock's current seconds.
		return _shieldEndTime > DorvaDex.AbstractManagers.GameTime.seconds;
	}

	public void ScanRivals()
	{
		// One stamina is spent locally before the request. When the reply's result is true,
		// OnUserDataRetrieved overwrites it with the server's figure.
		_stamina--;
		StartCoroutine(Service.scanRivals(OnUserDataRetrieved));
	}

	public void UpdateUserData(ServiceUserData data)
	{
		// UserData is replaced even when data is null, and in that case every field below keeps
		// its previous value.
		UserData = data;
		Debug.Log("user data updated");
		if (data != null)
		{
			// A level rise is flagged only once a level is already known, so the first load never
			// counts as a gain.
			if (_level > 0 && data.Level > _level)
				_gainedLevel = true;

			UpdateMaxStamina(data.MaxStamina);

			_playerName 				= data.Name;
			_gold 						= data.Money;
			_maxGold 					= data.MaxMoney;
			_warBonds 					= data.Tokens;
			_energy 					= data.Energy;
			_stamina 					= data.Stamina;
			_energyRechargeTime 		= data.EnergyRechargeTime;
			_staminaRechargeTime 		= data.StaminaRechargeTime;
			_lastStaminaTime 			= data.LastStaminaTime;
			_salvagePoints 				= data.SalvagePoints;
			_maxSalvage					= data.MaxSalvage;
			_maxCards					= data.MaxCards;

			_nameChanges 				= data.NameChanges;
            _stars                      = data.Stars;

			_huntingLevel				= data.HuntingLevel;
			_huntingWins				= data.HuntingWins;
			_trophyRating		= data.TrophyRating;

			_arenaRating				= data.ArenaRating;
			_arenaWins					= data.ArenaWins;
			_arenaLosses				= data.ArenaLosses;

			_commanderUnlockRarity		= data.CommanderUnlockRarity;
			_promotionPoints			= data.PromotionPoints;
			_baseXP						= data.BaseXP;
			_nextXP						= data.NextXP;
			XP							= data.XP;
			_level						= data.Level;
			_levelName					= data.LevelName;

			_tokensBought				= data.TokensBought;
			_tokensSpent				= data.TokensSpent;

			_shieldEndTime				= data.ShieldEndTime;

			hasKongCreds				= data.HasKongCreds;

			_activeDeckID				= data.ActiveDeckID;

			// Fields are assigned directly rather than through the setters, so loading settings
			// sends nothing back to the server. Notifications default to on when PlayerPrefs has
			// no value.
			_notifSetting				= PlayerPrefs.GetInt("notifications", 1) > 0;
			_autoPilotSetting			= data.Flags.AutoPilotOn;
			_soundSetting				= data.Flags.SoundOn;
			_musicSetting				= data.Flags.MusicOn;
			_combatSpeedSetting			= data.Flags.Speed;
			_tutorialSetting			= data.Flags.Tutorial;

			_installDate				= data.InstallDate;
			// Whole days since install, rounded. For example, 6.6 days rounds to 7 and sends day7.
			// Every update whose rounded value is 1, 3, 7, 14 or 30 sends the matching event.
			double days					= Math.Round(DateTime.Now.Subtract(_installDate).TotalDays);

			if(days == 30) Managers.Analytics.SendFilteredAdXEvent("day30");
			else if(days == 14) Managers.Analytics.SendFilteredAdXEvent("day14");
			else if(days == 7) Managers.Analytics.SendFilteredAdXEvent("day7");
			else if(days == 3) Managers.Analytics.SendFilteredAdXEvent("day3");
            else if (days == 1) Managers.Analytics.SendFilteredAdXEvent("day1");
				
			// Resets the starting point used by Energy and by the elapsed-time properties.
			_lastLocalUpdateTime		= DateTime.Now.Ticks;
			_lastServerUpdateTime		= data.LastUpdateTime;

			// All three broadcasts go out because one refresh can change data, currency and
			// settings together.
			Messenger.Broadcast("PLAYER_DATA_UPDATED");
			Messenger.Broadcast("PLAYER_CURRENCY_UPDATED");
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");

		}
	}

	private void OnUserFlagSet(SetUserFlagResponse response)
	{
		// Fires whenever the flag call answers, regardless of what the response contains.
		Messenger.Broadcast("PLAYER_SETTING_UPDATED");
	}

	public void rushStamina()
	{
		StartCoroutine(Service.rushStamina(onRush));
	}

	protected void onRush(APIResponse response)
	{
	}

	public void Refresh()
	{
		// The callback applies the data only when the response's result is true.
		StartCoroutine(Service.GetUserData(OnUserDataRetrieved));
	}

	private void OnUserDataRetrieved(APIResponse response)
	{
		if (response.Response.Result)
			UpdateUserData(response.userData);

		// Rivals are broadcast independently of the result check, so a reply that carries rivals
		// is passed on even if no user data was applied.
		if(response.rivals != null)
			Messenger<APIResponse>.Broadcast("HUNTING_RIVALS_UPDATED", response);
	}

	public ServiceBattleData MostRecentBattle;

	void updateTasks()
	{
		if(taskData == null)
			return;

		// A timed task counts as running when its index or item is above 0. Once its end time has
		// passed on the game clock, a refresh is requested, and Update clears the flag when the
		// refresh fires.
		if(taskData.BaseUpgradeIndex > 0 && taskData.BaseUpgradeEndTime <= DorvaDex.AbstractManagers.GameTime.seconds)
			needRefresh = true;

		if(taskData.ForgeItem > 0 && taskData.ForgeEndTime <= DorvaDex.AbstractManagers.GameTime.seconds)
			needRefresh = true;

		if(taskData.UnitUpgradeIndex > 0 && taskData.UnitUpgradeEndTime <= DorvaDex.AbstractManagers.GameTime.seconds)
			needRefresh = true;
	}
}
