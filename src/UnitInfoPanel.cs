/*
 * Shows a card's portrait, name, level, rarity stars, tier label and stats, plus an equipment
 * slot. LoadCard stores the card, and setEquipment and onTapEquipment read it later, so LoadCard
 * must run first. The labels and the rarity sprite may be absent and are null-checked.
 */
using UnityEngine;

public class UnitInfoPanel : MonoBehaviour
{
	public UnitPortrait portrait;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh rarityLabel;
	public UnitStatPanel statPanel;
	public tk2dSprite rarityIndicator;
	public GameObject equipmentSlot;
	public tk2dTextMesh equipmentName;
	public tk2dSprite equipmentImage;
	public HomeBaseController controller;
	
	protected int equipment_id;
	protected ServiceCardData card;
	protected LocalTimer timer;
	
	public void LoadCard(ServiceCardData card)
	{
		this.card = card;
		// The second argument is true on every screen except Combat.
		statPanel.load(card, (Managers.ScreenMgr.CurrentScreen != TScreen.Combat));
		portrait.LoadCard(card.CardID);
		if (nameLabel != null) {
			nameLabel.text = Managers.Card.GetCardByID(card.CardID).Name;
		}
		if (levelLabel != null) {
			levelLabel.text = "Level " + card.Level;
		}
		updateRarity(Managers.Card.getCardRarity(card.CardID));
	}
	
	public void LoadCard(int card_id)
	{
		LoadCard(new ServiceCardData(card_id));
	}
	
	public void setEquipment(int equipment_id)
	{
		// The slot is hidden only when both the unit index and the equipment ID are zero or less.
		// When it is shown but no equipment data exists, it reads "Equip" and the image is hidden.
		if (card.UnitIndex <= 0 && card.EquipmentID <= 0) {
			equipmentSlot.gameObject.SetActive(false);
			return;
		}
		
		equipmentSlot.gameObject.SetActive(true);
		ServiceEquipmentData equip_data = Managers.Equipment.getEquipmentByID(equipment_id);
		if (equip_data == null) {
			equipmentName.text = "Equip";
			equipmentImage.gameObject.SetActive(false);
		} else {
			equipmentName.text = equip_data.Name;
			Managers.Sprite.SwapSprite(equipmentImage, TSprite.UI, equip_data.Image);
			equipmentImage.gameObject.SetActive(true);
		}
	}
	
	public void onTapEquipment()
	{
		// Opens the owning controller's equipment popup for the stored card's unit index.
		controller.equipmentPopup.OpenPopup(card.UnitIndex);
	}
	
	/// <summary>
	/// The rarity value sets the sprite name, the tier text and its color; for example, rarity 3
	/// gives "stars_lv3" and "Tier 3".
	/// </summary>
	protected void updateRarity(int rarity)
	{
		if (rarityIndicator != null) {
			string stars_name = "stars_lv"+rarity;
			Managers.Sprite.SwapSprite(rarityIndicator, TSprite.UI, stars_name);
		}
		if (rarityLabel != null) {
			rarityLabel.text = "Tier " + rarity;
			rarityLabel.color = Managers.Card.getRarityColor(rarity);
		}
	}
}
