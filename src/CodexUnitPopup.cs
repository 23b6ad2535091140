/*
 * Codex panel that lists unit cards in a SwipeGrid, filtered by rarity, and shows one selected
 * card's stats, name, 3D portrait mesh and rarity. The selected card is kept in _cardData, so
 * enabling the panel again redisplays it. With no selection, the first card from the card manager
 * is shown instead. Each rarity button toggles its filter and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Data;


public class CodexUnitPopup : CodexPanel {

	public UnitStatPanel statPanel;
	public Transform portraitTransform;
	public RarityIndicator rarityIndicator;
	public RarityIndicator rarityIndicatorFilter;

	public tk2dTextMesh nameLabel;

	public SwipeGrid units;

	protected GameObject unitMesh;

	protected Card _cardData = null;

	protected int rarityFilter = 0;

	public void OpenPopupWithCard(Card card)
	{
		UnityEngine.Debug.Log("CODEX UNIT POPUP OPENED");
		SetVisibleUnits();
		_cardData = card;
		DisplayCard(card);
	}

	public void OnEnable()
	{
		SetVisibleUnits();
		
		// With no selection, the first card is only displayed and is not stored, so _cardData
		// stays null and later enables pick the first card again.
		if (_cardData == null)
		{
			var cards = Managers.Card.GetAllCards();
			if(cards != null && cards.Count > 0)
				DisplayCard(cards[0]);
		}
		else
		{
			DisplayCard(_cardData);
		}
	}

	public void SetVisibleUnits()
	{
		rarityIndicatorFilter.setRarity(rarityFilter);

		units.EmptyData();
		List<Card> cards = Managers.Card.GetAllCards();

		// Only cards with CardSet above 0 are listed. A filter of 0 means every rarity.
		if(rarityFilter > 0)
		{
			cards = cards.FindAll((Card card) => { return (card.Rarity == rarityFilter && card.CardSet > 0); });
		}
		else
		{
			cards = cards.FindAll((Card card) => { return ( card.CardSet > 0); });
		}

		foreach(Card card in cards)
		{
			units.AddData(card);
		}

	}

	public void openUnitPopup(int unitID)
	{
		_cardData = Managers.Card.GetCardByID(unitID);
		DisplayCard(_cardData);
	}

	protected virtual void DisplayCard(Card card)
	{
		statPanel.load(card);

		// The previous portrait mesh is destroyed before the new one is made, so only one stays
		// under portraitTransform.
		if (unitMesh != null){
			Destroy (unitMesh.gameObject);
			unitMesh = null;
		}

		nameLabel.text = card.Name;

		unitMesh = Managers.Card.instantiateMesh (card.ID);
		// Resetting the local transform puts the mesh at the portrait anchor's origin, with unit
		// scale and no rotation.
		unitMesh.transform.parent = portraitTransform;
		unitMesh.transform.localScale = Vector3.one;
		unitMesh.transform.localPosition = Vector3.zero;
		unitMesh.transform.localRotation = Quaternion.identity;

		rarityIndicator.setRarity(Managers.Card.getCardRarity(card.ID));
	}

	private void UpdateRarity(int rarity)
	{
		// Choosing the active rarity again clears the filter. For example, with the filter at 3,
		// UpdateRarity(3) sets it to 0 and UpdateRarity(2) sets it to 2.
		rarityFilter = (rarity == rarityFilter)? 0 : rarity;
		SetVisibleUnits();
	}
	public void SetRarity0()
	{
		UpdateRarity(0);
	}
	public void SetRarity1()
	{
		UpdateRarity(1);
	}
	public void SetRarity2()
	{
		UpdateRarity(2);
	}
	public void SetRarity3()
	{
		UpdateRarity(3);
	}
	public void SetRarity4()
	{
		UpdateRarity(4);
	}
	public void SetRarity5()
	{
		UpdateRarity(5);
	}
}
