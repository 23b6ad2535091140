/*
 * Post-combat reward panel with gold and SP labels, an item grid and a level XP bar. Refresh hides
 * the slots, then shows each one again only when its value is positive. updateLevel redraws the XP
 * bar measured from BaseXP. The level field remembers the last level drawn, so a level-up resets
 * the bar before it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Combat/Reward Display")]
public class RewardDisplay : MonoBehaviour {

	public RewardLabel GoldTextSlot;
	public RewardLabel SPTextSlot;
	public ProgressBar LevelBar;
	public tk2dTextMesh LevelLabel;

	public ItemGrid itemGrid;

	protected int level;

	void Start () {
		updateLevel();
	}
	
	void Update () {
	
	}

	public  void init()
	{
		updateLevel();
	}

    public void HideAll()
    {
      GoldTextSlot.gameObject.SetActive(false);
      SPTextSlot.gameObject.SetActive(false);
	  LevelBar.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Shorter overload that passes zero for the ratings and SP, so the SP slot stays hidden.
    /// </summary>
    public void Refresh(List<int> cards, int gold, List<ServiceItemData> items)
    {
		Refresh(cards, gold, 0, 0, 0, items);
    }

	protected void updateLevel()
	{
		int nextXP = Managers.Player.NextXP - Managers.Player.BaseXP;
		int curXP = Managers.Player.XP - Managers.Player.BaseXP;

		// When NextXP is not above BaseXP, the bar is hidden and the level label is not updated.
		if(nextXP <= 0)
		{
			LevelBar.gameObject.SetActive(false);
			return;
		}
		else if(Managers.Player.Level > level)
		{
			LevelBar.SetAnimation(false);
			LevelBar.SetValue(0, nextXP);
		}
		level = Managers.Player.Level;

		LevelBar.gameObject.SetActive(true);
		LevelBar.SetAnimation(true);
		LevelBar.SetValue(curXP, nextXP);
		LevelBar.SetText("" + curXP + " / " + nextXP);
        
		LevelLabel.text = "Level " + Managers.Player.Level;
	}

	public void Refresh(List<int> cards, int gold, int arenaRating, int trophyRating, int sp, List<ServiceItemData> items)
	{
      HideAll();

		SetRewardSlot(GoldTextSlot, null, gold);
		if(items != null && items.Count > 0)
		{
			itemGrid.loadItems(items);
			itemGrid.gameObject.SetActive(true);
		}
		else
		{
			itemGrid.gameObject.SetActive(false);
		}
		updateLevel();
		SetRewardSlot(SPTextSlot, null, sp);
	}

	private void SetRewardSlot(RewardLabel textSlot, string iconSpriteName, int rewardValue)
	{
		if (textSlot != null)
		{
			// Zero or negative rewards hide the slot, and a null slot is skipped.
			if (rewardValue > 0)
			{
				textSlot.gameObject.SetActive(true);
				textSlot.setValue(rewardValue);
			}
			else
			{
				textSlot.gameObject.SetActive(false);
			}
		}
	}


}
