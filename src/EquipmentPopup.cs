/*
 * Popup for choosing one unit's equipment: it shows the selected item with an Equip or Remove
 * button, above a grid whose cells call back into selectItem. Refresh records the currently
 * equipped ID before selecting it, because selectItem compares against that ID to pick which
 * button to show.
 */
using UnityEngine;

public class EquipmentPopup : Popup
{
	public HomeBaseController controller;
	public EquipmentGrid grid;
	public EquipmentThumbnail equipmentThumbnail;
	public GameObject equipButton;
	public GameObject removeButton;

	private ServiceEquipmentData selectedEquipment;
	private int equipped_item_id;

	private int unit_index;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		// Starts with show-all off, so the grid lists only items the unit can equip.
		grid.showAllBox.setSelected(false);
	}

	public void OpenPopup(int unit_index)
	{
		base.OpenPopup();

		Refresh(unit_index);

		Managers.Tutorial.SendEvent("popup", "equipment", "1");
	}

	public void Refresh(int unit_index)
	{
		this.unit_index = unit_index;

		equipped_item_id = Managers.Deck.getCard(unit_index).EquipmentID;
		selectItem(equipped_item_id);

		grid.Load(unit_index);
		grid.ForceUpdate();
	}

	public void onRemoveTapped()
	{
		Managers.Equipment.unequipItem(unit_index);
		ClosePopup();
	}

	public void onEquipTapped()
	{
		// The Equip button is only shown when selectedEquipment was found, so it is non-null here.
		Managers.Equipment.equipItem(unit_index, selectedEquipment.EquipmentID);
		ClosePopup();
	}

	public void selectItem(int equipment_id)
	{
		// Both buttons start hidden; an ID that finds no equipment leaves them and the thumbnail
		// hidden.
		equipButton.gameObject.SetActive(false);
		removeButton.gameObject.SetActive(false);

		selectedEquipment = Managers.Equipment.getEquipmentByID(equipment_id);
		if (selectedEquipment == null)
		{
			equipmentThumbnail.gameObject.SetActive(false);
		}
		else
		{
			equipmentThumbnail.gameObject.SetActive(true);
			equipmentThumbnail.Load(equipment_id);

			if (equipment_id == equipped_item_id)
			{
				removeButton.gameObject.SetActive(true);
			}
			else
			{
				equipButton.gameObject.SetActive(true);
			}
		}
	}
}
