/*
 * Fills a SwipeGrid with card data from several sources: the cards of a unit set, the inventory
 * outside decks, copies of one unit, fusion results, plain lists, or a squad laid out by slot.
 * Each loader builds a list of DataObject and hands it to RefreshData, except LoadUnitsOfType,
 * which adds cards one by one. The inventory loader applies the Rarity and skillFilter fields, and
 * both it and the set loader sort the cards by rarity first.
 */
using System;
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;
using System.Collections.Generic;

public class UnitGrid : SwipeGrid
{
    public int? Rarity = null;
    public HashSet<SkillType> skillFilter = new HashSet<SkillType>();
	
	public void LoadUnits(ServiceUnitSetDescription desc)
	{
		EmptyData();
		
		List<DorvaDex.Data.DataObject> cards = new List<DorvaDex.Data.DataObject>();
		
		foreach (Card c in Managers.Card.GetAllCards())
		{
			if ((c.Rarity >= desc.MinRarity) && (c.Rarity <= desc.MaxRarity) && (c.CardSet == desc.Set)) {
				cards.Add(new ServiceCardData(c.ID));
			}
		}
		
		cards.Sort((DorvaDex.Data.DataObject i1, DorvaDex.Data.DataObject i2) => { ServiceCardData c1 = i1 as ServiceCardData; ServiceCardData c2 = i2 as ServiceCardData;
																	// The sort key is rarity * 10000 + ID, compared in
																	// descending order. For example, rarity 3 with ID 12
																	// gives 30012, which sorts before rarity 2 with ID
																	// 9999 (29999). Rarity decides the order as long as
																	// IDs stay below 10000.
																	int c1Pri = Managers.Card.getCardRarity(c1.CardID) * 10000 + c1.CardID;
																	int c2Pri = Managers.Card.getCardRarity(c2.CardID) * 10000 + c2.CardID;
																	return c2Pri.CompareTo(c1Pri);
		});
		
		this.RefreshData(cards);
	}

    /// <summary>
    /// An empty filter accepts every card. Otherwise, a card passes if any skill at its current
    /// level has a type in the filter.
    /// </summary>
    bool MatchesSkillFilter(ServiceCardData card) {
        if (skillFilter.Count == 0) {
            return true;
        }
        List<CardSkill> skills = Managers.Card.GetCardByID(card.CardID).getLevel(card.Level).Skills;
        foreach (var skill in skills) {
            if (skillFilter.Contains(Managers.Card.GetSkillTypeByID(skill.SkillID))) {
                return true;
            }
        }
        return false;
    }
	
	public void LoadInventory()
	{
		List<DorvaDex.Data.DataObject> cards = new List<DorvaDex.Data.DataObject>();
		
		foreach (ServiceCardData c in Managers.Deck.GetInventoryWithoutDeck()) {
            // A null Rarity means the rarity filter is skipped.
            if (Rarity.HasValue && Managers.Card.getCardRarity(c.CardID) != Rarity) {
                continue;
            }
            if (!MatchesSkillFilter(c)) {
                continue;
            }
			cards.Add(c);
		}
		
		cards.Sort((DorvaDex.Data.DataObject i1, DorvaDex.Data.DataObject i2) => { ServiceCardData c1 = i1 as ServiceCardData; ServiceCardData c2 = i2 as ServiceCardData;
																	int c1Pri = Managers.Card.getCardRarity(c1.CardID) * 10000 + c1.CardID;
																	int c2Pri = Managers.Card.getCardRarity(c2.CardID) * 10000 + c2.CardID;
																	return c2Pri.CompareTo(c1Pri);
		});
		
		this.RefreshData(cards);
	}
	
	public void LoadUnitsOfType(int unit_id)
	{
		EmptyData();
		// Every inventory card with the matching ID is listed, whether or not it sits in a deck.
		foreach (ServiceCardData c in Managers.Deck.Inventory) {
			if (c.CardID == unit_id) {
				this.AddData(c);
			}
		}
	}
	
	public void LoadFusions(List<ServiceFusionData> fusions)
	{
		EmptyData();
		
		List<DorvaDex.Data.DataObject> cards = new List<DorvaDex.Data.DataObject>();
		
		foreach (ServiceFusionData f in fusions) {
			// Each fusion appears as a new card built only from its UnitID.
			cards.Add(new ServiceCardData(f.UnitID));
		}
		
		this.RefreshData(cards);
	}
	
	public void LoadUnits(List<Card> cards)
	{
		EmptyData();
		List<DorvaDex.Data.DataObject> data = DorvaDex.Data.DataObject.convertDataList(cards);
		this.RefreshData(data);
	}
	
	public void LoadUnits(List<ServiceCardData> cards)
	{
		EmptyData();
		List<DorvaDex.Data.DataObject> data = DorvaDex.Data.DataObject.convertDataList(cards);
		this.RefreshData(data);
	}
	
	public void LoadSquad(int squad_id)
	{
		EmptyData();
		List<ServiceCardData> cards = Managers.Deck.getCardsInDeck(squad_id);
		
		List<DorvaDex.Data.DataObject> data = new List<DorvaDex.Data.DataObject>();
		// The list is pre-filled with MaxDeckCards nulls so that each index is one slot; null
		// entries show as empty slots.
		for (int i = 0; i < Managers.Deck.MaxDeckCards; i++) {
			data.Add(null);
		}
		
		foreach (ServiceCardData card in cards) {
			if (card.SlotID >= 0) {
				data[card.SlotID] = card;
			}
		}

		// Cards without a slot are placed only after all fixed slots are set, so they cannot take
		// a slot a fixed card needs. For example, with 5 slots and cards in slots 2 and 0 plus one
		// with SlotID -1, the last card goes to slot 1.
		foreach (ServiceCardData card in cards) {
			if (card.SlotID < 0) {
				data[getAvailableSlot(data)] = card;
			}
		}
		
		RefreshData(data);
	}
	
	/// <summary>
	/// Returns the index of the first null entry.
	/// </summary>
	private int getAvailableSlot(List<DorvaDex.Data.DataObject> data)
	{
		for (int i = 0; i < data.Count; i++) {
			if (data[i] == null)
				return i;
		}
		return 0; //should never return this if there are enough cards
	}
	
	public void RemoveUnit(ServiceCardData card)
	{
		// Finds the entry equal to card with == and removes it, then sets _dirty on the base grid
		// instead of calling RefreshData.
		int index = _dataSource.FindIndex((DorvaDex.Data.DataObject d) => { return (d as ServiceCardData) == card; });
		
		_dataSource.RemoveAt(index);
		_dirty = true;
	}
}
