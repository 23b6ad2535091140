using UnityEngine;
using static DorvaDex.AbstractManagers;
using DorvaDex;

/// <summary>
/// Popup for one research upgrade: its description, what it unlocks (equipment, a unit card or a
/// stat upgrade), and either the cost to start it or a countdown with a speed-up price while it
/// runs. LoadUpgrade picks the upgrade, fills the parts that do not change, and starts a one-second
/// LocalTimer whose onUpdateTime callback refreshes the start or rush widget. The timer is created
/// lazily by ensureTimer because LoadUpgrade can run before Start. While the popup is enabled, the
/// "UPGRADES_UPDATED" message reloads it. Starting, rushing and the confirm dialogs go through the
/// upgrade, store and screen managers.
/// </summary>
public class HeliUpgradeInfoPopup : Popup {

	public HomeBaseController controller;

	public GameObject upgradeWidget;
	public tk2dTextMesh upgradeTimeLabel;
	public tk2dTextMesh upgradeCostLabel;
	public tk2dTextMesh descLabel;
	public UnitStatPanel statPanel;
	public tk2dTextMesh playerLevelReq;
	public tk2dTextMesh ratingReq;
	public tk2dTextMesh skillDetails;
	public GameObject statPanelWidget;
	public GenericInfoPanel infoPanel;
	public UnitPortrait portrait;
	public LevelIndicator levelIndicator;
	public tk2dSprite image;

	public GameObject rushWidget;
	public ProgressBar timerProgress;
	public tk2dTextMesh rushCostLabel;

	private LocalTimer timer;
	private int upgrade_id;
	private int rushCost;

	void Start () {
		base.Start();
		ensureTimer();
	}

	private void ensureTimer() {
		if (timer == null)
		{
			timer = gameObject.AddComponent<LocalTimer>();
			timer.Interval = 1.0f;
			// The callback is given by name, so it has to match the onUpdateTime method below.
			timer.NotifyMethod = "onUpdateTime";
		}
	}

	public void OnEnable() {
		// Registered in OnEnable and removed in OnDisable, so only an active popup reacts to
		// upgrade changes.
		Messenger.AddListener("UPGRADES_UPDATED", OnUpgradeComplete);
	}

	public void OnDisable() {
		Messenger.RemoveListener("UPGRADES_UPDATED", OnUpgradeComplete);
	}

	public void OpenPopup(int upgrade_id) {
		base.OpenPopup();

		LoadUpgrade(upgrade_id);
	}

	public void LoadUpgrade(int upgrade_id) {
		ensureTimer();

		// Id 0 means no choice was made: the running research is shown if there is one, otherwise
		// the money generator upgrade.
		if (upgrade_id == 0) {
			if (Managers.Upgrade.isUpgrading()) {
				upgrade_id = Managers.Upgrade.getUpgradingID();
			}
			else {
				upgrade_id = Upgrade.MONEY_GENERATOR_UPGRADE_ID;
			}
		}

		this.upgrade_id = upgrade_id;

		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		descLabel.text = def.Desc;

		// Equipment takes priority over a card; a definition with neither is a stat upgrade whose
		// current and next levels go to statPanel.
		if (def.EquipmentID > 0) {
			setTitle(HeaderName + " - " + Managers.Equipment.getEquipmentByID(def.EquipmentID).Name);
			skillDetails.gameObject.SetActive(false);
			statPanelWidget.gameObject.SetActive(false);
			infoPanel.gameObject.SetActive(true);
			infoPanel.LoadEquipment(Managers.Equipment.getEquipmentByID(def.EquipmentID));
			portrait.gameObject.SetActive(false);
			image.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(image, TSprite.UI, Managers.Equipment.getEquipmentByID(def.EquipmentID).Image);
		}
		else if (def.Card > 0) {
			setTitle(HeaderName + " - " + Managers.Card.getCardName(def.Card));
			skillDetails.gameObject.SetActive(false);
			statPanelWidget.gameObject.SetActive(false);
			infoPanel.gameObject.SetActive(true);
			// The unlocked unit is previewed at level 1, and the indicator shows 1 out of the
			// card's max level.
			infoPanel.LoadCard(new ServiceCardData(Managers.Card.GetCardByID(def.Card),1));
			portrait.gameObject.SetActive(true);
			portrait.LoadCard(def.Card);
			levelIndicator.setLevel(1, Managers.Card.getMaxLevel(def.Card));
			image.gameObject.SetActive(false);
		}
		else {
			setTitle(HeaderName);
			int level = Managers.Upgrade.getUpgradeLevel(upgrade_id);
			ServiceUpgradeLevelDefinition lastLevel = def.getLevel(level);
			ServiceUpgradeLevelDefinition nextLevel = def.getLevel(level+1);
			statPanel.load(lastLevel, nextLevel);
			statPanelWidget.gameObject.SetActive(true);
			skillDetails.gameObject.SetActive(false);
			infoPanel.gameObject.SetActive(false);
			portrait.gameObject.SetActive(false);
			image.gameObject.SetActive(false);
		}

		timer.StartTimer();
		// Called once straight away so the widgets are filled without waiting a full interval.
		onUpdateTime();
	}

