/*
 * Shows a popup for a new event with its portrait, name, description and a live countdown, and
 * lists the active events in a grid. Refresh opens the popup, fills it and starts a LocalTimer
 * that calls updateTime every second. The timer pauses while the popup is disabled. The view
 * action sends the player to the store for bundles or boxes, or to the map for campaign events.
 */
using UnityEngine;
using static DorvaDex.AbstractManagers;

public class NewEventPopup : Popup
{
    public tk2dSprite portrait;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh descLabel;
    public tk2dTextMesh timeLeftLabel;

    public HomeBaseController controller;
    public StoreController storeController;

    public SwipeGrid eventGrid;

    protected ServiceEventData eventData;
    protected LocalTimer timer = null;

    public void Refresh(ServiceEventData eventData)
    {
        // In the tutorial nothing opens and the stored event stays unchanged.
        if (Managers.Tutorial.InTutorial)
            return;

        OpenPopup();
        this.eventData = eventData;

        Managers.Sprite.SwapSprite(portrait, TSprite.UI, eventData.Portrait);
        nameLabel.text = "" + eventData.Name;
        descLabel.text = "" + eventData.Desc;
        // Resets the color that updateTime turns red once an event has finished.
        timeLeftLabel.color = Color.yellow;

        if (timer == null)
        {
            // The timer is created once and reused on later refreshes.
            timer = this.gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            // The timer calls this method by name, so renaming updateTime breaks the countdown.
            timer.NotifyMethod = "updateTime";
        }

        timer.StartTimer();

        Managers.Events.setViewedEvent();

        eventGrid.RefreshData(Managers.Events.getActiveEvents());

        updateTime();
    }

    public int getSelectedEvent()
    {
        // Valid only after Refresh has stored an event.
        return this.eventData.EventID;
    }

    public void OnEnable()
    {
        if (timer != null)
        {
            timer.StartTimer();
        }
    }

    public void OnDisable()
    {
        if (timer != null)
        {
            timer.StopTimer();
        }
    }

    private void updateTime()
    {
        if (eventData == null)
            return;

        // EndTime 1000 with the clock at 900 leaves 100 seconds.
        long timeLeft = this.eventData.EndTime - GameTime.seconds;

        if (timeLeft <= 0)
        {
            timeLeftLabel.text = "Event Finished";
            timeLeftLabel.color = Color.red;
        }
        else
        {
            timeLeftLabel.text = FormatUtils.TimeDigital(timeLeft);
        }

        eventGrid.ForceUpdate();
    }

    public void onViewTapped()
    {
        ClosePopup();

        // Only the first positive field acts: bundle, then event box, then campaign.
        if (eventData.BundlePackage > 0)
        {
            controller.storePopup.OpenPopup();
            storeController.BuyStoreItem(eventData.BundlePackage);
        }
        else if (eventData.EventBox > 0)
        {
            controller.storePopup.OpenPopup();
            storeController.BuyStoreItem(eventData.EventBox);
        }
        else if (eventData.Campaign > 0)
        {
            // A squad needing repairs is sent to the squad popup instead of the map.
            if (Managers.Deck.needsRepairs())
            {
                controller.onTapSquads();
                Managers.ScreenMgr.Say("Your squad is currently destroyed and cannot be launched.");
            }
            else
            {
                controller.onTapMap();
                Managers.ScreenMgr.ScreenParams.Add("campaign_id", "" + eventData.Campaign);
            }
        }
    }
}
