/*
 * Shows one unit or one equipment entry as a portrait or sprite, its stats, and the entries it
 * fuses from and into. LoadUnit and LoadItem swap which image is visible, put loading icons in
 * place of the fusion slots, fill StatPanel, then ask the fusion manager for fusion data with
 * FusionDataCallback as the handler. The callback fills the FuseFrom and FuseInto slots through
 * the matching LoadFusions overload and hides the loading icons. currItem remembers the shown ID,
 * so loading the same entry again returns early.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Data;

public class CardInfoPanel : InfopediaPanel {
	
	[SerializeField] private InfopediaElement[] FuseFrom;
	[SerializeField] private InfopediaElement[] FuseInto;	
	[SerializeField] private GameObject[] FuseLoading;
	
	[SerializeField] private tk2dSprite Image;  
	[SerializeField] private UnitPortrait Portrait;
	
	[SerializeField] private GenericInfoPanel StatPanel;
	
	/// <summary>
	/// Holds either a card ID or an equipment ID; Reset always sets the other one to zero.
	/// </summary>
	private UnitInfopediaPanel.InfoStackItem currItem = new UnitInfopediaPanel.InfoStackItem();
	
	public override void  LoadData(List<DorvaDex.Data.DataObject> data)
	{
		Debug.LogWarning("This method is unsupported");
	}

	public void LoadItem(ServiceEquipmentData equip)
	{	
		if (equip == null)
		{
			Debug.Log("Invalid Item");
			return;
		}
		
		// Asking again for the entry already shown returns here, keeping the current stats and
		// fusion slots and making no new fusion request.
		if (equip != null && equip.EquipmentID == currItem.equipment_id) return;
		
		// Load the appropriate image
		currItem.Reset(0, equip.EquipmentID);
		this.Portrait.gameObject.SetActive(false);
		this.Image.gameObject.SetActive(true);
		this.Image.SetSprite(equip.Image);

		// Every fusion slot stays hidden behind loading icons until FusionDataCallback runs.
		SwitchToLoadingIcons();
		StatPanel.LoadEquipment(Managers.Equipment.getEquipmentByID(currItem.equipment_id));
		Managers.Fusion.getFusionDataForItem(equip.EquipmentID, new APICallback(this.FusionDataCallback));
	}
	
	public void LoadUnit(Card unit)
	{		
		if (unit == null)
		{
			Debug.Log("Invalid Unit");
			return;
		}
		
		if (unit != null && unit.ID == currItem.card_id) return;
		
		// Load the appropriate image
		currItem.Reset(unit.ID, 0);
		this.Portrait.gameObject.SetActive(true);
		this.Portrait.LoadCard(unit.ID);
		this.Image.gameObject.SetActive(false);
		
		SwitchToLoadingIcons();
		StatPanel.LoadCard( new ServiceCardData(Managers.Card.GetCardByID(currItem.card_id), 1) );
		Managers.Fusion.getFusionDataForUnit(unit.ID, new APICallback(this.FusionDataCallback));

	}
		
	public void FusionDataCallback (APIResponse response)
	{
		// Unit fusion data wins when both are present; with neither, the slots stay hidden from
		// SwitchToLoadingIcons while the loading icons below are still turned off.
		if (response.unitFusionInfo != null) {
			LoadFusions(response.unitFusionInfo);
		} else if (response.itemFusionInfo != null) {
			LoadFusions(response.itemFusionInfo);
		}
	
		foreach (GameObject loadingIcon in FuseLoading) {
			loadingIcon.SetActive(false);
		}
	}
	
	public void SwitchToLoadingIcons() 
	{
		foreach (InfopediaElement item in this.FuseFrom) {
			item.gameObject.SetActive(false);
		}
		foreach (InfopediaElement item in this.FuseInto) {
			item.gameObject.SetActive(false);
		}
		foreach (GameObject item in this.FuseLoading) {
			item.SetActive(true);
		}
	}
	
	public void LoadFusions (ServiceUnitFusionData fusionData) 
	{
		// Slots past the end of the list are hidden, and IDs past the slot count are not shown.
		// Example: 3 slots and 2 IDs show slots 0 and 1 and hide slot 2.
		for(int i = 0; i < FuseFrom.Length; ++i) {
			if (i < fusionData.From.Count) {
				FuseFrom[i].gameObject.SetActive(true);
				FuseFrom[i].UpdateElement(i, Managers.Card.GetCardByID(fusionData.From[i]));
			} else {
				FuseFrom[i].gameObject.SetActive(false);	
			}
		}
	
		for(int i = 0; i < FuseInto.Length; ++i) {
			if (i < fusionData.Into.Count) {
				FuseInto[i].gameObject.SetActive(true);
				FuseInto[i].UpdateElement(i, Managers.Card.GetCardByID(fusionData.Into[i]));
			} else {
				FuseInto[i].gameObject.SetActive(false);	
			}
		}
	}
	
	/// <summary>
	/// Same slot filling as the unit overload, but IDs are looked up as equipment rather than
	/// cards.
	/// </summary>
	public void LoadFusions (ServiceItemFusionData fusionData) 
	{
		for(int i = 0; i < FuseFrom.Length; ++i) {
			if(i < fusionData.From.Count) {
				FuseFrom[i].gameObject.SetActive(true);
				FuseFrom[i].UpdateElement(i, Managers.Equipment.getEquipmentByID(fusionData.From[i]));
			} else {
				FuseFrom[i].gameObject.SetActive(false);
			}
		}
	
		for(int i = 0; i < FuseInto.Length; ++i) {
			if(i < fusionData.Into.Count) {
				FuseInto[i].gameObject.SetActive(true);
				FuseInto[i].UpdateElement(i, Managers.Equipment.getEquipmentByID(fusionData.Into[i]));
			} else {
				FuseInto[i].gameObject.SetActive(false);
			}
		}
	}
}
