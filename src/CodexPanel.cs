/*
 * Base component for codex panels, with empty virtual show and hide hooks that subclasses can
 * override.
 */
using UnityEngine;

public class CodexPanel : MonoBehaviour {

	public CodexPanel() {}

	public virtual void showPanel()
	{
	}

	public virtual void hidePanel()
	{
	}
}
