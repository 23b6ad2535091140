/*
 * Fills a card or equipment detail panel with its name, stats, equipment slot, rarity visuals,
 * fusion icon and level controls. LoadCard stores the card, then passes its parts to setEquipment,
 * updateRarity, updateFusion and updateLevel. LoadEquipment and Clear reuse the same helpers with
 * empty values (-1 equipment, 0 rarity, null fusion) and hide the level widgets. NextLevel and
 * PrevLevel change the stored card's level and run LoadCard again, so they rely on an earlier
 * LoadCard having stored a card. Most references are null-checked so a panel may leave them unset;
 * the equipment slot, its name and its image are used without checks.
 */
using UnityEngine;

public class GenericInfoPanel : MonoBehaviour {

	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh rarityLabel;
	public tk2dSprite rarityIndicator;
	public tk2dSprite rarityBanner;
	public UnitStatPanel statPanel;
	public GameObject equipmentSlot;
	public tk2dTextMesh equipmentName;
	public tk2dSprite equipmentImage;

	public tk2dSprite fusionIcon;

	[SerializeField]
	private LevelIndicator LevelID = null;
	[SerializeField]
	private GameObject NextArrow = null;
	[SerializeField]
	private GameObject PrevArrow = null;

	public bool showNextLevel;
	public bool allowLevelChange;
	/// <summary>
	/// Set by LoadCard; updateLevel reads its CardID for the level cap, and NextLevel/PrevLevel
	/// change its Level and reload it.
	/// </summary>
	private ServiceCardData cardData;

	public void LoadCard(ServiceCardData card) {
		if (card == null) return;
		cardData = card;
		if (nameLabel != null) {
			nameLabel.text = Managers.Card.getCardName(card.CardID);
		}
		if (statPanel != null) {
			statPanel.load(card, showNextLevel);
		}
		// An EquipmentID of zero or less counts as none, and -1 makes setEquipment hide the slot,
		// so 0 never reaches the lookup from here.
		if (card.EquipmentID > 0) {
			setEquipment(card.EquipmentID);
		}
		else {
			setEquipment(-1);
		}

		updateRarity(Managers.Card.getCardRarity(card.CardID));
		updateFusion(Managers.Card.getCardFusionImage(card.CardID, true));
		// Runs after cardData is assigned above, because updateLevel reads cardData.CardID.
		updateLevel(card.Level);
	}

	public void LoadEquipment(ServiceEquipmentData equip) {
		if (nameLabel != null) {
			nameLabel.text = equip.Name;
		}
		if (statPanel != null) {
			statPanel.load(equip);
		}
		if (levelLabel != null) {
			levelLabel.gameObject.SetActive(false);
		}
		setEquipment(-1);
		updateRarity(equip.Rarity);
		updateFusion(null);
		clearLevel();
	}

	public void Clear() {
		if(nameLabel!=null){
			nameLabel.text = string.Empty;
		}
		if(statPanel!=null){
			statPanel.Clear();
		}
		if(levelLabel!=null){
			levelLabel.gameObject.SetActive(false);
		}
		setEquipment(-1);
		updateRarity(0);
		updateFusion(null);
		clearLevel();
	}

	/// <summary>
	/// A negative id hides the slot; otherwise the slot shows, with the placeholder text "Equip"
	/// and no image when the lookup finds no definition, or else the item's name and sprite.
	/// </summary>
	public void setEquipment(int equipment_id) {
		if (equipment_id < 0) {
			equipmentSlot.SetActive(false);
			return;
		}
		equipmentSlot.SetActive(true);
		ServiceEquipmentData def = Managers.Equipment.getEquipmentByID(equipment_id);
		if (def == null)
		{
			equipmentName.text = "Equip";
			equipmentImage.gameObject.SetActive(false);
		}
		else
		{
			equipmentName.text = def.Name;
			Managers.Sprite.SwapSprite(equipmentImage, TSprite.UI, def.Image);
			equipmentImage.gameObject.SetActive(true);
		}
	}

	protected void clearLevel(){
		if(levelLabel!=null){
			levelLabel.gameObject.SetActive(false);
		}
		if (NextArrow != null) {
			NextArrow.SetActive(false);
		}
		if (PrevArrow != null) {
			PrevArrow.SetActive(false);
		}
		if (LevelID != null) {
			LevelID.gameObject.SetActive(false);
		}
	}

	protected void updateLevel(int level){
		if(levelLabel!=null){
			// The text is filled but the label is kept hidden; the visible level comes from
			// LevelID.
			levelLabel.text = "Level "+level;
			levelLabel.gameObject.SetActive(false);
		}
		int cap = Managers.Card.getMaxLevel(cardData.CardID);

		if (NextArrow != null) {
			// Arrows appear only when level changes are allowed and the step stays inside 1..cap,
			// e.g. level 1 with cap 5 shows only Next and level 5 shows only Prev.
			NextArrow.SetActive(allowLevelChange && level < cap);
		}
		if (PrevArrow != null) {
			PrevArrow.SetActive(allowLevelChange && level > 1);
		}
		if (LevelID != null) {
			LevelID.setLevel(level, cap);
			LevelID.gameObject.SetActive(true);
		}
	}

	protected void updateFusion(string imageName){
		if(string.IsNullOrEmpty(imageName)){
			if(fusionIcon!=null){
				fusionIcon.gameObject.SetActive(false);
			}
		}
		else if(fusionIcon != null){
			fusionIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(fusionIcon, TSprite.UI, imageName);
		}
	}

	/// <summary>
	/// Zero hides all three rarity widgets; any other value picks assets by name, e.g. rarity 3
	/// uses "stars_lv3", "T3_banner" and the text "Tier 3".
	/// </summary>
	protected void updateRarity(int rarity){
		if (rarity == 0)
		{
			if (rarityIndicator != null){
				rarityIndicator.gameObject.SetActive(false);
			}
			if (rarityBanner != null){
				rarityBanner.gameObject.SetActive(false);
			}
			if (rarityLabel != null){
				rarityLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			if (rarityIndicator != null){
				string img ="stars_lv"+rarity;
				Managers.Sprite.SwapSprite(rarityIndicator, TSprite.UI, img);
				rarityIndicator.gameObject.SetActive(true);
			}
			if (rarityBanner != null){
				string img ="T"+rarity+"_banner";
				Managers.Sprite.SwapSprite(rarityBanner, TSprite.UI, img);
				rarityBanner.gameObject.SetActive(true);
			}
			if (rarityLabel != null){
				rarityLabel.text = "Tier "+rarity;
				rarityLabel.color = Managers.Card.getRarityColor(rarity);
				rarityLabel.gameObject.SetActive(true);
			}
		}
	}

	public void NextLevel()
	{
		// The range depends on updateLevel, which shows NextArrow only while the level is below
		// the cap; LoadCard then redraws the stats and level for the new value.
		cardData.Level++;
		LoadCard(cardData);
	}

	public void PrevLevel()
	{
		cardData.Level--;
		LoadCard(cardData);
	}
}
