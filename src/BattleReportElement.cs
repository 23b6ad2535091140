/*
 * Fills one grid row from a battle report and starts a revenge battle against that report's
 * player. UpdateElement stores the player id and timestamp, swaps the win or loss icon, and hides
 * the gold or scraps parts when their amount is zero. OnBattleButton checks stamina and
 * protection, then confirmBattle hands the id and timestamp to the combat manager and opens the
 * battle screen.
 */
using UnityEngine;

public class BattleReportElement : GridElement
{
	public tk2dSprite 		Victory;
	public tk2dTextMesh	PlayerName;
	public tk2dTextMesh	ElapsedTime;

	public tk2dSprite	 	GoldIcon;
	public tk2dTextMesh	Gold;

	public tk2dSprite	 	ScrapsIcon;
	public tk2dTextMesh	Scraps;

	public tk2dSprite		Item;

	public tk2dButton 		Revenge;
	
	/// <summary>
	/// Kept from the last UpdateElement so confirmBattle can name the target without the report.
	/// </summary>
	public string			user_id;
	public string			timestamp;

    public AudioClip buttonTappedSound = null;
	public string VictoryIcon = "icon_victory";
	public string LossIcon = "icon_loss";

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        base.UpdateElement(index, data);
		ServiceReportData report = data as ServiceReportData;
		user_id = report.user_id;
		timestamp = report.time;
		if(report.victory)
		{
			Managers.Sprite.SwapSprite( Victory, TSprite.UI, "icon_victory.png" );
		}
		else
		{
			Managers.Sprite.SwapSprite( Victory, TSprite.UI, "icon_loss.png" );
		}
		PlayerName.text = report.name;
		ElapsedTime.text = FormatUtils.TimeConcise( DorvaDex.AbstractManagers.GameTime.seconds - Tyrant.Utils.DataExtensions.ToInt( timestamp ), 2 ) + " ago";
		if(report.gold != 0)
		{
			GoldIcon.gameObject.SetActive(true);
			Gold.gameObject.SetActive(true);
			// Positive gold gets an explicit plus, so 25 shows +25, while -10 keeps its own minus
			// sign.
			Gold.text= (report.gold>0?"+":"") + report.gold.ToString();
		}
		else
		{
			GoldIcon.gameObject.SetActive(false);
			Gold.gameObject.SetActive(false);
		}
		if(report.sp != 0)
		{
			ScrapsIcon.gameObject.SetActive(true);
			Scraps.gameObject.SetActive(true);
			Scraps.text= report.sp.ToString();
		}
		else
		{
			ScrapsIcon.gameObject.SetActive(false);
			Scraps.gameObject.SetActive(false);
		}
		Revenge.gameObject.SetActive(report.revenge);
    }
	
    public void OnBattleButton()
    {	    
        Managers.Audio.PlaySound(buttonTappedSound);
		// The tap sound plays even when a check below refuses the battle.
		if( Managers.Player.Stamina < 1 )
		{
			return;
		}
		if(Managers.Player.isProtected())
		{
			return;
		}
		confirmBattle();
	}
	
	public void confirmBattle()
	{
		Managers.Combat.CombatType = TCombatType.Hunting;
		Managers.Combat.targetID = user_id;
		Managers.Combat.timestamp = timestamp;
		Managers.ScreenMgr.NavigateTo( TScreen.Battle );
	}
    
    void OnDestroy()
    {
        Debug.Log( "One Sec" );
    }
}