	public override void ClosePopup() {
		base.ClosePopup();
		timer.StopTimer();
	}

	private void onUpdateTime() {
		// Zero means no upgrade has been loaded yet, so a tick before LoadUpgrade does nothing.
		if (upgrade_id == 0) return;
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		int level = Managers.Upgrade.getUpgradeLevel(upgrade_id)+1;
		ServiceUpgradeLevelDefinition nextLevel = def.getLevel(level);

		// Only the upgrade being researched shows the rush widget; any other upgrade shows the
		// start widget even while something else is running.
		if (Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == upgrade_id) {
			rushWidget.gameObject.SetActive(true);
			upgradeWidget.gameObject.SetActive(false);

			long endTime = Managers.Upgrade.getUpgradeEndTime();
			long startTime = Managers.Upgrade.getUpgradeStartTime();
			// E.g. start 880, end 1000 and now 940 give 60 seconds left, and the bar is set to 60
			// elapsed out of a 120 total.
			int timeLeft = (int)(endTime - GameTime.seconds);
			if (timeLeft <= 0) {
				// Once time is up, a refresh is requested instead of drawing a zero or negative
				// countdown.
				Managers.Initialization.Refresh();
			}
			else {
				timerProgress.SetValue((int)(GameTime.seconds - startTime), (int)(endTime - startTime));
				timerProgress.SetText(""+FormatUtils.TimeFull(timeLeft) + " left");
				rushCost = Managers.Store.getSpeedUpCost(timeLeft);
				// A negative cost leaves the label with its previous text.
				if (rushCost >= 0) {
					rushCostLabel.text = ""+rushCost;
				}
			}
		}
		else {
			rushWidget.gameObject.SetActive(false);
			// No next level means the upgrade is at its top level, so there is nothing to start.
			if (def == null || nextLevel == null) {
				upgradeWidget.gameObject.SetActive(false);
			}
			else {
				upgradeWidget.gameObject.SetActive(true);
				upgradeTimeLabel.text = ""+FormatUtils.TimeFull(nextLevel.BuildTime);
				upgradeCostLabel.text = ""+nextLevel.SoftCost;
				// Both requirement labels are reset to hidden and white on each tick, then shown
				// only for requirements above zero and turned red when the player falls short.
				playerLevelReq.gameObject.SetActive(false);
				ratingReq.gameObject.SetActive(false);
				playerLevelReq.color = Color.white;
				ratingReq.color = Color.white;

				if (nextLevel.PlayerLevelReq > 0) {
					playerLevelReq.gameObject.SetActive(true);
					playerLevelReq.text = "Requires Player Lv." +nextLevel.PlayerLevelReq;
					if (nextLevel.PlayerLevelReq > Managers.Player.Level) {
						playerLevelReq.color = Color.red;
					}
				}
				if (nextLevel.RatingReq > 0) {
					ratingReq.gameObject.SetActive(true);
					ratingReq.text = ""+nextLevel.RatingReq +" Dominance";
					if (nextLevel.RatingReq > Managers.Player.TrophyRating) {
						ratingReq.color = Color.red;
					}
				}
			}
		}
	}

	protected void onViewUpgrade() {
		ClosePopup();
		OpenPopup(Managers.Upgrade.getUpgradingID());
	}

	public void onUpgradeTapped() {
		// Only one research can run at a time; confirming closes this popup and reopens it on the
		// running upgrade.
		if (Managers.Upgrade.isUpgrading()) {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onViewUpgrade);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Research", "You are already researching something.  View active research?");
			return;
		}

		int level = Managers.Upgrade.getUpgradeLevel(upgrade_id);
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		var nextLevel = def.getLevel(level+1);

		int cost = nextLevel.SoftCost;

		// The upgrade starts and the timer restarts only when canAffordCoins reports true;
		// otherwise this method does nothing further.
		if (Managers.Store.canAffordCoins(cost)) {
			Managers.Upgrade.startUpgrade(upgrade_id);
			timer.StartTimer();
		}
	}

	public void onRushTapped() {
		// rushCost is the value from the last timer tick; when war bonds fall short the missing
		// amount is broadcast, e.g. a cost of 30 with 12 held asks for 18.
		if (Managers.Player.WarBonds >= rushCost) {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Research for "+rushCost+" Volt Coins?");
		}
		else {
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
		}
	}

	public void onConfirmRush() {
		Managers.Upgrade.rushUpgrade();
	}

	private void OnUpgradeComplete() {
		// A full reload is needed because a finished or rushed upgrade changes the level, the
		// widgets and the requirements.
		LoadUpgrade(upgrade_id);
		onUpdateTime();
	}

	public int getUpgradeID() {
		return upgrade_id;
	}
}
