/*
 * Shows one battle report as a swipe row, filling name, elapsed time, gold and scraps, and tints
 * the background blue when it is the panel's selected report; tapping sends the report to the
 * panel, which redraws every row.
 */
using UnityEngine;

public class BattleReportBox : SwipeElement
{
	public tk2dTextMesh PlayerName	= null;
	public tk2dTextMesh ElapsedTime = null;
	public tk2dTextMesh	Currency	= null;
	public tk2dTextMesh Scraps		= null;
    public tk2dSlicedSprite bg = null;
    
    public ServiceReportData report = null;
    public BattleReportsPanel reportPanel = null;

    public string VictoryIcon = "icon_victory";
    public string LossIcon = "icon_loss";
    
    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        base.UpdateElement(index, data);
        
        report = data as ServiceReportData;
		
        // The object casts force a reference comparison, so only the exact instance the panel
        // holds is highlighted, not an equal-looking copy.
        if( (object)report == (object)reportPanel.getSelectedReport() )
        {
            Managers.Sprite.SwapSprite( bg, TSprite.UI, "button_generic_blue_on" );
        }
        else
        {
            Managers.Sprite.SwapSprite( bg, TSprite.UI, "button_generic_cyan_off" );
        }
		
		PlayerName.text = report.name;
		ElapsedTime.text = FormatUtils.TimeConcise( DorvaDex.AbstractManagers.GameTime.seconds - long.Parse( report.time ), 2 );
		Currency.text = "" + report.gold;
		Scraps.text = "" + report.sp;
    }

    public void onReportTapped()
    {
        reportPanel.selectReport(report);
    }
}
