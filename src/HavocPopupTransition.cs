using UnityEngine;
using System.Collections;

public class HavocPopupTransition : PopupTransition {
	//--------------------------------------------------------------------------
	public float minScale = 0.03f;
	public float transitionSpeed = 0.2f;
	
	//--------------------------------------------------------------------------
  	public override void show () {
  		// Show starts the panel 768 units below its resting position and eases it back up. Unstack
  		// starts it 768 above instead.
  		DoAnimationShow(-768);
  	}
  	
  	//--------------------------------------------------------------------------
  	public override void unstack () {
  		DoAnimationShow(768);
  	}
  	
  	//--------------------------------------------------------------------------
  	public override void hide () {
  		iTween.Stop(this.gameObject);
  		// A show still moving never completes now, so its ShowComplete runs here and the anchor
  		// puts the panel back. Hide moves the panel 768 units down, and stack moves it up. The
  		// GameObject is deactivated once the move completes.
  		ShowComplete();
  		DoAnimationHide(-768);
  	}
 
 	//--------------------------------------------------------------------------
 	public override void stack () {
 		iTween.Stop(this.gameObject);
  		ShowComplete();
  		DoAnimationHide(768);
 	}
  	
	//--------------------------------------------------------------------------
	protected virtual void DoAnimationShow (int height) {
		// We need to disable the camera anchor on the panel otherwise the y will get restored automatically
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		// The anchor must stay disabled until ShowComplete runs, or it would snap the panel back
		// during the move.
		if(anchor != null) anchor.enabled = false;
		
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, pos.y + height, pos.z);
		Hashtable ht = new Hashtable();
		// The target is the position before the offset, so the panel comes to rest exactly where
		// it was.
		ht.Add("position", pos);
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("time", transitionSpeed);
		ht.Add("oncomplete", "ShowComplete");
		// The completion callbacks are found by name on this GameObject, so renaming ShowComplete
		// or HideComplete silently stops them.
		ht.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, ht);
	}
	
	//--------------------------------------------------------------------------
	protected virtual void ShowComplete () {
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor != null) anchor.enabled = true;
	}
	
	//--------------------------------------------------------------------------
	protected virtual void DoAnimationHide (int height) {
		Vector3 pos = transform.position;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", new Vector3(pos.x, pos.y + height, pos.z));
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("time", transitionSpeed);
		ht.Add("oncomplete", "HideComplete");
		ht.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, ht);
	}
	
	//--------------------------------------------------------------------------
	protected virtual void HideComplete () {
		this.gameObject.SetActive(false);
	}
}
