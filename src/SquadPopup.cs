/*
 * Runs the squad screen. It shows the current deck, its units, the deck list, the reserves and a
 * repair countdown, and it switches between three layouts: navigation (deck only), edit (deck plus
 * inventory) and scrap (salvage plus inventory). Refresh reloads every grid from deck_id and is
 * rerun on DECK_UPDATED, on squad selection and on mode changes. A one-second timer keeps the
 * repair bar and the rush cost current. Listeners and the timer are attached in OnEnable and
 * detached in OnDisable, and unit, salvage and rush actions are passed to the deck and store
 * managers.
 */
using UnityEngine;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;

public class SquadPopup : Popup {
    public HomeBaseController controller;
    public UnitGrid unitGrid;
    public SquadGrid squadGrid;
    public GameObject squadSelectionPanel;
    public UnitGrid reservesGrid;
    public ProgressBar repairTime;
    public tk2dButton squadButton;

    public GameObject editButton;
    public GameObject editExitButton;
    public GameObject filterButton;
    public GameObject filterPanel;
    public GameObject rushWidget;
    public GameObject classicRepairPanel;
    public GameObject repairEnergyPanel;
    public GameObject reservesPanel;
    public SquadBox currentSquadBox;
    public tk2dTextMesh rushCostLabel;
    public tk2dTextMesh squadPower;
    public tk2dSprite rushCostIcon;
    public UnitInfoThumbnail commanderThumbnail;
    public Popup commanderPopup;
    [SerializeField]
    GameObject scrapCrusherTop;

    private LocalTimer timer;
  
    /// <summary>
    /// The deck the popup shows. It is replaced with the manager's current deck on enable and on
    /// open.
    /// </summary>
    private int deck_id = 1;
    /// <summary>
    /// The last cost computed by onUpdateTime; onRushTapped compares the balance against it.
    /// </summary>
    private int rushCost;
    private bool isFilterMode;
    private bool isEditMode;
    public bool IsEditMode
    {
        get
        {
            return isEditMode;
        }
        // Setting either mode through its property clears the other, so these setters never leave
        // edit and scrap on together. The tap handlers below set both fields directly instead.
        set
        {
            isEditMode = value;
            isScrapMode = false;
        }
    }

    private bool isScrapMode;
    public bool IsScrapMode
    {
        get
        {
            return isScrapMode;
        }
        set
        {
            isScrapMode = value;
            isEditMode = false;
        }
    }

    /// <summary>
    /// The unit chosen in onScrapUnit, read when the salvage is confirmed.
    /// </summary>
    private int scrapUnitIndex;

    [SerializeField]
    PanelSlider Navigation;
    [SerializeField]
    PanelSlider Inventory;
    [SerializeField]
    PanelSlider Deck;
    [SerializeField]
    PanelSlider Salvage;

	// Use this for initialization
	void Start () 
    {
	    
	}

    void OnEnable()
    {
        deck_id = Managers.Deck.CurrentDeckID;
        Messenger.AddListener("DECK_UPDATED", onDeckUpdated);
        Messenger<ServiceDeckData>.AddListener("SQUAD_SELECTED", onSquadSelected);     
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;

        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            timer.NotifyMethod = "onUpdateTime";
        }
        timer.StartTimer();

