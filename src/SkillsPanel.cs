/*
 * Codex skills panel that reloads its skill grid every time it is enabled.
 */
using UnityEngine;

public class SkillsPanel : CodexPanel {

	public SkillsGrid skillGrid;

	public void OnEnable()
	{
		skillGrid.LoadSkills();
	}

}
