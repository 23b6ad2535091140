/*
 * Codex popup that shows one child panel at a time. openPanel turns off the panel shown before,
 * turns on the new one and keeps it in currentPanel. Opening the popup starts on the profile
 * panel. The static OpenCodex then switches to the panel named by its string.
 */
using UnityEngine;

public class CodexPopupMenu : Popup {

	public ProfilePanel ProfilePanel;
	public CodexUnitPopup UnitsPanel;
	public SkillsPanel SkillsPanel;
	public GameObject RankingsPanel;

	private GameObject currentPanel = null;

	/// <summary>
	/// Set in Awake, so OpenCodex works only after an instance has awoken.
	/// </summary>
	public static CodexPopupMenu Instance { get; set; }

	protected override void Awake()
	{
		Instance = this;
		base.Awake();
	}

	public override void OpenPopup()
	{
		base.OpenPopup();

		onProfileTapped();
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
	}

	private void openPanel(GameObject panel)
	{
		if (currentPanel != null)
		{
			currentPanel.SetActive(false);
		}

		currentPanel = panel;
		panel.SetActive(true);
	}

	private void onProfileTapped()
	{
		openPanel(ProfilePanel.gameObject);
	}

	private void onUnitsTapped()
	{
		openPanel(UnitsPanel.gameObject);
	}

	private void onSkillsTapped()
	{
		openPanel(SkillsPanel.gameObject);
	}

	private void onRankingsTapped()
	{
		openPanel(RankingsPanel.gameObject);
	}

	/// <summary>
	/// An unknown name leaves the profile panel showing, because OpenPopup has already selected it.
	/// </summary>
	public static void OpenCodex(string panel)
	{
		Instance.OpenPopup();
		switch(panel)
		{
		case "Profile": Instance.onProfileTapped(); break;
		case "Skills": Instance.onSkillsTapped(); break;
		case "Rankings": Instance.onRankingsTapped(); break;
		case "Units": Instance.onUnitsTapped(); break;
		}
	}

}
