/*
 * Shows startup progress: each INIT_PROGRESS message reactivates the bar and sets it to that value
 * out of 100, and a value below the previous one is logged.
 */
using UnityEngine;

public class InitProgressBar : MonoBehaviour {
	public ProgressBar progress;
	
	private int lastVal;
	
	void Awake () {
		progress.SetValue(0, 100);
		Messenger<int>.AddListener("INIT_PROGRESS", onInitUpdate);
	}
	
	void OnDestroy () 
	{
		Messenger<int>.RemoveListener("INIT_PROGRESS", onInitUpdate);	
	}
	
	public void onInitUpdate (int val) {
		if (val < lastVal) {
			Debug.Log("Init value = " + val);
		}
		lastVal = val;
		gameObject.SetActive(true);
		progress.SetValue(val, 100);
	}
}
