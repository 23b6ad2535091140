/*
 * Kicks the object back along -z by distance over a quarter of duration, returns it to its saved
 * local position over the full duration, then repeats until numTimes cycles are done; numTimes 3
 * gives three kicks. Calls made while a recoil is running are ignored.
 */
using UnityEngine;
using System.Collections;

public class RecoilEffect : MonoBehaviour {
	private Vector3 center;
	private bool recoiling;
	private float distance;
	private float duration;
	private int numTimes;
	
	public void activate(float distance, float duration, int numTimes)
	{
		if(recoiling) {
			return;
		}
		
		recoiling = true;
		
		center = transform.localPosition;
		this.distance = distance;
		this.duration = duration;
		this.numTimes = numTimes;
		
		var hash = new Hashtable();
		hash.Add("amount", new Vector3(0, 0, -distance));
		hash.Add("time", duration/4f);
		hash.Add("oncompletetarget", gameObject);
		// iTween calls deactivate, and later finish, by name on this object, so renaming either
		// method breaks the chain.
		hash.Add("oncomplete", "deactivate");
		
		iTween.MoveBy(gameObject, hash);
	}
	
	public void deactivate()
	{
		var hash = new Hashtable();
		hash.Add("position", center);
		hash.Add("islocal", true);
		hash.Add("time", duration);
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "finish");
		
		iTween.MoveTo(gameObject, hash);
	}
	
	public void finish()
	{
		recoiling = false;
		
		if(numTimes > 1) {
			activate(distance, duration, numTimes - 1);
		}
	}
}
