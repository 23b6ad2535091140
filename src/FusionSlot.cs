/*
 * One requirement slot in the fusion popup, in one of three states: a chosen unit (unit_index
 * above 0), an item requirement (item_id above 0), or an unfilled card requirement showing the
 * lock sprite (both 0). Tapping opens the unit popup or the item tooltip. Choosing a unit
 * broadcasts FUSION_SLOTS_UPDATED, so the popup rechecks its lock.
 */
using UnityEngine;

public class FusionSlot : MonoBehaviour
{
	public GeneralThumbnail thumbnail;
	public tk2dTextMesh nameLabel;
	public SelectUnitPopup selectUnitPopup;
	public HomeBaseController baseController;
	
	public GameObject lockSprite;
	
	protected int component_index;	// index within this fusion
	protected int unit_index;		// index from deck
	protected int item_id;

	protected TooltipButton tooltip;

	public void setComponentIndex(int component_index)
	{
		this.component_index = component_index;
	}

	public int getUnitIndex()
	{
		return unit_index;
	}

	public void setUnit(int unit_index)
	{
		// Holding a unit clears any item ID and hides the lock.
		item_id = 0;
		
		nameLabel.gameObject.SetActive(false);

		thumbnail.setUnitByIndex(unit_index);
		
		lockSprite.SetActive(false);
		
		this.unit_index = unit_index;
		gameObject.SetActive(true);
	}

	public void setCardRequirement(int card_id, int level)
	{
		// Unit index 0 marks the requirement as unfilled until a unit is set.
		unit_index = 0;
		item_id = 0;

		ServiceCardData data = new ServiceCardData(card_id, null);
		data.Level = level;

		nameLabel.gameObject.SetActive(false);

		thumbnail.setUnit(card_id);
		
		lockSprite.SetActive(true);

		gameObject.SetActive(true);
	}

	public void setItemRequirement(int item_id, int number)
	{
		unit_index = 0;
		this.item_id = item_id;

		int numOwned = Managers.Inventory.getNumOwned(item_id);

		thumbnail.setItem(item_id);
		nameLabel.gameObject.SetActive(true);
		nameLabel.text = "" + numOwned + "/" + number;
		// The count reads owned/needed: 2 owned of 3 shows "2/3" in red, while 3 or more shows
		// green.
		nameLabel.color = (numOwned >= number) ? Color.green : Color.red;

		lockSprite.SetActive(false);
		
		gameObject.SetActive(true);

		updateTooltip();
	}

	public void clear()
	{
		gameObject.SetActive(false);
		component_index = 0;
		unit_index = 0;
		item_id = 0;
	}

	public void onTapSlot()
	{
		// An unfilled card requirement ignores taps.
		if (unit_index > 0)
		{
			baseController.openUnitPopup(unit_index);
		}
		else if (item_id > 0)
		{
			tooltip.onTapTooltip();
		}
	}

	protected void updateTooltip()
	{
		// The tooltip component is added once and reused; the item is looked up as equipment.
		if (tooltip == null)
		{
			tooltip = gameObject.AddComponent<TooltipButton>();
		}

		ServiceEquipmentData data = Managers.Equipment.getEquipmentByID(item_id);

		tooltip.iconName = data.Image;
		tooltip.name = data.Name;
		tooltip.desc = "Found from defeating enemy rivals";
		tooltip.scale = 0.5f;
	}

	public void onUnitSelected()
	{
		setUnit(selectUnitPopup.getUnitIndex());

		Messenger.Broadcast("FUSION_SLOTS_UPDATED");
	}
}
