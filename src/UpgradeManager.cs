/*
 * Keeps the player's base upgrades: definitions keyed by upgrade id, and the player's current
 * level for each id. Both are filled from the initialization response at startup and again on each
 * INITIAL_DATA_UPDATED. Queries combine the two maps: an unknown id gives level 0 and a null
 * definition. Start, rush and collect run as service coroutines whose replies go to
 * onUpgradesUpdated. That method either shows the server's message or broadcasts UPGRADES_UPDATED.
 * Bank figures are worked out on the client from the stored amount, the last collect time and the
 * game clock, using the bank upgrade's current rate and capacity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;

public class UpgradeManager : GameManager
{
	/// <summary>
	/// Upgrade ids used as keys; BANK_UPGRADE and SQUAD_UPGRADE are looked up directly below.
	/// </summary>
	public const int STORE_UPGRADE = 1;
	public const int BANK_UPGRADE = 2;
	public const int REPAIRBAY_UPGRADE = 3;
	public const int SQUAD_UPGRADE = 4;
	public const int SENSOR_UPGRADE = 5;
	public const int ENGINEERING_UPGRADE = 6;
	
	/// <summary>
	/// Filled by setUpgradeData, keyed by each definition's UpgradeID.
	/// </summary>
	protected Dictionary<int, ServiceUpgradeDefinition> UPGRADE_DATA; // indexed by index
	
	protected Dictionary<int, ServiceUpgradeData> upgradeMap; // indexed by upgrade id
	
	public override void Startup()
	{
		this.upgradeMap = new Dictionary<int, ServiceUpgradeData>();
		
		// Called directly here, so Managers.Initialization.LastResponse must already exist when
		// Startup runs.
		this.OnInitialDataUpdated();
		
		Messenger.AddListener("INITIAL_DATA_UPDATED", this.OnInitialDataUpdated);
		
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", this.OnInitialDataUpdated);
		
		_status = TManagerStatus.Shutdown;
	}
	
	public void setUpgradeData(List<ServiceUpgradeDefinition> upgradeData)
	{
		// The old definitions are replaced as a whole; Dictionary.Add throws if two definitions
		// share an UpgradeID.
		this.UPGRADE_DATA = new Dictionary<int, ServiceUpgradeDefinition>();
		foreach (ServiceUpgradeDefinition definition in upgradeData) {
			this.UPGRADE_DATA.Add(definition.UpgradeID, definition);
		}
		Messenger.Broadcast("UPGRADES_UPDATED");
	}
	
	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;
		this.setUpgradeData(response.UpgradeDefinitions);
		this.updateUpgradeData(response.Upgrades);
	}
	
	public ServiceUpgradeDefinition getDefinition(int upgrade_id) {
		if (!UPGRADE_DATA.ContainsKey(upgrade_id)) {
			return null;
		}
		return UPGRADE_DATA[upgrade_id];
	}
	
	public List<DataObject> getUpgradeDefinitions() {
		List<DataObject> upgrades = new List<DataObject>();
		foreach (ServiceUpgradeDefinition upgrade in UPGRADE_DATA.Values) {
			upgrades.Add(upgrade);
		}
		return upgrades;
	}
	
	public void updateUpgradeData(List<ServiceUpgradeData> upgrades)
	{
		foreach (ServiceUpgradeData upgrade in upgrades) {
			// Existing entries are overwritten or added; ids missing from the list keep their
			// earlier data.
			this.upgradeMap[upgrade.UpgradeID] = upgrade;
		}
	}
	
	public bool isCompleted(int upgrade_id)
	{
		// An id with neither data nor a definition compares 0 >= 0 and so counts as completed.
		return this.getUpgradeLevel(upgrade_id) >= this.getUpgradeMaxLevel(upgrade_id);
	}
	
	public ServiceUpgradeData getUpgrade(int upgrade_id)
	{
		if (this.upgradeMap.ContainsKey(upgrade_id)) {
			return this.upgradeMap[upgrade_id];
		}
		else {
			return null;
		}
	}
	
	public int getUpgradeLevel(int upgrade_id) 
	{
		ServiceUpgradeData upgrade = this.getUpgrade(upgrade_id);
		if (upgrade != null) {
			return upgrade.Level;
		}
		return 0;
	}
	
	public int getUpgradeMaxLevel(int upgrade_id) 
	{
		ServiceUpgradeDefinition upgrade = this.getDefinition(upgrade_id);
		if (upgrade != null) {
			return upgrade.getMaxLevel();
		}
		return 0;
	}
	
	public int getUpgradeFromSkill(string skill_id) 
	{
		// Returns the first match in dictionary order, or 0 when no definition has this skill.
		foreach (ServiceUpgradeDefinition upgrade in this.UPGRADE_DATA.Values) {
			if (upgrade.Skill == skill_id) {
				return upgrade.UpgradeID;
			}
		}
		return 0;
	}
	
	public bool isSkillUnlocked(string skill_id)
	{
		return true;
	}
	
	public int getNumMaxDecks()
	{
		ServiceUpgradeDefinition squadUpgrade = this.getDefinition(SQUAD_UPGRADE);
		// Expects the squad definition and its top level to exist; the number of squads at the top
		// level is the cap.
		int maxLevel = squadUpgrade.getMaxLevel();
		ServiceUpgradeLevelDefinition levelDefinition = squadUpgrade.getLevel(maxLevel);
		return levelDefinition.NumSquads;
	}
	
	public void startUpgrade(int upgrade_id)
	{
		StartCoroutine(GameManager.Service.startUpgrade(upgrade_id, new APICallback(this.onUpgradesUpdated)));
	}
	
	public void rushUpgrade()
	{
		StartCoroutine(GameManager.Service.rushUpgrade(new APICallback(this.onUpgradesUpdated)));
	}
	
	public void collectMoney()
	{
		int amount = getAmountToCollect();
		// Before the server replies, the local bank keeps whatever did not fit under MaxGold.
		// Example: 500 stored, 100 collectable, so 400 stays. The accrual clock restarts now.
		Managers.Player.taskData.BankAmount = getCurrentBankAmount() - amount;
		Managers.Player.taskData.LastCollectTime = DorvaDex.AbstractManagers.GameTime.seconds;
		StartCoroutine(GameManager.Service.collectMoney(new APICallback(this.onUpgradesUpdated)));
	}
	
	public void onUpgradesUpdated(APIResponse response)
	{
		if(!string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		else
		{
			Messenger.Broadcast("UPGRADES_UPDATED");
		}
	}
	
	public bool isUpgrading()
	{
		return this.getUpgradingID() > 0;
	}
	
	public int getUpgradingID() 
	{
		ServiceUserTaskData taskData = Managers.Player.taskData;
		return taskData.BaseUpgradeIndex;
	}
	
	public long getUpgradeEndTime()
	{
		ServiceUserTaskData taskData = Managers.Player.taskData;
		return taskData.BaseUpgradeEndTime;
	}
	
	public long getUpgradeStartTime()
	{
		int upgrade_id = this.getUpgradingID();
		if (upgrade_id <= 0) {
			return 0;
		}
		
		int currentLevel = this.getUpgradeLevel(upgrade_id);
		// The upgrade in progress targets the next level, so its build time is subtracted from the
		// end time.
		ServiceUpgradeLevelDefinition nextLevelData = this.getDefinition(upgrade_id).getLevel(currentLevel + 1);
		if (nextLevelData == null) {
			return 0;
		}
		long start_time = this.getUpgradeEndTime() - nextLevelData.BuildTime;
		return start_time;
	}
	
	public int getNumAvailableUpgrades(int categoryID)
	{
		int num = 0;
		foreach (ServiceUpgradeDefinition upgrade in UPGRADE_DATA.Values) {
			if (upgrade.Category == categoryID) {
				int currentLevel = this.getUpgradeLevel(upgrade.UpgradeID);
				ServiceUpgradeLevelDefinition nextLevel = upgrade.getLevel(currentLevel + 1);
				// Counts upgrades in the category whose next level exists and whose player level
				// requirement is met; maxed upgrades don't count.
				if (nextLevel != null && nextLevel.PlayerLevelReq <= Managers.Player.Level)
				{
					num++;
				}
			}
		}
		return num;
	}
	
	public ServiceUpgradeLevelDefinition getCurrentUpgradeLevel(int upgrade_id) 
	{
		ServiceUpgradeDefinition definition = this.getDefinition(upgrade_id);
		if (definition == null) { return null; }
		int curLevel = this.getUpgradeLevel(upgrade_id);
		ServiceUpgradeLevelDefinition level = definition.getLevel(curLevel);
		return level;
	}
	
	public int getBankCapacity()
	{
		ServiceUpgradeLevelDefinition level = getCurrentUpgradeLevel(BANK_UPGRADE);
		// The fallback of 1 keeps the divisions below from using a zero capacity or rate when no
		// level is found.
		if (level == null) { return 1; }
		return level.BankCap;
	}
	
	public int getBankRate() 
	{
		ServiceUpgradeLevelDefinition level = getCurrentUpgradeLevel(BANK_UPGRADE);
		if (level == null) { return 1; }
		return level.MoneyPerHour;
	}
	
	public int getAmountToCollect() 
	{
		int amount = getCurrentBankAmount();
		int maxMoney = Managers.Player.MaxGold;
		if (amount + Managers.Player.Gold > maxMoney) {
			// Example: 500 in the bank, Gold 900, MaxGold 1000, so only 100 is taken. If Gold is
			// already above the max, the result is clamped to 0.
			amount = maxMoney - Managers.Player.Gold;
		}
		if (amount < 0) {
			amount = 0;
		}
		return amount;
	}
	
	public int getCurrentBankAmount()
	{
		ServiceUserTaskData taskData = Managers.Player.taskData;
		int amount = taskData.BankAmount;
		long lastCollect = taskData.LastCollectTime;
		long now = DorvaDex.AbstractManagers.GameTime.seconds;
		long elapsedTime = now - lastCollect;
		int moneyRate = this.getBankRate();
		// Accrual since the last collect, rounded down. Example: a rate of 60 per hour over 1800 s
		// adds 30; the total is then capped at the capacity.
		int amountCollected = (int)Math.Floor(elapsedTime * moneyRate / 3600f);
		int maxBank = this.getBankCapacity();
		amount += amountCollected;
		if (amount > maxBank) {
			amount = maxBank;
		}
		return amount;
	}
	
	public float getBankPercentFull()
	{
		float currentAmount = this.getCurrentBankAmount();
		float totalAmount = this.getBankCapacity();
		float percent = currentAmount / totalAmount;
		if (percent < 0) { percent = 0; }
		if (percent > 1) { percent = 1; }
		return percent;
	}
	public int getTimeUntilBankIsFull()
	{
		int missingAmount = this.getBankCapacity() - this.getCurrentBankAmount();
		int moneyRate = this.getBankRate();
		// Example: capacity 1000, current 700, rate 600 per hour gives ceil(3600 * 300 / 600) =
		// 1800 s.
		int time = (int)Math.Ceiling(3600f * missingAmount / moneyRate);
		return time;
	}
	
	public long getTimeAtWhichBankIsFull()
	{
		// Counts from the last collect time over a full capacity's worth of accrual. Example:
		// capacity 1000 at 500 per hour gives LastCollectTime + 7200.
		return Managers.Player.taskData.LastCollectTime + (long)Math.Ceiling((float)this.getBankCapacity() / (float)this.getBankRate() * 3600f);
	}
}
