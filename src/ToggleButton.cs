/*
 * Turns the tk2dButton on the same object off and on, holding its target object while off and
 * giving it back when turned on. Calls that repeat the current state do nothing, so a stored
 * target is not overwritten.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{	
	//	VARIABLES
	protected GameObject storedTarget;

	public void setButtonEnabled(bool enabled)
	{
		var button = GetComponent<tk2dButton>();
		if (button == null)
		{
			return;
		}
		if (!enabled && button.enabled)
		{
			Debug.Log("Disabling button " + name);
			button.enabled = false;
			// Clear and store target
			if (button.targetObject != null)
			{
				storedTarget = button.targetObject;
				button.targetObject = null;
			}

			// Return button sprite
			button.transform.localScale = Vector3.one;
		}
		else if (enabled && !button.enabled)
		{
			Debug.Log("Enabling button " + name);
			button.enabled = true;
			// Restore target
			if (storedTarget != null)
			{
				button.targetObject = storedTarget;
				storedTarget = null;
			}
		}
	}
}
