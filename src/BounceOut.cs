using System.Collections;
using UnityEngine;

/*
* BounceOut
* -----------------------------------
* bounces the gameobject out of existence and deactivates it when complete
*/

public class BounceOut : MonoBehaviour
{
	public void bounceOut(float time)
	{
		// Inactive objects are skipped, because iTween cannot run on them and hide would never be
		// called.
		if (!this.gameObject.activeSelf)
			return;
	
		Hashtable args = new Hashtable();
		// Shrinks to half size with a bounce, then deactivates; the scale is not restored
		// afterwards.
		args.Add("scale", 0.5f * Vector3.one);
		args.Add("time", time);
		args.Add("easetype", iTween.EaseType.easeInBounce);
		args.Add("oncomplete", "hide");
		args.Add("oncompletetarget", this.gameObject);
		iTween.ScaleTo(this.gameObject, args);
	}
	
	public void hide()
	{
		this.gameObject.SetActive(false);
	}
}
