/*
 * Shows the current deck's health and repair time. A timer refreshes it each second, and
 * DECK_UPDATED refreshes it too and also resyncs it to the manager's current deck. A squad whose
 * damage exceeds its maximum counts as destroyed: the attack button is swapped for a rush button
 * priced from the remaining repair time. That rush is applied directly, with no confirmation step.
 */
using UnityEngine;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;

public class SquadRepairPanel : MonoBehaviour {
    public HomeBaseController controller;
    public ProgressBar repairTime;
    public tk2dTextMesh squadDamageLabel;
    public SquadPopup squadPopup;
    public tk2dTextMesh rushCostLabel;
    public tk2dSprite rushCostIcon;
    public GameObject attackButton;
    public GameObject rushButton;

    private LocalTimer timer;
  
    private int deck_id = 1;
    private int rushCost;

    void OnEnable()
    {
        deck_id = Managers.Deck.CurrentDeckID;
        Messenger.AddListener("DECK_UPDATED", onDeckUpdated);        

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
        // Listeners are removed only when the timer exists, which OnEnable guarantees.
        if (timer != null)
        {
            Messenger.RemoveListener("DECK_UPDATED", onDeckUpdated);
            timer.StopTimer();
        }
    }

    /// <summary>
    /// Refresh only forwards to onUpdateTime.
    /// </summary>
    public void Refresh()
    {
        onUpdateTime();
    }

    public void onUpdateTime()
    {
        ServiceDeckData info = Managers.Deck.GetDeckByID(deck_id);
        int curDamage = Managers.Deck.getCurrentDamage(deck_id);
        int maxDamage = info.MaxDamage;

        // Seconds until the repair ends; this may be zero or negative once the deck is repaired.
        int secondsToGo = (int)(info.RepairEndTime - GameTime.seconds);
        repairTime.gameObject.SetActive(true);

        // A destroyed squad shows an empty bar and its excess damage: 130 damage against a maximum
        // of 100 reads Destroyed: 30 damage.
        if (curDamage > maxDamage)
        {
            repairTime.SetValue(0, maxDamage);
            repairTime.SetText("Destroyed: " + (curDamage - maxDamage) + " damage");
        }
        else
        {
            // Otherwise the bar shows the remaining health: 25 damage of 100 gives 75/100.
            repairTime.SetValue(maxDamage - curDamage, maxDamage);
            repairTime.SetText("Squad Health: " + (maxDamage - curDamage) + "/" + maxDamage);
        }

        if (secondsToGo > 0)
        {
            squadDamageLabel.text = "Fully repaired in " + FormatUtils.TimeFull(secondsToGo);
        }
        else
        {
            squadDamageLabel.text = string.Empty;
        }

        if (curDamage > maxDamage)
        {
            attackButton.SetActive(false);
            rushButton.SetActive(true);
            // The cost is recomputed on each tick, so onRushTapped uses the value from the latest
            // update. A negative cost leaves the label unchanged.
            rushCost = Managers.Store.getSpeedUpCost(secondsToGo);
            if (rushCost >= 0)
            {
                rushCostLabel.text = "" + rushCost;
                rushCostIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            attackButton.SetActive(true);
            rushButton.SetActive(false);
        }
    }

    public void onDeckUpdated()
    {
        deck_id = Managers.Deck.CurrentDeckID;
        Refresh();
    }

    public int getDeckID()
    {
        return deck_id;
    }

    public void onRushTapped()
    {           
        // A balance below rushCost broadcasts the shortfall instead.
        if (Managers.Player.WarBonds >= rushCost)
        {
            Managers.Deck.rushRepairs(deck_id);
        }
        else
        {
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
        }
    }
}
