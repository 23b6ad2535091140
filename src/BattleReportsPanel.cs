/*
 * Requests fresh report data, has the list listen for it, and keeps the selected report that rows
 * compare against to draw their highlight.
 */
using UnityEngine;

public class BattleReportsPanel : MonoBehaviour
{
	public 	BattleReportsList grid;
    protected ServiceReportData      selectedReport;

    public void Refresh()
    {
        Managers.Stats.GetReportsData();
        grid.LoadReports();
    }
    
    public void selectReport( ServiceReportData report )
    {
        selectedReport = report;
        grid.ForceUpdate();
    }
    
    public ServiceReportData getSelectedReport()
    {
        return selectedReport;
    }
}
