/*
 * Moves an object up 768 units into place when it is enabled, keeping its active direct children
 * hidden until the move ends. Disappear sinks it back down and then runs a callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/UI/Scale In")]
public class ScaleIn : MonoBehaviour
{
	public float minScale = 0.03f;
	public float scaleSpeed = 0.1f;

	protected List<GameObject> _childrenToShow;

	/// <summary>
	/// Children are listed before they are hidden, so only those active now are shown again later.
	/// </summary>
	void OnEnable()
	{
		ListChildrenToShow();
		ShowListedChildren(false);

		DoAnimationShow();
	}

	/// <summary>
	/// Stopping tweens and showing the children again means an interrupted animation leaves no
	/// child hidden.
	/// </summary>
	void OnDisable()
	{
		iTween.Stop (gameObject);
		ShowListedChildren(true);
	}

	public delegate void CallbackPopup ();
	
	public virtual void Disappear(CallbackPopup callback)
	{
		DoAnimationHide(callback);
	}

	protected void ListChildrenToShow()
	{
		_childrenToShow = new List<GameObject>();
		foreach (Transform trans in transform)
		{
			GameObject go = trans.gameObject;
			if (go.activeSelf)
			{
				_childrenToShow.Add(go);
			}
		}
	}

	protected void ShowListedChildren(bool show)
	{
		foreach (GameObject go in _childrenToShow)
		{
			go.SetActive(show);
		}
	}

	protected virtual void DoAnimationShow()
	{
		Vector3 tempPos = transform.position;
		transform.position = new Vector3 (tempPos.x, tempPos.y - 768, tempPos.z);

		// The object is dropped by 768 and tweened back to where it was over 0.1 seconds.
		iTween.MoveTo (gameObject, iTween.Hash("position", tempPos, "time", 0.1f, "oncomplete", "ShowComplete"));
	}
	

	protected virtual void ShowComplete()
	{
		ShowListedChildren(true);
	}
	

	/// <summary>
	/// This moves the popup down, then HideComplete calls the callback, so Popup.CloseButtonTapped
	/// closes once the move ends.
	/// </summary>
	protected virtual void DoAnimationHide(CallbackPopup callback)
	{
		Vector3 tempPos = transform.position;
		Vector3 bottomPos = new Vector3 (tempPos.x, tempPos.y - 768, tempPos.z);

		iTween.MoveTo (gameObject, iTween.Hash("position", bottomPos, "time", 0.1f, "oncomplete", "HideComplete", "oncompleteparams", callback));
	}
	

	/// <summary>
	/// iTween passes in the callback that was stored as oncompleteparams.
	/// </summary>
	protected virtual void HideComplete(CallbackPopup callback)
	{
		callback();
	}
}
