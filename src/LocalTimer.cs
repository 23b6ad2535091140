using UnityEngine;

public class LocalTimer : MonoBehaviour {
	public float Interval = 1;
 
	public string NotifyMethod;
 
	public bool RunOnce;
	private bool _isRunning;
 
	//this variable keeps track of the last time we've sent the notify message, so we know if an interval has passed
	private float _lastNotify;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		//abort if the timer is not running
		if (!_isRunning)
			return;
					
		//if the interval of seconds has passed ...
		if (Time.time - _lastNotify >= Interval) {

			//reset the timer
			_lastNotify = Time.time;
					
			//send the message to owner game object
			gameObject.SendMessage(NotifyMethod);

			// With RunOnce the component removes itself after the first notify, so StartTimer
			// cannot rearm it later.
			if (RunOnce) {
				_isRunning = false;
				Destroy(this);
			}
		}
	}

	/// <summary>
	/// Starting counts the first interval from now, so the first notify comes one full Interval
	/// later.
	/// </summary>
	public void StartTimer(){
		_lastNotify = Time.time;
		_isRunning = true;
	}

	public void PauseTimer(){
		_isRunning = false;
	}

	/// <summary>
	/// Resume keeps the old _lastNotify, so if a full interval passed during the pause the notify
	/// fires on the next frame.
	/// </summary>
	public void ResumeTimer(){
		_isRunning = true;
	}

	public void StopTimer(){
		_isRunning = false;
	}
}
