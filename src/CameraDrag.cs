using UnityEngine;
using System.Collections;

/// <summary>
/// Drags the object across world X/Z while the mouse is held. The total offset is clamped to ±maxX
/// and ±maxY. After snapDelay seconds without movement it tweens back to the local origin.
/// </summary>
public class CameraDrag : MonoBehaviour 
{
	public float dragSpeed = 2f;	
	public int maxX = 200;
	public int maxY = 100;
	
	public float snapDelay = 4f;
	public float snapTime = 1f;
	private Vector3 dragOrigin;
	private bool hasMoved = false;
	
	private float xChange = 0;
	private float yChange = 0;
	private float snapTimeLeft;

	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A new press records the origin and resets the snap countdown without moving this
			// frame.
			dragOrigin = Input.mousePosition;
			hasMoved = true;
			snapTimeLeft = snapDelay;
			return;
		}
		if (!Input.GetMouseButton(0) && !hasMoved) return;
		 
		// The mouse delta is converted to viewport units, so the drag speed does not depend on
		// resolution. A released button moves nothing, so the idle countdown below runs.
		Vector3 pos = Input.GetMouseButton(0) ? Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin) : Vector3.zero;
		float nx = pos.x*dragSpeed;
		float ny = pos.y*dragSpeed;
		
		//check range
		if (xChange+nx > maxX)
		{
			// The step is clamped so the running total stays within ±maxX.
			nx = (maxX - xChange);
		}
		else if (xChange+nx < (0 - maxX))
		{
			nx = 0 - (maxX + xChange);
		}
		
		if (yChange+ny > maxY)
		{
			ny = (maxY - yChange);
		}
		else if (yChange+ny < (0 - maxY))
		{
			ny = 0 - (maxY + yChange);
		}

		
		// A zero step counts as idle, whether the mouse was held still, released or pinned at the
		// clamp edge.
		if (hasMoved && nx == 0 && ny == 0)
		{
			if (snapTimeLeft>0 )
				snapTimeLeft -= Time.deltaTime;

			if (snapTimeLeft <= 0f)
			{
				Hashtable HT = new Hashtable ();
				HT.Add ("position", Vector3.zero);
				HT.Add ("islocal", true);
				HT.Add ("time", snapTime);
				HT.Add ("oncompletetarget",gameObject);
				HT.Add ("oncomplete", "onCompleteSnap");
				iTween.MoveTo (gameObject, HT);
			
				return;
			}
		}
		xChange += nx;
		yChange += ny;
		// Screen Y maps to world Z.
		Vector3 diff = new Vector3 (nx, 0, ny);
		dragOrigin = Input.mousePosition;
		
		// Any snap tween still running is cancelled so the drag wins.
		iTween.Stop(gameObject);
		transform.Translate (diff, Space.World);
		hasMoved = true;
	}
	
	/// <summary>
	/// Clears the counters, since the object is back at its origin.
	/// </summary>
	public void onCompleteSnap()
	{
		hasMoved = false;
		snapTimeLeft = 0;
		xChange = 0;
		yChange = 0;
	}
}
