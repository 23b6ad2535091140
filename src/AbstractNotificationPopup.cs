using System.Collections;
using UnityEngine;

/// <summary>
/// A view that GameNotifications shows its notices in, one at a time.
/// </summary>
public class AbstractNotificationPopup : MonoBehaviour
{
	public float DisplayTime = 3f;

	/// <summary>
	/// Runs while the notice is shown; the next notice waits until it ends.
	/// </summary>
	public virtual IEnumerator Show(GameNotification notification)
	{
		yield return new WaitForSeconds(DisplayTime);
	}

	public virtual bool IsShowable(GameNotification notification)
	{
		return true;
	}
}