        Refresh();
    }

    void OnDisable()
    {
        // Listeners are removed only when the timer exists, and OnEnable creates the timer on its
        // first run.
        if (timer != null)
        {
            Messenger.RemoveListener("DECK_UPDATED", onDeckUpdated);
            Messenger<ServiceDeckData>.RemoveListener("SQUAD_SELECTED", onSquadSelected);
            FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
            timer.StopTimer();
        }
    }

    public override void onShow()
    {
        controller.setHeliVisible(false);
    }

    public override void onHide()
    {
       controller.setHeliVisible(true);
    }

    public override void OpenPopup()
    {
        // Picks the layout from the current mode without animation. Edit takes precedence over
        // scrap if both are set.
        if (isEditMode)
        {
            Salvage.SetActiveImmediate(false);
            Deck.SetActiveImmediate(true);
            Inventory.SetActiveImmediate(true);
            Navigation.SetActiveImmediate(false);
        }
        else if (isScrapMode)
        {
            Salvage.SetActiveImmediate(true);
            Deck.SetActiveImmediate(false);
            Inventory.SetActiveImmediate(true);
            Navigation.SetActiveImmediate(false);
        }
        else
        {
            Salvage.SetActiveImmediate(false);
            Deck.SetActiveImmediate(true);
            Inventory.SetActiveImmediate(false);
            Navigation.SetActiveImmediate(true);
        }

        // Resyncs to the manager's current deck before refreshing, so a deck changed elsewhere is
        // the one shown.
        deck_id = Managers.Deck.CurrentDeckID;
        Refresh();
        // Each open starts with the reserves panel showing rather than the squad list.
        setSquadMode(false);
        base.OpenPopup();
        squadGrid.ForceUpdate();
        unitGrid.ForceUpdate();

        Managers.Tutorial.SendEvent("popup", "squad", "1");

        Managers.Deck.recordNumCardsInDeck();

        if (scrapCrusherTop != null)
            scrapCrusherTop.SetActive(true);
    }

    public void Refresh()
    {
        // GetDeckByID must return a deck for deck_id, because its name, power and repair times are
        // read from it directly.
        ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
        currentSquadBox.UpdateElement(0, deck);
        squadPower.text = deck.PowerLevel.ToString();
        if (isScrapMode)
        {
            setTitle("Scrap Yard");
        }
        else
        {
            setTitle(deck.Name);
        }
        filterPanel.SetActive(isFilterMode);
        unitGrid.LoadSquad(deck_id);
        squadGrid.LoadDecks();

        // The commander thumbnail is reloaded from a fixed card ID on every refresh.
        commanderThumbnail.LoadCard(new ServiceCardData(1001, null));

        // This only hides the panel for whichever repair mode is not in use.
        if (Managers.Deck.isUsingRepairEnergy())
        {
            classicRepairPanel.SetActive(false);
        }
        else
        {
            repairEnergyPanel.SetActive(false);
        }

        if (!isEditMode)
        {
            Managers.Tutorial.SendEvent("launchSquadVisible", "1");
        }

        if (reservesGrid != null)
            reservesGrid.LoadInventory();

        // Ends by updating the repair display, so it matches the newly loaded deck without waiting
        // for the next timer tick.
        onUpdateTime();
    }

    public void onUpdateTime()
    {
        ServiceDeckData info = Managers.Deck.GetDeckByID(deck_id);
        // Whole seconds until the repair ends; zero or less means the deck is repaired.
        int secondsToGo = (int)(info.RepairEndTime - GameTime.seconds);
        if (secondsToGo > 0)
        {
            repairTime.gameObject.SetActive(true);
            // The bar value is seconds left out of total repair seconds, so it shrinks as the
            // repair proceeds: 30 of 120 left shows a quarter full.
            repairTime.SetValue(secondsToGo, (int)(info.RepairEndTime - info.RepairStartTime));
            repairTime.SetText("Repairing: " + FormatUtils.TimeFull(secondsToGo));
            squadButton.gameObject.SetActive(false);
            rushWidget.SetActive(true);

            rushCost = Managers.Store.getSpeedUpCost(secondsToGo);
            // A negative cost leaves the label and icon as they were.
            if (rushCost >= 0)
            {
                rushCostLabel.text = "" + rushCost;
                rushCostIcon.gameObject.SetActive(true);
            }
        }   
        else
        {
            repairTime.gameObject.SetActive(false);
            squadButton.gameObject.SetActive(true);
            rushWidget.SetActive(false);
        }
    }

    void onScrapTapped()
    {
        // Each mode handler sets both flags and reloads, then animates the four panels into the
        // same layout that OpenPopup sets immediately.
        isEditMode = false;
        isScrapMode = true;
        Refresh();

        Salvage.SetActive(true);
        Deck.SetActive(false);
        Inventory.SetActive(true);
        Navigation.SetActive(false);
    }

    void onEditSquadTapped()
    {
        isEditMode = true;
        isScrapMode = false;
        Refresh();

        Salvage.SetActive(false);
        Deck.SetActive(true);
        Inventory.SetActive(true);
        Navigation.SetActive(false);
    }

    void onExitEditModeTapped()
    {
        isEditMode = false;
        isScrapMode = false;
        Refresh();

        Salvage.SetActive(false);
        Deck.SetActive(true);
        Inventory.SetActive(false);
        Navigation.SetActive(true);
    }

    void onFilterButtonTapped()
    {
        // Flips the filter panel; Refresh also reapplies this flag.
        isFilterMode = !isFilterMode;
        filterPanel.SetActive(isFilterMode);
    }

    public void onDeployTapped()
    {
        //check that there are cards in deck
        int num = Managers.Deck.getNumDeckCards(deck_id);
        // Deploying an empty squad is refused with a message, and the popup stays open.
        if (num < 1)
        {
            Managers.ScreenMgr.Say("You must have at least one unit in your squad to deploy it.");
            return;
        }
        
        ClosePopup();

        // The popup is closed before the deck is made active and the map screen is opened.
        Managers.Deck.SetActiveDeck(deck_id);
        Managers.ScreenMgr.NavigateTo(TScreen.Map, false);
    }

    public void onUpgradeTapped()
    {
		controller.onTapUpgradeHeli(UpgradeManager.SQUAD_UPGRADE);
    }

    public void onDeckUpdated()
    {
        Refresh();
    }

    public void onSquadSelected(ServiceDeckData deck)
    {
        if (deck != null)
        {
            // Null and the reserves entry (DeckID 0) only close the list. Any other deck becomes
            // both the shown deck and the active deck.
            if (deck.DeckID > 0)
            {
                deck_id = deck.DeckID;
				Managers.Deck.SetActiveDeck(deck_id);
                Refresh();
                squadGrid.ForceUpdate();
            }
        }
        setSquadMode(false);
    }

    public int getDeckID()
    {
        return deck_id;
    }

    public void setSquadMode(bool isEnabled)
    {
        // The squad list and the reserves panel are shown alternately, never together.
        squadGrid.gameObject.SetActive(isEnabled);
        reservesPanel.gameObject.SetActive(!isEnabled);
    }

    public override void ClosePopup()
    {
        Managers.Tutorial.SendEvent("popup", "squad", "0");
        base.ClosePopup();

        if (scrapCrusherTop != null)
            scrapCrusherTop.SetActive(false);
    }

    public void onRushTapped()
    {           
        // Uses the cost from the last timer tick. If the balance is short, the missing amount is
        // broadcast instead of asking for confirmation.
        if (Managers.Player.WarBonds >= rushCost)
        {
            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Repairs for "+rushCost + " Volt Coins?");
        }
        else
        {
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
        }
    }

    public void onConfirmRush()
    {
        // Rushes the repairs of the deck currently shown.
        Managers.Deck.rushRepairs(deck_id);        
    }

    public void onOpenSquadList()
    {
        setSquadMode(true);
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
    }

    public void onAddUnit(UnitInfoThumbnail thumb)
    {
        // Adds the thumbnail's unit to the shown deck at the thumbnail's slot.
        Managers.Deck.AddCardToDeck(deck_id, thumb.getUnitIndex(), thumb.getSlotID());
    }

    public void onRemoveUnit(UnitInfoThumbnail thumb)
    {
        // Removal goes by unit index alone, with no deck ID.
        Managers.Deck.RemoveCardFromDeck(thumb.getUnitIndex());
    }

    public void onCommanderTapped()
    {
        commanderPopup.OpenPopup();
    }

    public void onScrapUnit(UnitInfoThumbnail thumb)
    {
        // Salvaging is ignored during the tutorial.
        if (Managers.Tutorial.InTutorial)
            return;

        // Stored because the confirm callback takes no arguments.
        scrapUnitIndex = thumb.getUnitIndex();

        Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onSalvageConfirmed);         
        Managers.ScreenMgr.ConfirmPopup.openConfirm("Salvage", "Salvaging will remove this unit and add Scrap.  Continue?");        
    }

    public void onTapSquadPower()
    {
        Managers.ScreenMgr.Tooltip.showTooltip(null, TSprite.UI, "Squad Power", "Represents the total unit power in your squad.", 1.0f);
    }

    public void onSalvageConfirmed()
    {
        Managers.Store.SalvageCard(scrapUnitIndex);
        Managers.Audio.PlaySound("salvage");
    }
}
