/*
 * Faction screen that switches between joining and membership views. onShow rebuilds the faction
 * grid and the detail panel, and it also runs on FACTION_INFO_UPDATED while the popup is enabled.
 * With no faction (ID 0) the grid is shown and tapping a tile selects it. With a faction the grid
 * is hidden and the member count and total rating appear. The selection is held in factionData,
 * which tiles read through getSelectedFaction to choose their frame colour.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class FactionPopup : Popup {
	public PagedGrid factionGrid;
	public tk2dSprite portrait;
	public tk2dSprite icon;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh descLabel;
	public tk2dButton joinButton;
	public tk2dTextMesh levelReqLabel;

	public GameObject factionInfoPanel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh numMembersLabel;

	protected ServiceFactionData factionData;
	//------------------------------------------------------------------------------------
	new private void Start() {
		base.Start();

	}
	//--------------------------------------------------------
	private void OnEnable() {
		// The listener exists only while enabled, so updates arriving while the popup is disabled
		// do not redraw it.
		Messenger.AddListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}
	//--------------------------------------------------------
	private void OnDisable() {
		Messenger.RemoveListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}
	//--------------------------------------------------------
	public void onFactionsUpdated() {
		onShow();
	}
	//------------------------------------------------------------------------------------
	public override void onShow() {
		updateGrid();

		// A positive ID means the player already belongs to a faction, and that faction is shown.
		// Otherwise the join prompt is shown.
		if(Managers.Faction.getMyFactionID() > 0) {
			updateFaction(Managers.Faction.getFaction(Managers.Faction.getMyFactionID()));
		}else {
			updateFaction();
		}
	}
	//------------------------------------------------------------------------------------
	public void updateMyFaction() {
		ServiceFactionInfoData info = Managers.Faction.getMyFactionInfo();
		
		numMembersLabel.text = "" + info.numMembers.ToString("n0") + " Members";
		ratingLabel.text = "" + info.totalRating.ToString("n0");

		factionInfoPanel.gameObject.SetActive(true);
	}
	//------------------------------------------------------------------------------------
	public void updateJoinFaction() {
		factionInfoPanel.gameObject.SetActive(false);

		// The level requirement takes precedence: the join button stays hidden when the player's
		// level is below it, even with a faction selected.
		if(Managers.Faction.levelReq > Managers.Player.Level) {
			levelReqLabel.gameObject.SetActive(true);
			levelReqLabel.text = "Requires Lv. " + Managers.Faction.levelReq;
			levelReqLabel.Commit();
		}else if(factionData != null) {
			joinButton.gameObject.SetActive(true);
		}
	}
	//------------------------------------------------------------------------------------
	public void updateFaction(ServiceFactionData factionData = null) {
		this.factionData = factionData;

		// With null, the panel shows the default invitation text and hides the icon.
		if(factionData == null) {
			Managers.Sprite.SwapSprite(portrait, TSprite.UI, "elia");
			icon.gameObject.SetActive(false);
			nameLabel.text = "Join a Faction!";
			descLabel.text = "Battle with allies and earn exclusive rewards";
		}else {
			Managers.Sprite.SwapSprite(portrait, TSprite.UI, factionData.character);
			Managers.Sprite.SwapSprite(icon, TSprite.UI, factionData.picture);
			icon.gameObject.SetActive(true);
			nameLabel.text = "" + factionData.name;
			descLabel.text = "" + factionData.desc;
		}

		// Both join controls are reset here and re-enabled only by updateJoinFaction, so a button
		// from an earlier selection is cleared.
		joinButton.gameObject.SetActive(false);
		levelReqLabel.gameObject.SetActive(false);

		if(Managers.Faction.getMyFactionID() > 0) {
			updateMyFaction();
		}else {
			updateJoinFaction();
		}
	}
	//------------------------------------------------------------------------------------
	public void updateGrid() {
		if(Managers.Faction.getMyFactionID() == 0) {
			factionGrid.gameObject.SetActive(true);
			List<ServiceFactionData> factions = Managers.Faction.factions;
			factionGrid.RefreshData(DataObject.convertDataList<ServiceFactionData>(factions));
		}else {
			factionGrid.gameObject.SetActive(false);
		}
	}
	//------------------------------------------------------------------------------------
	public void onFactionTapped(ServiceFactionData factionData) {
		updateFaction(factionData);
		// The grid is rebuilt so each tile compares its id with the new selection and updates its
		// frame.
		updateGrid();
	}
	//------------------------------------------------------------------------------------
	public int getSelectedFaction() {
		if(factionData == null) {
			// 0 stands for no selection, the same value used for having no faction.
			return 0;
		}
		return factionData.id;
	}
	//------------------------------------------------------------------------------------
	public void onJoinTapped() {
		Managers.Faction.joinFaction(factionData.id);
	}
	//------------------------------------------------------------------------------------
	public void onLeaveTapped() {
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onLeave);
		Managers.ScreenMgr.ConfirmPopup.openConfirm("Leave Faction", "Leave your faction and lose all Faction points?");
	}
	//------------------------------------------------------------------------------------
	public void onLeave() {
		Managers.Faction.leaveFaction();
	}
}
