/*
 * Offers to finish a timed task early for premium currency. setInfo records the task type and its
 * start and end times, then opens the popup. While the popup is open, a one-second timer calls
 * onUpdateTime to refresh the cost and the progress bar. onRushTapped either asks for confirmation
 * or, when the balance is short, broadcasts the missing amount; onConfirmRush then sends the rush
 * to the manager matching the type.
 */
using UnityEngine;
using DorvaDex;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;

public class SpeedUpPopup : Popup
{
    /// <summary>
    /// Task types passed to setInfo. They select both the confirmation wording and the manager that
    /// is rushed on confirm.
    /// </summary>
    public const int SPEED_UP_REPAIR = 1;
    public const int SPEED_UP_RESEARCH = 2;
    public const int SPEED_UP_FUSION = 3;
    public const int SPEED_UP_UNIT_UPGRADE = 4;
    public const int SPEED_UP_SCANNER = 5;

    public tk2dTextMesh descLabel;
    public tk2dTextMesh objectLabel;
    public tk2dTextMesh costLabel;
    public ProgressBar timeBar;
    public tk2dTextMesh hardCurrencyLabel;

    protected int type;
    protected long startTime;
    protected long endTime;
    protected LocalTimer timer;

	void Start()
    {
        // The timer component is added only once. OpenPopup calls Start itself in case it runs
        // before Unity has called Start.
        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            // Names the method the timer notifies on each one-second interval.
            timer.NotifyMethod = "onUpdateTime";
        }
	}

    public override void OpenPopup()
    {
        if (timer == null)
        {
            Start();
        }

        base.OpenPopup();
        timer.StartTimer();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
        timer.StopTimer();
    }
    public void setInfo(int type, string text, string objectName, long startTime, long endTime )
    {
        this.startTime = startTime;
        this.endTime = endTime;

        this.type = type;

        descLabel.text = "" + text;
        objectLabel.text = "" + objectName;

        hardCurrencyLabel.text = "" + Managers.Player.WarBonds;

        OpenPopup();

        // Called once directly so that the labels are filled before the first timer tick.
        onUpdateTime();
    }

    private int getCost()
    {
        // Seconds left until endTime. For endTime 1000 and GameTime.seconds 940, the cost is
        // looked up for 60.
        int timeLeft = (int)(endTime - GameTime.seconds);
        int cost = Managers.Store.getSpeedUpCost(timeLeft);
        return cost;
    }

    public void onRushTapped()
    {
        int cost = getCost();

        if (Managers.Player.WarBonds >= cost)
        {
            string message = "";
            // An unknown type leaves the message empty.
            switch (type)
            {
                case SPEED_UP_REPAIR:
                    message = "Repairs";
                    break;
                case SPEED_UP_RESEARCH:
                    message = "Research";
                    break;
                case SPEED_UP_FUSION:
                    message = "Fusion";
                    break;
                case SPEED_UP_UNIT_UPGRADE:
                    message = "Upgrade";
                    break;
                case SPEED_UP_SCANNER:
                    message = "Scanner";
                    break;
            }

            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up "+message+" for "+cost + " Volt Coins?");
        }
        else
        {
            // Broadcasts the shortfall; for example, a cost of 50 with 30 held sends 20.
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost - Managers.Player.WarBonds);
        }
    }

    public void onConfirmRush()
    {
        switch (type)
        {
            case SPEED_UP_REPAIR:
                Managers.Deck.rushRepairs(Managers.Deck.CurrentDeckID);
                break;
            case SPEED_UP_RESEARCH:
                Managers.Upgrade.rushUpgrade();
                break;
            case SPEED_UP_FUSION:
                Managers.Store.rushForging();
                break;
            case SPEED_UP_UNIT_UPGRADE:
                Managers.Card.rushUpgrading();
                break;
            case SPEED_UP_SCANNER:
                Managers.Player.rushStamina();
                break;
        }

        ClosePopup();
    }

    public void onUpdateTime()
    {
        int cost = getCost();
        costLabel.text = "" + cost;

        // Progress is elapsed seconds over total seconds, and the text shows the time remaining.
        timeBar.SetValue((int)(GameTime.seconds - startTime), (int)(endTime-startTime));
        timeBar.SetText("" + FormatUtils.TimeConcise((int)(endTime - GameTime.seconds), 2) + " left");
    }
}
