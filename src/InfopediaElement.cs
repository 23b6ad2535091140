/*
 * Thumbnail for an infopedia entry that chooses how to draw itself from the runtime type of its
 * data and opens the matching detail view when tapped. UpdateElement keeps the data and routes
 * Card and ServiceCardData to setUnit, ServiceEquipmentData to setItem and ServiceFusionData to
 * setFusion. The tap handlers call the popup's OpenCard or OpenEquipment; the From variants pass
 * true, which reverses the slide direction.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Data;

public class InfopediaElement : GeneralThumbnail
{
	private DataObject _data;
	
	public override void UpdateElement (int index, DataObject data)
	{
		base.UpdateElement(index, data);
		this._data = data;
		
      	if (_data is Card) {
      		setUnit((_data as Card).ID);
      	} else if (_data is ServiceCardData) {
      		setUnit((_data as ServiceCardData).CardID);
      	} else if (_data is ServiceEquipmentData) {
      		setItem((_data as ServiceEquipmentData).EquipmentID);
      	} else if (_data is ServiceFusionData) {
			setFusion(_data as ServiceFusionData);		      	  		
      	} else  {
      		Debug.Log("Didnt find type");
      	}
	}
	
	/// <summary>
	/// Only Card data opens a view here; a ServiceCardData thumbnail gets the base tap and nothing
	/// more.
	/// </summary>
	public void OnTappedUnit()
	{	
		base.OnTapped ();
		
      	if (_data is Card) {
	    	Card card = _data as Card;
	    	Managers.ScreenMgr.InfopediaPopup.OpenCard(card);
		}
	}
	
	public void OnTappedEquip()
	{	
		base.OnTapped ();
		
		if (_data is ServiceEquipmentData) {
	    	ServiceEquipmentData equip = _data as ServiceEquipmentData;
	    	Managers.ScreenMgr.InfopediaPopup.OpenEquipment(equip);
      	}
	}
	
	/// <summary>
	/// The To variants open with the normal slide direction, exactly like the plain handlers.
	/// </summary>
	public void OnTappedUnitTo()
	{
		this.OnTappedUnit();
	}
		
	public void OnTappedEquipTo()
	{
		this.OnTappedEquip();
	}
	
	public void OnTappedUnitFrom()
	{
		base.OnTapped();
		
		if (_data is Card) {
	    	Card card = _data as Card;
	    	Managers.ScreenMgr.InfopediaPopup.OpenCard(card, true);
      	} 
	}
	
	public void OnTappedEquipFrom()
	{
		base.OnTapped();
		
		if (_data is ServiceEquipmentData) {
	    	ServiceEquipmentData equip = _data as ServiceEquipmentData;
	    	Managers.ScreenMgr.InfopediaPopup.OpenEquipment(equip, true);
      	}
	}
}
