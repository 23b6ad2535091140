/*
 * Lists battle reports in a swipe grid that fills only when a BATTLE_REPORTS_UPDATED message
 * arrives after LoadReports subscribes; each response replaces the whole list, and the none label
 * shows while the data source is empty.
 */
using UnityEngine;

public class BattleReportsList : SwipeGrid
{
    public tk2dTextMesh      NoneLabel;

    public void LoadReports()
    {
        EmptyData();
        // Listens once however often it is called, until the list is destroyed.
        Messenger<GetReportsResponse>.RemoveListener("BATTLE_REPORTS_UPDATED", OnReportsRetrieved);
        Messenger<GetReportsResponse>.AddListener("BATTLE_REPORTS_UPDATED", OnReportsRetrieved);
    }

    void OnDestroy()
    {
        Messenger<GetReportsResponse>.RemoveListener("BATTLE_REPORTS_UPDATED", OnReportsRetrieved);
    }

    public void OnReportsRetrieved(GetReportsResponse response)
    {
        EmptyData();
        _dirty = true;
        foreach (DorvaDex.Data.DataObject report in response.reports)
        {
            AddData(report as ServiceReportData);
        }
    }

    protected override void UpdateElements()
    {
        base.UpdateElements();
        // Runs on each grid update, so an empty response also brings the label back.
        NoneLabel.gameObject.SetActive(_dataSource.Count <= 0);
    }
}
