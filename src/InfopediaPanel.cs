/*
 * Base for the infopedia's sliding panels, which move along the local x axis. JumpTo sets the
 * position at once, SlideTo tweens it with iTween under the name slideTo, and SlideComplete
 * deactivates the GameObject when the slide was a hide. Activate and Deactivate pair these moves
 * with showing and hiding, and OnCallForward asks the popup to transition to this panel.
 */
using UnityEngine;
using System.Collections;
using DorvaDex.Data;
using System.Collections.Generic;

public class InfopediaPanel : MonoBehaviour {
	[SerializeField]
	protected InfopediaPopup Popup;
	[SerializeField]
	protected SwipeGrid Grid;
	
	[SerializeField]
	protected int slideMagnitude;
	public int SlideMagnitude { get { return this.slideMagnitude; } }
	
	[SerializeField]
	protected float transitionSpeed;
	
	public virtual void Activate() {
		gameObject.SetActive(true);
		
		JumpTo(0);
	}
	
	/// <summary>
	/// The panel is placed at fromPosition before it becomes visible, then slides to 0, so it
	/// enters from that side.
	/// </summary>
	public virtual void Activate(int fromPosition) {
		JumpTo(fromPosition);
		
		gameObject.SetActive(true);
		
		this.SlideTo(0, false);
	}
	
	/// <summary>
	/// Hidden at once and parked at -SlideMagnitude.
	/// </summary>
	public virtual void Deactivate() {
		gameObject.SetActive(false);
		
		JumpTo(-SlideMagnitude);
	}
	
	/// <summary>
	/// The panel stays active during the slide; SlideComplete deactivates it when the slide ends.
	/// </summary>
	public virtual void Deactivate(int toPosition) {
		SlideTo(toPosition, true);
	}
	
	public virtual void LoadData(List<DataObject> data) {	
		this.Grid.RefreshData(data);
	}
	
	public virtual void OnCallForward() {
		this.Popup.TransitionTo(this);
	}
	
	protected virtual void JumpTo(int xVal) {
		iTween.StopByName(this.gameObject, "slideTo");
		Vector3 o = this.transform.localPosition;
		this.transform.localPosition = new Vector3(xVal, o.y, o.z);
	}
	
	protected virtual void SlideTo(int xVal, bool hideOnComplete = false) {
		// Stopping the named tween first means an earlier slide, including a hiding one, cannot
		// finish after this move and undo it.
		iTween.StopByName(this.gameObject, "slideTo");
		Debug.Log("Starting new Tween on " + this.gameObject.name 
			      + " to " + xVal + " and will " + ((hideOnComplete)?string.Empty:"NOT ") + "dissappear");
		Hashtable ht = new Hashtable();
		ht.Add("name", "slideTo");
		ht.Add("x", xVal);
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("time", this.transitionSpeed);
		ht.Add("islocal", true);
		ht.Add("oncomplete", "SlideComplete");
		ht.Add("oncompletetarget", this.gameObject);
		ht.Add("oncompleteparams", hideOnComplete);
		
		iTween.MoveTo(this.gameObject, ht);
	}
	
	protected virtual void SlideComplete(bool hideOnComplete)
	{
		Debug.Log("Completeing Tween on " + this.gameObject.name + " and is " + ((hideOnComplete)?"NOT ":string.Empty) + "shown");
		if (hideOnComplete) {
			this.gameObject.SetActive(false);			
		}
	}
}
