/*
 * Draws one entry of a swipeable research list from a ServiceUpgradeDefinition passed in as a
 * DataObject. UpdateElement first hides every thumbnail, then shows the equipment, unit or generic
 * image thumbnail depending on which id the definition carries. It switches the background between
 * on and off depending on whether the entry matches the upgrade open in upgradePopup. It then sets
 * the locked shadow and the ready animation from the requirements of the next upgrade level.
 * Tapping passes the upgrade id to the controller.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

public class HeliUpgradeBox : SwipeElement {

	public tk2dSprite upgradeImage;
	public tk2dTextMesh nameLabel;

	public GameObject shadow;
	public HeliUpgradePopup upgradePopup;
	public ProgressBar progressBar;
	public tk2dTextMesh completeLabel;
	public tk2dSprite skillImage;
	public HomeBaseController controller;
	public GameObject readyAnimation;

	public GameObject heliThumbnail;
	public UnitInfoThumbnail unitThumbnail;
	public EquipmentThumbnail equipmentThumbnail;

	private int progress;
	private int maxProgress;

	private ServiceUpgradeDefinition upgradeDefinition;

	private void clearMesh(){

	}

    public override void UpdateElement(int index, DataObject data)
    {
    	_index = index;
    	upgradeDefinition = data as ServiceUpgradeDefinition;
    	// Everything is hidden first so nothing from a previous call stays visible before the
    	// matching thumbnail is shown.
    	unitThumbnail.gameObject.SetActive(false);
    	heliThumbnail.gameObject.SetActive(false);
    	upgradeImage.gameObject.SetActive(false);
    	skillImage.gameObject.SetActive(false);
    	equipmentThumbnail.gameObject.SetActive(false);

    	// EquipmentID takes priority over Card; the generic image and name are used only when both
    	// are zero or less, and nameLabel is set only in that case.
    	if (upgradeDefinition.EquipmentID > 0) {
    		equipmentThumbnail.gameObject.SetActive(true);
    		equipmentThumbnail.Load(upgradeDefinition.EquipmentID);
    	}
    	else if (upgradeDefinition.Card > 0) {
    		unitThumbnail.gameObject.SetActive(true);
    		// A card record built from the card id alone, used just to feed the thumbnail.
    		ServiceCardData cardData = new ServiceCardData(upgradeDefinition.Card, null);
    		unitThumbnail.LoadCard(cardData);
    	}
    	else {
    		upgradeImage.gameObject.SetActive(true);
    		heliThumbnail.gameObject.SetActive(true);
    		Managers.Sprite.SwapSprite(upgradeImage, TSprite.UI, upgradeDefinition.Image);
    		upgradeImage.transform.localScale = Vector3.one;
			nameLabel.text = upgradeDefinition.Name;
    	}

    	tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
    	if (sprite != null) {
    		// The entry is drawn as on when it is the upgrade currently loaded in the popup; Build
    		// is called after the swap so the sliced sprite is rebuilt.
    		if (upgradePopup.getUpgradeID() == upgradeDefinition.UpgradeID) {
				Managers.Sprite.SwapSprite(sprite, TSprite.UI, "button_item_on");
    		}
    		else {
				Managers.Sprite.SwapSprite(sprite, TSprite.UI, "button_item_off");
    		}
    		sprite.Build();
    	}


    	int level = Managers.Upgrade.getUpgradeLevel(upgradeDefinition.UpgradeID);
    	// The level after the current one; null means the upgrade is already at its top level.
    	ServiceUpgradeLevelDefinition nextLevel = upgradeDefinition.getLevel(level+1);

    	// Three states: at max level there is no shadow and no animation; with player level or
    	// rating below the requirement the entry is shaded; otherwise it is available.
    	if (nextLevel == null) {
    		shadow.SetActive(false);
    		readyAnimation.gameObject.SetActive(false);
    		return;
    	}
    	else if (nextLevel.PlayerLevelReq > Managers.Player.Level || nextLevel.RatingReq > Managers.Player.TrophyRating) {
    		shadow.SetActive(true);
    		readyAnimation.gameObject.SetActive(false);
    		return;
    	}
    	else {
    		shadow.SetActive(false);
    		// An available entry still shows no ready animation while any research is running.
    		readyAnimation.gameObject.SetActive(!Managers.Upgrade.isUpgrading());
    		return;
    	}
    }


	private string getMeshName() {
		switch(upgradeDefinition.UpgradeID) {
			case Upgrade.MONEY_GENERATOR_UPGRADE_ID:
				return "money_generator_1";
			case Upgrade.HEALTH_UPGRADE_ID: 
				return "repair_1";
			case Upgrade.HELIPAD_UPGRADE_ID: 
				return "command_1";
			case Upgrade.SQUAD_SIZE_UPGRADE_ID: 
				return "squadbay_1";
			case Upgrade.STORAGE_UPGRADE_ID: 
				return "store_1";
		}

		return "money_generator_1";
	}

	public void OnTappedButton() {
		controller.openUpgradeInfo(upgradeDefinition.UpgradeID);
	}
}
