/*
 * Grid cell for a reward item that shows its quantity and the matching equipment sprite, and gives
 * the cell a tooltip with that equipment's image and name. The item's itemID is looked up as an
 * equipment ID both times.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Data;

public class ItemReward : GridElement {
	
	public tk2dSprite sprite;
	public tk2dTextMesh quantity;
	
	protected TooltipButton tooltip;
	protected ServiceItemData item;
	
	override public void UpdateElement (int index, DataObject data) {
		base.UpdateElement(index, data);
		// This direct cast throws if the data is not a ServiceItemData.
		item = (ServiceItemData)data;		
		quantity.text = "" + item.quantity;
		ServiceEquipmentData equipData = Managers.Equipment.getEquipmentByID(item.itemID);
		Managers.Sprite.SwapSprite(sprite, TSprite.UI, equipData.Image);
		updateTooltip();
	}
	
	protected void updateTooltip() {
		
		// The tooltip component is added on the first update only and reused on later ones.
		if (this.tooltip == null) {
			this.tooltip = this.gameObject.AddComponent<TooltipButton>();
		}
		
		ServiceEquipmentData equipData = Managers.Equipment.getEquipmentByID(item.itemID);
		this.tooltip.iconName = equipData.Image;
		this.tooltip.name = equipData.Name;
		this.tooltip.desc = "Component used in Fusions";
		this.tooltip.scale = 1f;
	}
}
