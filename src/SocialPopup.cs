using UnityEngine;

public class SocialPopup : Popup
{
    public  HomeBaseController controller;
    public  BattleReportsPanel reportsPanel;

    public override void onShow()
    {
        // Reports are fetched again each time the popup opens.
        reportsPanel.Refresh();
    }
}
