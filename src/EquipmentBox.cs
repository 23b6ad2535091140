/*
 * Fills one swipe-grid cell with an equipment item's thumbnail and an available-over-owned count.
 * Tapping the cell hands the item's ID to the equipment popup for selection.
 */
using UnityEngine;

public class EquipmentBox : SwipeElement 
{
	public EquipmentThumbnail thumbnail;
	public tk2dTextMesh inventoryLabel;
	public EquipmentPopup equipPopup;
	protected ServiceEquipmentData _data;

	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		_index = index;
		_data = data as ServiceEquipmentData;

		// The label is hidden first, so a cell given null data shows no stale count.
		inventoryLabel.gameObject.SetActive(false);

		if (data == null)
			return;

		thumbnail.Load(_data.EquipmentID);

		int numOwned = Managers.Inventory.getNumOwned(_data.EquipmentID);
		int numUsed = Managers.Inventory.getNumUsed(_data.EquipmentID);
		// Available is owned minus used. For example, 5 owned with 2 in use reads "3 / 5" in
		// white; 0 available turns the label grey.
		int available = numOwned - numUsed;

		inventoryLabel.text = "" + available + " / " + numOwned;
		inventoryLabel.color = available > 0 ? Color.white : Color.grey;

		inventoryLabel.gameObject.SetActive(true);
		
	}
	
	public void onTapped()
	{
		equipPopup.selectItem(_data.EquipmentID);
	}
}
