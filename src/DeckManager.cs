/*
 * Keeps the player's owned cards and squads in step with the server. Squad membership is stored on
 * each card as DeckID and SlotID, so deck queries scan the card list rather than the decks, and
 * DeckID 0 means the card is in no squad. Startup fills both lists from the last initialization
 * reply and refreshes them whenever INITIAL_DATA_UPDATED fires. AddCardToDeck and
 * RemoveCardFromDeck change cards locally, broadcast DECK_UPDATED and call SaveCurrentDeck.
 * SaveCurrentDeck sends one save and then holds a five-second cooldown. Decks saved during the
 * cooldown wait in dirtyDecks, and server inventory is ignored while any deck waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Managers/Deck Manager")]
public class DeckManager : GameManager
{
	public const int MinDeckCards = 1;
	/// <summary>
	/// Set to 8 in Startup. AddCardToDeck and SetDeckCards both refuse a squad larger than this.
	/// </summary>
	public int MaxDeckCards{get;private set;}
	/// <summary>
	/// Refreshed from the upgrade manager on every initial data update.
	/// </summary>
	public int MaxDecks { get; private set; }
	/// <summary>
	/// Seconds left on the save cooldown. A positive value makes SaveCurrentDeck queue the deck
	/// instead of sending it, and zero lets it send at once.
	/// </summary>
	protected float deckUpdateTime = 0;
	/// <summary>
	/// Deck IDs whose save arrived while the five-second cooldown was running. The save's reply, or
	/// Update when the cooldown ends, sends the first one.
	/// </summary>
	protected List<int> dirtyDecks;

    /// <summary>
    /// The list of Cards owned by the user.
    /// </summary>
    protected List<ServiceCardData> _InventoryCards;
    /// <summary>
    /// Gives a new empty list when there is no inventory, so callers never get null. That list is
    /// not stored.
    /// </summary>
    public List<ServiceCardData> Inventory { get { return _InventoryCards != null ? _InventoryCards : new List<ServiceCardData>(); } }

    /// <summary>
    /// The index of the active Deck.
    /// </summary>
    protected int _currentDeckID;
    public int CurrentDeckID { get { return _currentDeckID; } }

    /// <summary>
    /// Get the active Deck.
    /// </summary>
    /// <value>The CurrentDeck.</value>
    public ServiceDeckData CurrentDeck
    {
        get
        {
            // Null when no loaded deck has the current ID. _currentDeckID starts at 0 and is set
            // only by UpdateDecks.
            return GetDeckByID(CurrentDeckID);
        }
    }

    /// <summary>
    /// Gets the User's Decks
    /// </summary>
    protected List<ServiceDeckData> _Decks;
    public List<ServiceDeckData> Decks
    {
        get { return _Decks; }
    }

    /// <summary>
    /// Gets the cards that were just revealed.
    /// </summary>
    protected List<ServiceCardData> _neverOwnedCards;

    //Intialization

    public override void Startup()
    {
        _InventoryCards = new List<ServiceCardData>();
        _Decks = new List<ServiceDeckData>();
        _neverOwnedCards = new List<ServiceCardData>();

        // This runs before dirtyDecks is created further down, which is why UpdateInventory checks
        // it for null.
        OnInitialDataUpdated();

        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        _status = TManagerStatus.Started;

		MaxDeckCards = 8;

		dirtyDecks = new List<int>();
		deckUpdateTime = 0;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        _status = TManagerStatus.Shutdown;
    }

    //Events
    public override void OnAPIResponse(JSONObject response)
    {
        // Replaces the whole inventory and skips entries that test false. Unlike UpdateInventory,
        // this path does not check dirtyDecks, mark new cards or broadcast.
        if (response.HasField("user_units"))
        {
            _InventoryCards = new List<ServiceCardData>();
            JSONObject userInventory = response.GetField("user_units");
			foreach (JSONObject cardData in userInventory.list) {
				if (cardData) {
					_InventoryCards.Add(new ServiceCardData(cardData));
				}
			}
        }
    }

	/// <summary>
	/// Counts the cooldown down by frame time. Sending happens only on the frame that takes it to
	/// zero or below.
	/// </summary>
	void Update() {
		if (deckUpdateTime > 0) {
			deckUpdateTime -= Time.deltaTime;
			// Only one deck is saved per expiry. That save sets the timer back to five seconds, so
			// a second dirty deck waits for its reply or another full cycle.
			if (deckUpdateTime <= 0 && dirtyDecks.Count > 0) {
				SaveCurrentDeck(dirtyDecks[0]);
			}
		}
	}

    void OnInitialDataUpdated()
    {
        InitResponse initData = Managers.Initialization.LastResponse;

        UpdateInventory(initData.Cards);
        UpdateDecks(initData.Decks);

        // Read after the lists are updated, on every refresh.
        MaxDecks = Managers.Upgrade.getNumMaxDecks();
    }

    /// <summary>
    /// Tests each card by its UnitIndex through getCard, so if two entries share a UnitIndex, the
    /// first one's DeckID decides for both.
    /// </summary>
    public List<ServiceCardData> GetInventoryWithoutDeck()
    {
        List<ServiceCardData> card_data = new List<ServiceCardData>();
        foreach (ServiceCardData c in _InventoryCards)
        {
            if (!isCardInDeck(c.UnitIndex))
            {
                card_data.Add(c);
            }
        }
        return card_data;
    }

    public bool isCardInDeck(int unit_index)
    {
        ServiceCardData card_data = getCard(unit_index);
        if (card_data != null)
        {
            // DeckID 0 is the "in no squad" value that RemoveCardFromDeck writes.
            return (card_data.DeckID != 0);
        }
        return false;
    }

    /// <summary>
    /// Counts card entries, not their Quantity. This count is the squad size that MinDeckCards and
    /// MaxDeckCards are checked against.
    /// </summary>
    public int getNumDeckCards(int deckID)
	{
		int num = 0;
		foreach (ServiceCardData card_data in _InventoryCards)
		{
			if (card_data.DeckID == deckID)
			{
				++num;
			}
		}
		return num;
	}


    public int getRetreatDamage()
    {
        // The current deck ID must match a loaded deck, since the result is dereferenced directly.
        ServiceDeckData deck = CurrentDeck;
        return deck.RetreatDamage;
    }

    /// <summary>
    /// Adds up Quantity for every entry in the deck with this CardID. For example, entries of card
    /// 7 with quantities 1 and 2 in the deck give 3.
    /// </summary>
    public int GetNumInDeck(ServiceDeckData deck, int cardID)
    {
        int deckNum = 0;

        foreach (ServiceCardData card in getCardsInDeck(deck.DeckID))
        {
            if (card.CardID == cardID)
            {
                deckNum += card.Quantity;
            }
        }


        return deckNum;
    }

	/// <summary>
	/// Matches on CardID. A new entry gets only CardID, Quantity 1 and IsNew, with no UnitIndex,
	/// DeckID or slot set.
	/// </summary>
	public void AddNewCard(int cardID)
	{
		ServiceCardData card_data = _InventoryCards.FirstOrDefault(c => c.CardID == cardID);
		if(card_data == null)
		{
			Inventory.Add(new ServiceCardData(){CardID=cardID, Quantity=1, IsNew=true});
		}
		else
		{
			card_data.Quantity++;
			card_data.IsNew=true;
		}
	}

    public void AddCardToDeck(int deckID, int unit_index, int slot_id = -1)
    {
        AddCardToDeck(deckID, getCard(unit_index), slot_id);
    }
	/// <summary>
	/// Reports the number of card entries in the current deck to the tutorial.
	/// </summary>
	public void recordNumCardsInDeck() {
		int num = getNumDeckCards(CurrentDeckID);
		Managers.Tutorial.SendEvent("numCardsInDeck", ""+num);
	}

    /// <summary>
    /// Places a card in a deck slot, swapping with any card already in that slot. cardData must not
    /// be null. The squad size check assumes the card joins (count + 1), unless a swap or a move
    /// within the same deck keeps the count unchanged. Example with MaxDeckCards 8 and 8 cards in
    /// the deck: an outside card dropped on an empty slot gives 9 and is refused; dropped on an
    /// occupied slot, the occupant takes the incoming card's old DeckID and SlotID, and the move is
    /// allowed.
    /// </summary>
    public ServiceCardData AddCardToDeck(int deckID, ServiceCardData cardData, int slot_id = -1)
	{
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if (deck == null)
		{
			Debug.LogError("invalid deck id: "+deckID);
			return null;
		}

		// In the tutorial a card already in this deck cannot be moved to another slot.
		if (Managers.Tutorial.InTutorial && cardData.DeckID == deckID) {
			return null;
		}

		int num_in_deck = getNumDeckCards(deck.DeckID) + 1;

		ServiceCardData existing_card = _InventoryCards.FirstOrDefault(c => c.SlotID == slot_id && c.DeckID == deckID);
		if (existing_card != null) {
			// The swap is written before the size check, so the occupant has already moved when
			// the count is taken again on the next lines.
			existing_card.DeckID = cardData.DeckID;
			existing_card.SlotID = cardData.SlotID;
			num_in_deck = getNumDeckCards(deck.DeckID);
		} else {
			// moving to a new deck?
			if (deckID == cardData.DeckID) {
				// nope, same deck, don't increase the number
				num_in_deck = getNumDeckCards(deck.DeckID);
			}
		}
		if (num_in_deck > MaxDeckCards) {
			Managers.ScreenMgr.Say("You can have at most "+MaxDeckCards+" units in your squad.");
			return null;
		}
		cardData.DeckID = deckID;
		cardData.SlotID = slot_id;

		// Listeners see the change before the save is requested. The save may be queued behind the
		// cooldown rather than sent.
		Messenger.Broadcast("DECK_UPDATED");
		Managers.Deck.SaveCurrentDeck(deckID);

		recordNumCardsInDeck();
        return cardData;
	}

	/// <summary>
	/// unit_index must match an owned card. Returns null and changes nothing when the card is in no
	/// squad, during the tutorial, or when removing it would leave fewer than MinDeckCards. For
	/// example, a squad of 1 card gives 0 &lt; 1, so the removal is refused.
	/// </summary>
	public ServiceCardData RemoveCardFromDeck(int unit_index)
	{
		ServiceCardData card_data = getCard(unit_index);
        int deckID = card_data.DeckID;

		if (deckID == 0)
		{
			return null;
		}

		if (Managers.Tutorial.InTutorial)
		{
			return null;
		}

		int num_in_deck = getNumDeckCards(deckID);
		if (num_in_deck - 1 < MinDeckCards) {
			Managers.ScreenMgr.Say("You must have at least one unit in your squad.");
			return null;
		}

		// Resets the card to the same unplaced values that AddCardToDeck's default slot uses.
		card_data.DeckID = 0;
        card_data.SlotID = -1;

        Managers.Deck.SaveCurrentDeck(deckID);
		Messenger.Broadcast("DECK_UPDATED");

        return card_data;
	}

	/// <summary>
	/// Removes the card from the inventory only.
	/// no need to save, used only to group cards together.
	/// </summary>
	public void RemoveCard(int unit_index)
	{
        ServiceCardData card_data = getCard(unit_index);
        if (card_data == null)
        {
            return;
        }

		if (_InventoryCards.Contains(card_data))
		{
			_InventoryCards.Remove(card_data);
			Messenger.Broadcast("DECK_UPDATED");
		}
	}

    public ServiceCardData getCard(int unit_index)
    {
        // Returns the first card with this UnitIndex, or null when there is none.
        ServiceCardData card_data = Inventory.FirstOrDefault(c => c.UnitIndex == unit_index);
        return card_data;
    }

	/// <summary>
	/// Passing 0 returns the cards that are in no squad.
	/// </summary>
	public List<ServiceCardData> getCardsInDeck(int deck_id)
	{
		List<ServiceCardData> cards = new List<ServiceCardData>();

		foreach (ServiceCardData card in _InventoryCards)
		{
			if (card.DeckID == deck_id)
			{
				cards.Add(card);
			}
		}

		return cards;
	}

    /// <summary>
    /// Takes a CardID, not a unit index. Returns true when no copy is left free: the largest count
    /// of this card in any single deck is at least the owned quantity. For example, owning 3 with
    /// decks holding 2 and 3 gives a maximum of 3, leaving 0 free, so true. A card not owned gives
    /// 0 - 0 and is also true.
    /// </summary>
    public bool IsCardInDeck(int cardID)
    {
        int max_num = 0;

        foreach (ServiceDeckData deck in _Decks)
        {
            int deckNum = GetNumInDeck(deck, cardID);
            if (deckNum > max_num)
            {
                max_num = deckNum;
            }
        }

        ServiceCardData card = GetInventoryForCard(cardID);

        int free_num = card.Quantity - max_num;
        return free_num <= 0;
    }

    /// <summary>
    /// The fallback entry with Quantity 0 is built fresh each time and is not added to the
    /// inventory.
    /// </summary>
    public ServiceCardData GetInventoryForCard(int cardID)
    {
        foreach (ServiceCardData card in _InventoryCards)
        {
            if (card.CardID == cardID)
            {
                return card;
            }
        }

        return new ServiceCardData() { CardID = cardID, Quantity = 0 };
    }

    /// <summary>
    /// Returns how many copies are left outside one deck, as a new entry. For example, owning 3
    /// with 1 in the deck gives Quantity 2. Logs an error and returns null for an unknown deck.
    /// </summary>
    public ServiceCardData GetInventoryForCard(int deckID, int cardID)
    {
        ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
        if (deck == null)
        {
            Debug.LogError("invalid deck id: " + deckID);
            return null;
        }

        foreach (ServiceCardData card in _InventoryCards)
        {
            if (card.CardID == cardID)
            {
                ServiceCardData available = new ServiceCardData();

                available.CardID = card.CardID;

                int deckNum = GetNumInDeck(deck, cardID);
                available.Quantity = card.Quantity - deckNum;

                return available;
            }
        }

        return new ServiceCardData() { CardID = cardID, Quantity = 0 };
    }

    /// <summary>
    /// Reads the list that the last DetermineNewCards call built.
    /// </summary>
    public bool IsNeverOwnedCard(int cardID)
    {
        return _neverOwnedCards.Any(c => c.CardID == cardID);
    }

    public bool WouldBeNeverOwned(int cardID)
    {
        return !_InventoryCards.Any(c => c.CardID == cardID);
    }

    /// <summary>
    /// Server card list replaces the local one. Cards are compared first so that gains are flagged
    /// as new.
    /// </summary>
    public void UpdateInventory(List<ServiceCardData> cards)
    {
        // A squad queued for saving holds moves the server has not seen yet; its save's reply brings the units.
        if (dirtyDecks != null && dirtyDecks.Count > 0)
        {
            return;
        }
        // Must run before the assignment below, because it reads the old list.
        DetermineNewCards(_InventoryCards, cards);

        _InventoryCards = cards;

        Messenger.Broadcast("CARD_INVENTORY_UPDATED");
    }

    public void UpdateDecks(List<ServiceDeckData> decks)
    {
        // A null list becomes empty. The current deck ID changes only if some deck matches the
        // player's active deck; otherwise it keeps its previous value.
        _Decks = decks != null ? decks : new List<ServiceDeckData>();

        if (_Decks.Count > 0)
        {
            foreach (ServiceDeckData deckData in _Decks)
            {
                if (deckData.DeckID == Managers.Player.ActiveDeckID)
                {
                    _currentDeckID = deckData.DeckID;
                    break;
                }
            }
        }

        Messenger.Broadcast("DECK_UPDATED");
    }

    /// <summary>
    /// Gets the recently unlocked cards.
    /// </summary>
    /// <returns>The new cards.</returns>
    public List<ServiceCardData> GetNewCards()
    {
        // IsNew is set by AddNewCard and DetermineNewCards. Nothing in this class clears it.
        return (from c in _InventoryCards where c.IsNew == true select c).ToList();
    }

    public ServiceDeckData GetDeckByID(int deckID)
    {
        return _Decks.FirstOrDefault(d => d.DeckID == deckID);
    }
    
    public List<ServiceDeckData> getDecks()
    {
        // Returns a new list, so adding to or removing from it leaves _Decks unchanged.
        return _Decks.ToList();
    }

    /// <summary>
    /// Flags cards whose quantity grew as IsNew, and records as never owned the cards absent from
    /// the old list. It returns with nothing marked when either list is null or empty, so the first
    /// load flags nothing. A missing old entry stands in with Quantity -1. For example, an old
    /// quantity of 1 and a new quantity of 2 sets IsNew; a card with no old entry gives -1, which
    /// is below any count of zero or more, so it is new and also never owned.
    /// </summary>
    private void DetermineNewCards(List<ServiceCardData> oldData, List<ServiceCardData> newData)
    {
        _neverOwnedCards = new List<ServiceCardData>();

        if (oldData == null || newData == null || oldData.Count == 0 || newData.Count == 0)
        {
            return;
        }

        foreach (ServiceCardData card in newData)
        {
            ServiceCardData oldCardData = oldData.FirstOrDefault(c => c.CardID == card.CardID) ?? new ServiceCardData() { Quantity = -1 };

            if (oldCardData.Quantity < card.Quantity)
            {
                card.IsNew = true;
            }

            if (oldCardData.Quantity == -1)
            {
                _neverOwnedCards.Add(card);
            }
        }
    }

    /// <summary>
    /// Sums Quantity. Passing false leaves out commander cards.
    /// </summary>
    public int GetTotalCardsOwned(bool incCommander=true)
    {
        int total = 0;

        foreach (ServiceCardData card in _InventoryCards)
        {
            if(incCommander || !card.IsCommander)
            {
                total += card.Quantity;
            }
        }

        return total;
    }

    /// <summary>
    /// Sends a deck's slot layout to the server. It is refused, with only a warning, when the squad
    /// is outside MinDeckCards..MaxDeckCards. The slot IDs in the deck must be distinct, since
    /// Hashtable.Add throws on a repeated key.
    /// </summary>
    public void SetDeckCards(int deckID, bool makeActive)
    {
        List<ServiceCardData> cardData = getCardsInDeck(deckID);

		if (cardData.Count < MinDeckCards) {
			Debug.LogWarning("min deck size hit: "+cardData.Count);
			return;
		}
		if (cardData.Count > MaxDeckCards) {
			Debug.LogWarning("max deck size hit: "+cardData.Count);
			return;
		}

        Hashtable slots = new Hashtable();
        foreach(ServiceCardData card in cardData)
        {
            slots.Add(card.SlotID, card.UnitIndex);
        }

        // makeActive is false when this is called from SaveCurrentDeck. The reply goes to
        // OnDeckSet.
        StartCoroutine(Service.SetDeckCards(deckID, slots, makeActive, OnDeckSet));
    }

	/// <summary>
	/// Example: a save for deck 1 at t=0 is sent and starts the cooldown. A save for deck 2 at t=1
	/// is queued. The reply at t=2 clears the cooldown and sends deck 2, which starts a new
	/// cooldown.
	/// </summary>
	public void SaveCurrentDeck(int deckID)
	{
		if (deckUpdateTime > 0) {
			if (!dirtyDecks.Contains(deckID)) {
				dirtyDecks.Add(deckID);
			}
			return;
		}
		// Even when SetDeckCards refuses the deck's size and sends nothing, the cooldown below
		// still starts. It then runs the full five seconds, because no reply arrives to lift it.
		SetDeckCards(deckID, false);
		if (dirtyDecks.Contains(deckID)) {
			dirtyDecks.Remove(deckID);
		}
		deckUpdateTime = 5;
	}

    /// <summary>
    /// Handles replies both to deck saves and to rushRepairs. A failed result only shows its
    /// message: the reply's data is still applied and the queue still drains.
    /// </summary>
    void OnDeckSet(APIResponse response)
    {
        if(!response.Response.Result)
        {
			Managers.ScreenMgr.Say("Set Deck", response.Response.ResultMessage);
        }
		// The server has answered, so the cooldown is lifted and a deck queued meanwhile goes out now.
		deckUpdateTime = 0;
		response.updateData();
        Messenger.Broadcast("DECK_UPDATED");
		if (dirtyDecks.Count > 0) {
			SaveCurrentDeck(dirtyDecks[0]);
		}
    }

    public void SetActiveDeck(int deckID)
    {
        // Asking for the deck that is already current sends nothing.
        if (_currentDeckID == deckID)
        {
            return;
        }

        StartCoroutine(Service.SetActiveDeck(deckID, OnActiveDeckSet));
    }

    //Events
    void OnActiveDeckSet(APIResponse response)
    {
        // User data is updated first because UpdateDecks picks the current deck by matching the
        // player's ActiveDeckID.
        Managers.Player.UpdateUserData(response.userData);
        UpdateDecks(response.Decks);
    }

	/// <summary>
	/// Checks the deck with ID 1, not the current deck.
	/// </summary>
	public bool needsRepairs() {
		return isRepairing(1);
	}

	/// <summary>
	/// Returns false for an unknown deck. In energy mode it is true while the current damage
	/// exceeds the deck's MaxDamage.
	/// </summary>
	public bool isRepairing(int deck_id) {
		ServiceDeckData deck = GetDeckByID(deck_id);
		if (deck == null) {
			return false;
		}
		if (isUsingRepairEnergy()) {
			return getCurrentDamage(deck_id) > deck.MaxDamage;
		}
		int time_left = (int)(deck.RepairEndTime - GameTime.seconds);
		if (time_left > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Heals one damage point per RepairSpeed seconds since RepairStartTime and never goes below 0.
	/// For example, SquadDamage 10, RepairSpeed 30 and 95 seconds elapsed give 3 points healed,
	/// leaving 7.
	/// </summary>
	public int getCurrentDamage(int deck_id) {
		ServiceDeckData deck = GetDeckByID(deck_id);
		if (deck == null) {
			return 0;
		}
		int repairTime = (int)(GameTime.seconds - deck.RepairStartTime);
		int repairUnits = (int)Mathf.Floor(repairTime / (deck.RepairSpeed));
		int damageLeft = deck.SquadDamage - repairUnits;
		if (damageLeft < 0) {
			damageLeft = 0;
		}
		return damageLeft;
	}

	/// <summary>
	/// The reply goes through OnDeckSet, which also clears the save cooldown and sends any queued
	/// deck.
	/// </summary>
	public void rushRepairs(int deck_id) {
		StartCoroutine(Service.rushRepairs(deck_id, OnDeckSet));
	}

	public bool isUsingRepairEnergy() {
		return true;
	}
}
