/*
 * Builds the equipment list for one unit from all equipment data. Items are filtered by rarity,
 * ownership and the show-all checkbox, sorted, and passed to the swipe grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipmentGrid : SwipeGrid
{
	public int Rarity;
	public CheckBox showAllBox;

	protected int unit_index;

	public void onToggleCheckBox()
	{
		// Flips the checkbox, then reloads with the remembered unit so the new filter applies at
		// once.
		showAllBox.setSelected(!showAllBox.isSelected());
		Load(unit_index);
		_dirty = true;
	}

	public void Load(int unit_index)
	{
		this.unit_index = unit_index;
		List<DorvaDex.Data.DataObject> items = new List<DorvaDex.Data.DataObject>();
		foreach(ServiceEquipmentData data in Managers.Equipment.getEquipmentData())
		{
			int numItems = Managers.Inventory.getNumOwned(data.EquipmentID);
			// An item passes when it is owned and Rarity is 0, or when its rarity equals Rarity
			// whether owned or not.
			if (numItems > 0 && Rarity == 0 || Managers.Equipment.getEquipmentRarity(data.EquipmentID) == Rarity)
			{
				if (showAllBox.isSelected() || Managers.Equipment.canEquipItem(unit_index, data.EquipmentID))
				{
					items.Add(data);
				}
			}
		}

		// Sorts descending by rarity*10000 plus ID. Rarity 3 with ID 12 gives 30012 and comes
		// before rarity 2 with ID 500 at 20500.
		items.Sort((DorvaDex.Data.DataObject i1, DorvaDex.Data.DataObject i2) => {
			ServiceEquipmentData e1 = (ServiceEquipmentData)i1;
			ServiceEquipmentData e2 = (ServiceEquipmentData)i2;
			int order1 = Managers.Equipment.getEquipmentRarity(e1.EquipmentID) * 10000 + e1.EquipmentID;
			return (Managers.Equipment.getEquipmentRarity(e2.EquipmentID) * 10000 + e2.EquipmentID).CompareTo(order1);
		});

		RefreshData(items);
	}
}
