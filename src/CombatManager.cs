/*
 * Starts battles of several kinds through service coroutines and, except for test battles,
 * switches to the combat screen without waiting for the reply. The reply handlers store the host
 * and battle IDs that later card plays, result requests and forfeits send back, so those calls
 * need a started battle first. Outcomes reach other code as COMBAT_STARTED, COMBAT_UPDATED or
 * COMBAT_ERROR broadcasts, and user data or card inventory in a reply goes to the player and deck
 * managers. Ending combat through setCombatActive(false) clears the stored IDs and battle data.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager
{
    public TCombatType CombatType;
    public int HostID = 0;   // use this to store the host id from battle result
    public long BattleID = 0;    // use to store battle id from battle result
    public ServiceCombatData LastCombatData { get; set; }
    /// <summary>
    /// Target of the current hunt, set by StartHunting.
    /// </summary>
    public string targetID;
	/// <summary>
	/// Chooses the kind of fight in StartHunting: string.Empty starts a plain hunt, and any other
	/// value is sent as the revenge timestamp.
	/// </summary>
	public string timestamp;
    
    protected bool combatActive = false;

    public override void Startup()
    {
        this._status = TManagerStatus.Started;
        this.combatActive = false;
    }

    public override void Shutdown()
    {
        this._status = TManagerStatus.Shutdown;
    }
    
    /**
     * Public API
     */
    public void ResumeCombat()
    {
        Managers.Combat.CombatType = TCombatType.Resume;
        // Resuming asks for the results of the battle named by the stored HostID and BattleID and
        // handles the reply as a new start.
        StartCoroutine (GameManager.Service.GetBattleResults(this.HostID, this.BattleID, OnBattleStarted));

        Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, string.Empty);
    }
	
	bool doRepairCheck()
	{
		// Returns true, after telling the player, when the current deck is being repaired; callers
		// then start nothing.
		if(Managers.Deck.isRepairing(Managers.Deck.CurrentDeckID))
		{
			Managers.ScreenMgr.Say("Your Squad is damaged, so you cannot launch.");
			return true;
		}
		return false;
	}

    public void StartMission()
    {
		if(doRepairCheck()) return;
		
        int campaign = Managers.Mission.getCurrentCampaign();

        StartCoroutine(GameManager.Service.startCampaign(campaign, OnBattleStarted));

        ServiceCampaignData camp = Managers.Mission.getCampaign(campaign);
		// Mission type 2 opens the combat screen in boss mode; every other type uses regular.
		string type = camp.MissionType == 2 ? "boss" : "regular";
		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, type);
    }

    public void StartHunting(string targetID)
	{
		if(doRepairCheck()) return;
		
        this.targetID = targetID;
		if(timestamp == string.Empty)
		{
			StartCoroutine(GameManager.Service.StartHunting(this.targetID, OnBattleStarted));
		}
		else
		{
			StartCoroutine(GameManager.Service.StartRevenge(this.targetID, timestamp, OnBattleStarted));
		}

		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
	}

    public void StartRaidBattle(string raidID, string raidBattleID)
    {
		if(doRepairCheck()) return;
		
        StartCoroutine(GameManager.Service.StartRaidBattle(raidID, raidBattleID, OnBattleStarted));
        Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
    }

    public void StartTestBattle(string user_id)
    {
        // Test battles use the hunting call with a user ID and skip both the repair check and the
        // screen change.
        StartCoroutine(GameManager.Service.StartHunting(user_id, OnBattleStarted));
    }

    private void OnBattleStarted(APIResponse response)
    {
        Debug.Log("mission started: " + response.Response.Result);
        // A successful reply with no match found is also reported as an error, with the reply's
        // message.
        if (response.Response.Result && response.MatchFound)
        {
            this.HostID = response.BattleData.HostID;
            this.BattleID = response.BattleData.BattleID;
            this.LastCombatData = response.BattleData;

            this.setCombatActive(true);
            if (response.HasUserData)
                Managers.Player.UpdateUserData(response.userData);

            Messenger<ServiceCombatData>.Broadcast("COMBAT_STARTED", response.BattleData);
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
        }
    }

	public void PlayCard(int cardUID, bool skipAnimations, int fieldOrder)
    {
        Debug.Log("play card: " + cardUID);
        // Uses the IDs stored by OnBattleStarted; the reply goes to OnCardPlayed.
        StartCoroutine(GameManager.Service.PlayCard(this.HostID, this.BattleID, cardUID, skipAnimations, fieldOrder, OnCardPlayed));
    }

    private void OnCardPlayed(APIResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
                Managers.Player.UpdateUserData(response.userData);            

            if (response.Cards != null)
                Managers.Deck.UpdateInventory(response.Cards);
        }
        else
        {
            // Failures without a message are not broadcast, and LastCombatData stays unchanged.
            if (!string.IsNullOrEmpty(response.Response.ResultMessage))
                Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);

            return;
        }
        
        this.LastCombatData = response.BattleData;
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
    }

    public void GetBattleResults()
    {
        StartCoroutine(GameManager.Service.GetBattleResults(this.HostID, this.BattleID, OnBattleResultsReceived));
    }

    private void OnBattleResultsReceived(APIResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
                Managers.Player.UpdateUserData(response.userData);
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }

        // Unlike the other handlers, this one broadcasts the battle data without storing it in
        // LastCombatData.
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
    }

    public void ForfeitBattle()
    {
        StartCoroutine(GameManager.Service.ForfeitBattle(this.HostID, this.BattleID, OnBattleForfeited));
    }

    private void OnBattleForfeited(APIResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
                Managers.Player.UpdateUserData(response.userData);
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }

        this.LastCombatData = response.BattleData;
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
    }


    // Getters/Setters
    public bool isCombatActive()
    {
        return this.combatActive;
    }
    public void setCombatActive(bool combatActive)
    {
        this.combatActive = combatActive;
        // Deactivating resets HostID and BattleID to 0 and drops the last battle data; activating
        // keeps them.
        if (!combatActive)
        {
            this.LastCombatData = null;
            this.HostID = 0;
            this.BattleID = 0;
        }
    }
}
