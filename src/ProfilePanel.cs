/*
 * Fills the profile panel each time it is enabled with the player's name, level and XP progress
 * within the current level, measured from BaseXP.
 */
using UnityEngine;
using Tyrant.Data;

public class ProfilePanel : CodexPanel {

	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public ProgressBar xpBar;

	public void OnEnable()
	{
		// Example: with XP 150, BaseXP 100 and NextXP 300, the bar shows 50 / 200.
		int curXP = Managers.Player.XP - Managers.Player.BaseXP;
		int nextXP = Managers.Player.NextXP - Managers.Player.BaseXP;

		nameLabel.text = "" + Managers.Player.PlayerName;
		levelLabel.text = "Level " + Managers.Player.Level;

		xpBar.SetValue(0, 1);
		xpBar.SetValue(curXP, nextXP);

		xpBar.SetText(curXP + " / " + nextXP);

	}

}
