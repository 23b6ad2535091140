/*
 * Popup for one fusion recipe, showing a target thumbnail, requirement slots, a recipe grid, and a
 * progress panel while the player's forge task targets the shown fusion. The grid and lock are
 * rebuilt on the FUSIONS_UPDATED and FUSION_SLOTS_UPDATED messages. A one-second LocalTimer calls
 * onUpdateTime by name to refresh progress and rush cost. LoadFusion sets fusionData, which most
 * handlers read, and fills the slots that onStartFusion later reads unit indexes from.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionPopup : Popup
{
	public GeneralThumbnail targetUnit;
	public FusionSlot[] slots;

	public FusionGrid fusions;
	
	public HomeBaseController controller;

	public GameObject fusionLock;
	public GameObject fusionPanel;
	
	public tk2dTextMesh numberLabel;
	public tk2dTextMesh fuseLabel;
	public GeneralThumbnail targetFusionUnit;

	public GameObject fusionProgressPanel;
	public ProgressBar fusionProgressBar;
	public tk2dTextMesh rushCostLabel;
	public tk2dTextMesh fuseTimeLabel;
	public Transform codexButton;

	protected ServiceFusionData fusionData;
	protected int rushCost;

	protected LocalTimer updateTimer;

	protected override void Start()
	{
		base.Start();

		SetupCodexButton();
	}

	void OnEnable()
	{
		Messenger.AddListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.AddListener("FUSION_SLOTS_UPDATED", onFusionsUpdated);

		// The timer is added once and restarted on each enable; NotifyMethod must match
		// onUpdateTime's name.
		if (updateTimer == null)
		{
			updateTimer = gameObject.AddComponent<LocalTimer>();
			updateTimer.Interval = 1f;
			updateTimer.NotifyMethod = "onUpdateTime";
		}
		updateTimer.StartTimer();
	}

	void OnDisable()
	{
		// Listeners are removed to match OnEnable, so a hidden popup no longer reacts to fusion
		// messages.
		Messenger.RemoveListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.RemoveListener("FUSION_SLOTS_UPDATED", onFusionsUpdated);

		if (updateTimer != null)
		{
			updateTimer.StopTimer();
		}
	}

	public override void onShow()
	{
		onFusionsUpdated();

		onUpdateTime();
		if (fusionData != null)
		{
			// Reloading the current fusion re-picks default units from the current inventory.
			LoadFusion(fusionData);
		}
	}

	public override void OpenPopup()
	{
		base.OpenPopup();

		// ugly hack to force refresh because fusion tapped on home may change
		// fusion data right before the refresh happens
		onFusionsUpdated();
	
		int forgeItem = Managers.Player.taskData.ForgeItem;
		// A running forge task wins. Otherwise the first researched fusion in manager order is
		// shown; if none is researched, fusionData keeps its previous value.
		if (forgeItem > 0)
		{
			LoadFusion(Managers.Fusion.getFusionByID(forgeItem));
		}
		else
		{
			foreach(ServiceFusionData data in Managers.Fusion.getFusionData())
			{
				if (data.isResearched)
				{
					LoadFusion(data);
					break;
				}
			}
		}

		onUpdateTime();

		Managers.Tutorial.SendEvent("popup", "fusion", "1");
	}

	public void onFusionsUpdated()
	{
		fusions.LoadFusions(Managers.Fusion.getFusionData());

		updateFusionLock();
	}

	/// <summary>
	/// Locked unless every card requirement slot holds a unit; unit index 0 or below counts as
	/// empty. A fusion still to research stays unlocked for its Research button. With no fusion
	/// loaded it stays locked.
	/// </summary>
	public void updateFusionLock()
	{
		if (fusionData != null)
		{
			bool unlocked = true;
			for(int i=0; i<fusionData.CardRequirements.Count; i++)
			{
				if (slots[i].getUnitIndex() <= 0)
				{
					unlocked = false;
				}
			}
			fusionLock.gameObject.SetActive (!unlocked && fusionData.isResearched);
		}
		else 
		{
			fusionLock.gameObject.SetActive (true);
		}
	}

	public void LoadFusion(ServiceFusionData data)
	{
		fusionData = data;

		targetUnit.setFusion(data);
		targetFusionUnit.setFusion(data);
		fuseTimeLabel.text = FormatUtils.TimeConcise(data.FuseTime, 2);

		int i = 0;

		// All slots are cleared first, so isComponentUsed does not count units left from the
		// previous fusion when defaults are picked.
		for(; i<slots.Length; i++)
		{
			slots[i].clear();
		}
		
		i = 0;
		// Card requirements take slots from 0 and item requirements follow. With 2 cards and 1
		// item in 5 slots, slots 0 and 1 hold cards, slot 2 holds the item, and slots 3 and 4 are
		// cleared. The slots array needs at least as many entries as there are requirements.
		for(; i<fusionData.CardRequirements.Count; i++)
		{
			slots[i].setComponentIndex(i);

			int card_id = fusionData.CardRequirements[i];
			slots[i].setCardRequirement(card_id, Managers.Card.getMaxLevel(card_id));

			// find the highest level cards
			selectDefaultComponent(i, card_id);
		}

		foreach(ServiceItemData itemData in fusionData.ItemRequirements)
		{
			slots[i].setItemRequirement(itemData.itemID, itemData.quantity);

			i += 1;
		}

		for(; i<slots.Length; i++)
		{
			slots[i].clear();
		}

		if (data.Number > 1)
		{
			numberLabel.text = "x" + data.Number;
			numberLabel.gameObject.SetActive(true);
		}
		else 
		{
			numberLabel.gameObject.SetActive(false);
		}
	
		if (data.isResearched)
		{
			fuseLabel.text = "Fuse";
			fuseTimeLabel.gameObject.SetActive(true);

			// The lock is shown first and then recomputed, so it hides only once every card slot
			// holds a unit.
			fusionLock.gameObject.SetActive(true);
			updateFusionLock();
		}
		else
		{
			fuseLabel.text = "Research";
			fuseTimeLabel.gameObject.SetActive(false);

			fusionLock.gameObject.SetActive(false);
		}

		onUpdateTime();
	}

	private bool isComponentUsed(int unit_index)
	{
		foreach(FusionSlot slot in slots)
		{
			if (slot.getUnitIndex() == unit_index)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Picks the highest-level inventory card with the required CardID that no slot already holds;
	/// equal levels keep the first one found. With levels 5 (already slotted), 3 and 4, it settles
	/// on 4. If none qualifies, the slot keeps its requirement with unit index 0, so the fusion
	/// stays locked.
	/// </summary>
	private void selectDefaultComponent(int i, int card_id)
	{
		ServiceCardData card_data = null;
		// loop through all cards
		foreach(ServiceCardData data in Managers.Deck.Inventory)
		{
			// if it matches the requirement, and is not already used
			if (data.CardID == card_id)
			{
				// compare to the requirement
				if (card_data == null || data.Level > card_data.Level)
				{
					if (!isComponentUsed(data.UnitIndex))
					{
						card_data = data;
					}
				}
			}
		}

		if (card_data != null)
		{
			slots[i].setUnit(card_data.UnitIndex);
		}
	}

	public void onFusionInfoTapped()
	{
		// Only unit outputs open a unit popup; item fusions do nothing here.
		if (fusionData.UnitID > 0)
		{
			controller.openUnitPopup(new ServiceCardData(fusionData.UnitID, null));
		}
	}

	public void onFuseTapped()
	{
		// Researched fusions ask for confirmation before fusing; others go to the upgrade screen
		// to be researched.
		if (fusionData.isResearched)
		{
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onStartFusion);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Fusion", "Fusion will remove the components.  Continue?");
		}
		else
		{
			onConfirmResearch ();
		}
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(fusionData.UpgradeID);
	}

	public void onStartFusion()
	{
		// gather the unit indexes for the fusion
		List<int> unit_indexes = new List<int>();
		// Only the first CardRequirements.Count slots hold units; item slots are not sent.
		for(int i=0; i<fusionData.CardRequirements.Count; i++)
		{
			unit_indexes.Add(slots[i].getUnitIndex());
		}

		Managers.Fusion.startFusion(fusionData.FusionID, unit_indexes);
	}

	private void onUpdateTime()
	{
		int forgeItem = Managers.Player.taskData.ForgeItem;

		// if this fusion is not targeted
		if (fusionData == null || forgeItem == 0 || forgeItem != fusionData.FusionID)
		{
			fusionProgressPanel.gameObject.SetActive(false);
			fusionPanel.SetActive(fusionData != null);
		}
		else
		{
			fusionProgressPanel.gameObject.SetActive(true);
			fusionPanel.gameObject.SetActive(false);
		
			long endTime = Managers.Player.taskData.ForgeEndTime;
			long remaining = endTime - DorvaDex.AbstractManagers.GameTime.seconds;
			// Once the end time has passed, the store is asked to update the forge and the normal
			// panel returns.
			if (remaining < 0)
			{
				checkForgeResult();

				// refresh the panel back to normal
				fusionProgressPanel.gameObject.SetActive(false);
				fusionPanel.gameObject.SetActive(true);
			}
			else
			{
				// The rush cost comes from the seconds left and is kept for onRushTapped.
				rushCost = Managers.Store.getSpeedUpCost((int)remaining);
				rushCostLabel.text = "" + rushCost;
				
				long startTime = Managers.Player.taskData.ForgeStartTime;
				
				// With start 1000, end 1600 and now 1300, the bar reads 300 of 600 and 300 seconds
				// remain.
				fusionProgressBar.SetValue((int)(DorvaDex.AbstractManagers.GameTime.seconds - startTime), (int)(endTime - startTime));
				fusionProgressBar.SetText("Fusing - " + FormatUtils.TimeFull(remaining));
			}
		}
	}

	private void checkForgeResult()
	{
		Managers.Store.updateForge();
	}

	public void onRushTapped()
	{
		// When funds are short, the missing amount is broadcast: a cost of 50 with 20 held
		// requests 30.
		if (Managers.Player.WarBonds >= rushCost)
		{
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Fusion for " + rushCost + " Volt Coins?");
		}
		else
		{
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
		}
	}

	public void onConfirmRush()
	{
		Managers.Store.rushForging();
	}

	private void SetupCodexButton()
	{
		if (codexButton == null)
		{
			return;
		}

		codexButton.gameObject.SetActive(true);

		tk2dCamera cam = FindObjectOfType<tk2dCamera>();
		if (cam != null)
		{
			// Places the button at the top-left of the camera's screen extents, inset by half its
			// rendered size. Extents of 960 by 640 with a half-size of 40 by 30 give (-440, 290),
			// with z unchanged.
			Vector3 pos = new Vector3(-cam.ScreenExtents.width / 2 + codexButton.renderer.bounds.extents.x, cam.ScreenExtents.height / 2 - codexButton.renderer.bounds.extents.y, codexButton.localPosition.z);
			codexButton.localPosition = pos;
		}
	}

	public void onTapCodex()
	{
		// A unit output takes precedence over an item output.
		if (fusionData.UnitID != 0)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenUnit(fusionData.UnitID);
		}
		else if (fusionData.ItemID != 0)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenItem(fusionData.ItemID);
		}
	}
}
