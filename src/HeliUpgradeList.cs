using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using System;
using System.Collections.Generic;

/// <summary>
/// Filtered and sorted list of research upgrades for one category, handed to the SwipeGrid through
/// _dataSource. RefreshData rebuilds the list from all upgrade definitions, keeping those in
/// categoryID and dropping completed ones while the hide box is ticked. Every caller then sets
/// _dirty so the grid redraws. The list is rebuilt on "INITIAL_DATA_UPDATED" and on category or
/// checkbox changes.
/// </summary>
public class HeliUpgradeList : SwipeGrid {

	public tk2dTextMesh none;
	public CheckBox hideCompletedBox;

	protected int categoryID;

	private void Awake() {
		// Hide-completed starts ticked, and the list is built once before the data listener is
		// added.
		hideCompletedBox.setSelected(true);
		onDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", onDataUpdated);
	}

	private void OnDestroy() {
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", onDataUpdated);
	}

	public int getCount() {
		if (_dataSource != null) {
			return _dataSource.Count;
		}
		return 0;
	}

	public void setCategory(int categoryID) {
		this.categoryID = categoryID;
		RefreshData();
		_dirty = true;

	}

	public void onToggleCheckBox() {
		// The box state is flipped first because RefreshData reads it to filter completed
		// upgrades.
		hideCompletedBox.setSelected(!hideCompletedBox.isSelected());
		RefreshData();
		_dirty = true;
	}

	public void RefreshData()
	{
		List<DataObject> data = Managers.Upgrade.getUpgradeDefinitions();
		_dataSource = new List<DorvaDex.Data.DataObject>();
		foreach (DataObject dobj in data) {
			ServiceUpgradeDefinition def = dobj as ServiceUpgradeDefinition;
			if (def.Category == categoryID) {
				if (hideCompletedBox.isSelected() && Managers.Upgrade.isCompleted(def.UpgradeID)) {
					continue;
				}
				_dataSource.Add(dobj);
			}
		}

		// Order: unfinished before completed, then card rarity when cards differ, then equipment
		// rarity when equipment differs, then Order ascending; different cards of equal rarity
		// compare as equal and skip the later keys.
		_dataSource.Sort(
			delegate(DataObject a, DataObject b) 
			{
				var d1 = a as ServiceUpgradeDefinition;
				var d2 = b as ServiceUpgradeDefinition;

				bool complete1 = Managers.Upgrade.isCompleted(d1.UpgradeID);
				bool complete2 = Managers.Upgrade.isCompleted(d2.UpgradeID);
				if (complete1 && !complete2) {
					return 1;
				}
				if (complete2 && !complete1) {
					return -1;
				}

				if (d1.Card != d2.Card) {
					return Managers.Card.getCardRarity(d1.Card).CompareTo(Managers.Card.getCardRarity(d2.Card));
				}
				if (d1.EquipmentID != d2.EquipmentID) {
					return Managers.Equipment.getEquipmentRarity(d1.EquipmentID).CompareTo(Managers.Equipment.getEquipmentRarity(d2.EquipmentID));
				}
				if (d1.Order < d2.Order) {
					return -1;
				}
				else if (d1.Order > d2.Order) {
					return 1;
				}
				return 0;
			}
		);

		// Tutorial events are sent only when the category has at least one entry to show.
		if (_dataSource.Count > 0) {
			if (categoryID == ResearchCategoryBox.HELI_CATEGORY_ID) {
				Managers.Tutorial.SendEvent("popup", "researchHeli", "1");
			}
			else if (categoryID == ResearchCategoryBox.EQUIPMENT_CATEGORY_ID) {
				Managers.Tutorial.SendEvent("popup", "researchEquipment", "1");
			}
			else if (categoryID == ResearchCategoryBox.FUSION_CATEGORY_ID) {
				Managers.Tutorial.SendEvent("popup", "researchFusion", "1");
			}
		}
	}

	private void onDataUpdated() {
		RefreshData();
		_dirty = true;
	}

}
