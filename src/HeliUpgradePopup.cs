using UnityEngine;
using static DorvaDex.AbstractManagers;
using DorvaDex;

/// <summary>
/// Research screen with category tabs and a HeliUpgradeList that keeps track of the selected
/// upgrade id. LoadUpgrade resolves that id, selects the matching tab and list category, and starts
/// a one-second LocalTimer. Each timer tick, and each "UPGRADES_UPDATED" message, calls
/// onUpdateTime to recompute the speed-up cost of the running upgrade. Showing the popup hides the
/// helicarrier through the controller, and hiding it shows the helicarrier again. HeliUpgradeBox
/// reads getUpgradeID to highlight the selected entry.
/// </summary>
public class HeliUpgradePopup : Popup {

	public HomeBaseController controller;
	public HeliUpgradeList upgradeList;
	public ResearchCategoryBox[] categoryButtons;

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
			timer.NotifyMethod = "onUpdateTime";
		}
	}

	public override void onShow() {
		upgradeList.ForceUpdate();

		foreach(ResearchCategoryBox box in categoryButtons) {
			box.refresh();
		}

		controller.setHeliVisible(false);
	}

	public override void onHide() {
		controller.setHeliVisible(true);
	}

	public void OnEnable() {
		Messenger.AddListener("UPGRADES_UPDATED", onUpdateTime);
	}

	public void OnDisable() {
		Messenger.RemoveListener("UPGRADES_UPDATED", onUpdateTime);
	}

	public void OpenPopup(int upgrade_id) {
		base.OpenPopup();

		LoadUpgrade(upgrade_id);
	}

	public void LoadUpgrade(int upgrade_id) {
		ensureTimer();

		// With id 0, a running research opens its info view through the controller; with nothing
		// running, id 1 is used.
		if (upgrade_id == 0) {
			if (Managers.Upgrade.isUpgrading()) {
				upgrade_id = Managers.Upgrade.getUpgradingID();
				controller.openUpgradeInfo(upgrade_id);
			}
			else {
				upgrade_id = 1;
			}
		}

		this.upgrade_id = upgrade_id;
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		// When no definition is found, the fusion category is chosen if it has available upgrades,
		// otherwise the helicarrier category.
		if (def != null) {
			setCategory(def.Category);
		}
		else {
			if (Managers.Upgrade.getNumAvailableUpgrades(ResearchCategoryBox.FUSION_CATEGORY_ID) > 0) {
				setCategory(ResearchCategoryBox.FUSION_CATEGORY_ID);
			}
			else {
				setCategory(ResearchCategoryBox.HELI_CATEGORY_ID);
			}
		}

		timer.StartTimer();
		onUpdateTime();

		// Forced after the category and selection are set so the entries redraw with the new
		// highlight.
		upgradeList.ForceUpdate();
	}

	public override void ClosePopup() {
		base.ClosePopup();
		timer.StopTimer();
	}

	public void setCategory(int categoryID) {
		foreach (ResearchCategoryBox box in categoryButtons) {
			// Only the tab whose categoryID matches is marked selected.
			box.setSelected((categoryID == box.categoryID));
		}
		upgradeList.setCategory(categoryID);
	}

	private void onUpdateTime() {
		if (upgrade_id == 0) return;

		if (Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == upgrade_id) {
			long endTime = Managers.Upgrade.getUpgradeEndTime();
			int timeLeft = (int)(endTime - GameTime.seconds);
			// Only the rush price is kept here; onRushTapped reads it.
			rushCost = Managers.Store.getSpeedUpCost(timeLeft);
		}
	}

	public void onUpgradeTapped() {
		int level = Managers.Upgrade.getUpgradeLevel(upgrade_id);
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		var nextLevel = def.getLevel(level+1);

		int cost = nextLevel.SoftCost;

		if (Managers.Store.canAffordCoins(cost) ) {
			Managers.Upgrade.startUpgrade(upgrade_id);
			timer.StartTimer();
		}
	}

	public void onRushTapped() {
		// Uses the cost from the last tick; if war bonds are short, the missing amount is
		// broadcast to request premium currency.
		if (Managers.Player.WarBonds >= rushCost) {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Research for "+rushCost+" Volt Coins?");
			return;
		}
		else {
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
		}
	}

	public void onConfirmRush() {
		Managers.Upgrade.rushUpgrade();
	}

	public int getUpgradeID() {
		return upgrade_id;
	}
}
