/*
 * Popup that browses lists of cards, equipment and skills, plus a detail panel for one unit or
 * item. OpenPopup loads each list panel with sorted data, hides all panels and shows the
 * remembered list panel, falling back to the cards panel. JumpTo switches panels at once for the
 * tab buttons, while TransitionTo slides the old panel out and the new one in when opening or
 * leaving a detail view. currentPanel is the one record of which panel is shown, and the
 * navigation bar is hidden while the unit panel is current.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using DorvaDex.Data;
using System.Collections.Generic;

public class InfopediaPopup : Popup {
	
	[SerializeField] private InfopediaPanel CardsPanel;
	[SerializeField] private InfopediaPanel EquipPanel;
	[SerializeField] private InfopediaPanel SkillPanel;	
	
	[SerializeField] private UnitInfopediaPanel UnitPanel;
	[SerializeField] private GameObject Navigation;
	
	private InfopediaPanel currentPanel;
	
	public override void OpenPopup()
    {
    	// Attainable Cards
    	List<Card> cards = Managers.Card.GetPlayerAttainableCards();
    	// Ascending rarity; List.Sort is unstable, so the order of cards within one rarity is not
    	// fixed.
    	cards.Sort(delegate(Card i1, Card i2) {
    		return i1.Rarity.CompareTo(i2.Rarity);
    	});
    	List<DataObject> result = DataObject.convertDataList(cards);
    	CardsPanel.LoadData(result);
    	
    	// Skills
    	List<SkillType> skills = Managers.Card.GetAllSkills();
    	result = DataObject.convertDataList(skills);
    	SkillPanel.LoadData(result);
    	
    	// Equipment
    	List<ServiceEquipmentData> items = Managers.Equipment.getEquipmentData();
    	// Nulls sort first, then lower rarity, then name in string order to break rarity ties.
    	items.Sort(delegate(ServiceEquipmentData x, ServiceEquipmentData y) {
    		int val;
    		
    		if (x == null && y == null) {
    			val = 0;
    		} else if (x == null) {
    			val = -1;
    		} else if (y == null) {
    			val = 1;
    		} else if (x.Rarity.CompareTo(y.Rarity) != 0) {
    			val = x.Rarity.CompareTo(y.Rarity);
    		} else {
    			val = x.Name.CompareTo(y.Name);
    		}
    		
    		return val;
    	});
    	result = DataObject.convertDataList(items);
    	EquipPanel.LoadData(result);
    	
    	DeactivatePanels();
    	// Reopening the popup restores the last list tab, but never starts on the detail panel.
    	if (this.currentPanel == null || this.currentPanel == this.UnitPanel) {
    		this.currentPanel = this.CardsPanel;
    	}
    	this.currentPanel.Activate();
    	ActivateNav(true);
    	
    	base.OpenPopup();
	}
	
	public void OpenUnit(int unit_id) {
		// OpenPopup runs first so the lists and currentPanel are set before the detail transition
		// starts.
		this.OpenPopup();
    	this.OpenCard(Managers.Card.GetCardByID(unit_id));
    }
	
	public void OpenItem(int item_id) {
		this.OpenPopup();
		this.OpenEquipment(Managers.Equipment.getEquipmentByID(item_id));		
	}
	
	public override void ClosePopup ()
	{
		base.ClosePopup ();
		// Slides the current panel to x 0 and deactivates it when that slide completes.
		this.currentPanel.Deactivate(0);
    	Managers.Audio.PlaySound(this.CloseTappedSound);
	}
	
	private void DeactivatePanels() {
		this.CardsPanel.gameObject.SetActive(false);
		this.EquipPanel.gameObject.SetActive(false);
		this.SkillPanel.gameObject.SetActive(false);
		this.UnitPanel.gameObject.SetActive(false);
	}
	
	private void ActivateNav(bool isActive) {
		if (this.Navigation != null) {
			this.Navigation.SetActive(isActive);	
		}
	}
	
	public void JumpTo(InfopediaPanel panel) 
	{
		if (panel != this.currentPanel) {
			this.currentPanel.Deactivate();
			panel.Activate();
			this.currentPanel = panel;
		}
		
		ActivateNav(panel != this.UnitPanel);
	}
	
	public void TransitionTo(InfopediaPanel panel, int directionalMultiplier = 1)
	{
		if (panel != this.currentPanel) {
			// With multiplier 1 the outgoing panel leaves toward the negative side; -1 mirrors
			// both slides.
			this.currentPanel.Deactivate(-this.currentPanel.SlideMagnitude * directionalMultiplier);
			
			// The incoming start is its own magnitude plus half the outgoing panel's difference
			// from 1400, using integer division. Example: incoming 1400 and outgoing 1600 give
			// 1400 + 100 = 1500, or -1500 with multiplier -1.
			int restMagnitude = panel.SlideMagnitude + (this.currentPanel.SlideMagnitude - 1400) / 2;
			panel.Activate(restMagnitude * directionalMultiplier);
			this.currentPanel = panel;
		}
		ActivateNav(panel != this.UnitPanel);
	}
	
	public void OpenEquipment(ServiceEquipmentData item, bool isReversed = false) {
		// When the unit panel is already current, TransitionTo leaves the panels as they are, so
		// moving from one detail to another only slides the inner info panels.
		TransitionTo(this.UnitPanel);
		this.UnitPanel.LoadItem(item, isReversed);
		setTitle(this.HeaderName + " - " + item.Name);
	}
	
	public void OpenCard(Card unit, bool isReversed = false) {
		TransitionTo(this.UnitPanel);
		this.UnitPanel.LoadUnit(unit, isReversed);
		setTitle(this.HeaderName + " - " + unit.Name);
	}	
	
	public void ReturnToUnits() {
		// Multiplier -1 reverses both slides, so the list comes back from the opposite side.
		TransitionTo(CardsPanel, -1);
		setTitle(this.HeaderName);
	}
	
	public void ReturnToEquipment() {
		TransitionTo(EquipPanel, -1);
		setTitle(this.HeaderName);
	}	
	
	public void OnTapUnits() 
	{
		JumpTo(CardsPanel);
		Managers.Audio.PlaySound(this.ButtonTappedSound);
	}
	
	public void OnTapEquipment() 
	{
		JumpTo(EquipPanel);
		Managers.Audio.PlaySound(this.ButtonTappedSound);		
	}
	
	public void OnTapSkills()
	{
		JumpTo(SkillPanel);
		Managers.Audio.PlaySound(this.ButtonTappedSound);
	}
}
