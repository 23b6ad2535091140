/*
 * Shows the player's gold, war bonds and salvage points in three labels. It refreshes them on
 * enable and on each PLAYER_DATA_UPDATED message while enabled.
 */
using UnityEngine;

/*
* CurrencyBar
* ----------------------------------
* Contains the 3 UI elements containing cash, coins, and scrap
*/

public class CurrencyBar: MonoBehaviour
{
	[SerializeField]
    private tk2dTextMesh creditsLabel;
	
	[SerializeField]
    private tk2dTextMesh vcLabel;
	
	[SerializeField]
    private tk2dTextMesh scrapLabel;
	
	void OnEnable()
	{
		// Refreshes at once, because messages sent while disabled were not heard.
		onUpdate();
		
		Messenger.AddListener("PLAYER_DATA_UPDATED", onUpdate);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", onUpdate);
	}
	
	public void onUpdate()
	{
		// Unassigned labels are skipped, so the bar can show any subset of the three values.
		if(creditsLabel != null)
		{
			creditsLabel.text = "" + Managers.Player.Gold;
		}
		
		if(vcLabel != null)
		{
			vcLabel.text = "" + Managers.Player.WarBonds;
		}
		
		if(scrapLabel != null)
		{
			scrapLabel.text = "" + Managers.Player.SalvagePoints;
		}
	}
}
