/*
 * Detail panel that shows a unit or an equipment entry using two CardInfoPanel children,
 * activeCard and prevCard, which take turns. A load fills the hidden one, slides it in, slides the
 * shown one out and swaps the two references. top records what is shown, and Pop uses it to return
 * to the units or equipment list, or to close the popup when nothing is recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;

public class UnitInfopediaPanel : InfopediaPanel {
	
	/// <summary>
	/// A value above zero marks which kind of entry it is; zero in both fields means nothing is
	/// shown.
	/// </summary>
	public struct InfoStackItem
	{
		public int equipment_id;
		public int card_id;
		
		public bool isCard{ get { return this.card_id > 0; } }
		public bool isEquipment{ get { return this.equipment_id > 0; } }
		
		public void Reset(int cardID, int equipID)
		{
			card_id = cardID;
			equipment_id = equipID;	
		}
	};
	
	[SerializeField] protected CardInfoPanel activeCard;
	[SerializeField] protected CardInfoPanel prevCard;
	[SerializeField] protected Transform backButton;
	[SerializeField] protected Vector3 offset;
	
	private InfoStackItem top = new InfoStackItem();
	private Stack<InfoStackItem> stack = new Stack<InfoStackItem>();
	
	public override void Activate()
	{
  	  Debug.Log("Activate ()");
	  base.Activate();
	  SetupBackButton();
	}
	
	/// <summary>
	/// fromPosition is ignored; the base parameterless Activate jumps to 0, so this panel appears
	/// in place without sliding.
	/// </summary>
	public override void Activate(int fromPosition)
	{
  	  Debug.Log("Activate (int fromPosition)");
	  base.Activate();
	  SetupBackButton();
	}
	
	public override void Deactivate()
	{
	  Debug.Log("Deactivate ()");
	  
	  base.Deactivate();
	
	  // Hide backbutton
	  this.backButton.gameObject.SetActive(false);
	  // Leaving the panel empties the stack together with hiding the back button.
	  this.stack.Clear();
	}
	
	public override void Deactivate(int toPosition)
	{
	   Debug.Log("Deactivate (int toPosition)");
	   
	   base.Deactivate(toPosition);
	  
	   // Hide backbutton
	   this.backButton.gameObject.SetActive(false);
	   this.stack.Clear();
	}	
	
    public override void LoadData(List<DorvaDex.Data.DataObject> data) {
		Debug.LogWarning("This method is unsupported");
	}
	
	public void SetupBackButton() 
	{
		this.backButton.gameObject.SetActive(true);
		// Puts the back button at the top-left of the tk2d camera's screen extents plus offset.
		// Example: 1024 by 768 gives (-512, 384) before offset. With no camera, the position stays
		// unchanged.
		tk2dCamera camera =  GameObject.FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
		
		if (camera != null) {
			Vector3 pos = new Vector3(0, camera.ScreenExtents.height, this.backButton.localPosition.z);
			pos.x -= camera.ScreenExtents.width / 2;
			pos.y -= camera.ScreenExtents.height / 2;
			pos += this.offset;
			this.backButton.localPosition = pos;
		}
	}
	
	public void LoadItem(ServiceEquipmentData item, bool isReversed = false) {
		if (item == null) {
			Debug.Log("Invalid Item");
			return;
		}
		
		this.prevCard.LoadItem(item);
		Push(new InfoStackItem() { 
			equipment_id = item.EquipmentID
		}, isReversed);
	}
	
	public void LoadUnit(Card unit, bool isReversed = false) {
		if (unit == null) {
			Debug.Log("Invalid Unit");
			return;
		}
		
		this.prevCard.LoadUnit(unit);
		Push(new InfoStackItem() { 
			card_id = unit.ID
		}, isReversed);
	}
	
	private void Push(InfoStackItem card, bool isReversed = false) 
	{	
		// The panel just loaded slides in from SlideMagnitude, or from its negative when reversed.
		// The shown panel slides out to the opposite side if something was shown; otherwise it
		// hides at once. Example: magnitude 1400, not reversed, means entering from 1400 and
		// leaving toward -1400.
		int multiplier = isReversed? -1 : 1;
		
		this.prevCard.Activate(prevCard.SlideMagnitude * multiplier);
		
		if (top.isCard || top.isEquipment) {
			this.activeCard.Deactivate(-this.activeCard.SlideMagnitude * multiplier);
		} else {
  			this.activeCard.Deactivate();
		}
		top = card;
		
		// After the swap, activeCard is the panel just loaded, and the next load reuses the other
		// one.
		SwapActivePrev();
	}
	
	public void SwapActivePrev() 
	{
		CardInfoPanel temp = this.activeCard;
		this.activeCard = this.prevCard;
		this.prevCard = temp;
	}
	
	public void Pop() 
	{
		if (top.isCard) {
			this.Popup.ReturnToUnits();
		} else if (top.isEquipment) {
			this.Popup.ReturnToEquipment();
		} else {
  			this.Popup.ClosePopup();
		}
		
		// Clearing top makes the next load hide the old panel at once rather than slide it.
		top.card_id = 0;
		top.equipment_id = 0;
  	}
}
