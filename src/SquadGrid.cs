/*
 * Rebuilds the deck list as every existing deck followed by null entries up to MaxDecks. SquadBox
 * draws those nulls as locked slots.
 */
using UnityEngine;

public class SquadGrid : SwipeGrid
{
    public void LoadDecks()
    {
        EmptyData();

        System.Collections.Generic.List<ServiceDeckData> decks = Managers.Deck.getDecks();
        foreach (ServiceDeckData deck in decks)
        {
            AddData(deck);
        }
        for(int index_empty = decks.Count; index_empty < Managers.Deck.MaxDecks; index_empty++)
        {
            AddData(null);
        }
    }
}
