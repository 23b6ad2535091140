/*
 * Wraps a serialized Camera and runs battle effects on it: a position shake driven from Update,
 * and iTween value tweens for look-at, zoom and Time.timeScale that call back into this component
 * by method name. Each effect has its own busy flag, so a second request of the same kind is
 * ignored until the running one ends, while different kinds may overlap. Rect, size and zoom
 * changes are copied to the cameras under _camera so layered cameras stay matched.
 */
using UnityEngine;
using System.Collections;

public class BattleCamera : UnityEngine.MonoBehaviour {
	
	[SerializeField] private Camera _camera;
    /// <summary>
    /// Marked obsolete with the error flag set, so any use of this member, which hides
    /// Component.camera, fails to compile and callers must go through the wrappers around _camera.
    /// </summary>
    [System.Obsolete("Direct access to camera is forbidden. Use SetXXX() methods instead", true)]
    public new Camera camera { get; set; }

    public Rect rect {
        get {
            return _camera.rect;
        }
        set {
            _camera.rect = value;
            // GetComponentsInChildren also returns _camera's own component and, by default, only
            // active children.
            foreach (Camera cam in _camera.GetComponentsInChildren<Camera>()) {
                cam.rect = value;
            }
        }
    }
    
    bool zooming = false;
    bool shaking = false;
    bool isTimewarp = false;
    bool isTargeting = false;

    float shakeAmount;
    float shakeTotal;
    float duration;
    float turnSpeed = 1.0f;

    Vector3 startPos;
    Vector3 target;

    public float orthographicSize {
        get {
            return _camera.orthographicSize;
        }
        set {
            _camera.orthographicSize = value;
            foreach (Camera cam in _camera.GetComponentsInChildren<Camera>()) {
                cam.orthographicSize = value;
            }
        }
    }

    public float pixelWidth { 
        get {
            return _camera.pixelWidth;
        }
    }

    public float pixelHeight { 
        get {
            return _camera.pixelHeight;
        }
    }

    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
        return _camera.ScreenToWorldPoint(point);
    }

	/// <summary>
	/// Captures startPos at the call, so the shake is centred on where the object was then; a call
	/// during a running shake is dropped. Example: amount 0.5 and duration 2 leave an amplitude of
	/// 0.25 after one second.
	/// </summary>
	public void shake(float amount, float duration)
	{
		if (shaking) return;
		shaking = true;		
		shakeAmount = amount;
		this.duration = duration;
		// Decay per second is amount/duration, so the shake lasts duration seconds.
		shakeTotal = shakeAmount;
		startPos= transform.position;
	}
	
	void Update ()
	{
		if (shaking)
		{
			// The camera jitters around startPos and goes back there when shaking ends.
			transform.position = startPos + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount),0);
			// Uses scaled deltaTime, so a timewarp that lowers Time.timeScale also stretches the
			// shake.
			shakeAmount -= (shakeTotal / duration)*Time.deltaTime;

			if (shakeAmount<= 0)
			{
				shaking = false;
				transform.position = startPos;
			}
		}
	}
	
	public void lookat(Transform trans, float duration)
	{
	    if (isTargeting) return;

	    isTargeting = true;
		// A point one unit ahead along the current forward direction, used as the start of the
		// look tween.
		Vector3 lookAtPos = _camera.transform.forward + _camera.transform.position;
		target = trans.position;

        // Turns the camera part of the way toward the target at once, by a fraction of deltaTime
        // times turnSpeed, before the tween takes over.
        Vector3 lookPos = Vector3.Lerp(lookAtPos, target, (Time.deltaTime * turnSpeed));
        _camera.transform.LookAt(lookPos,Vector3.up);
		
		Hashtable HT = new Hashtable ();
		HT.Add ("time", duration);
		HT.Add ("from", lookAtPos);
		HT.Add ("to", target);
		// iTween calls updatelookat with each interpolated point and finishedlookat at the end,
		// which clears isTargeting; the target position is read once above, so later movement of
		// trans is not followed.
		HT.Add ("onupdate", "updatelookat");
		HT.Add ("onupdatetarget", gameObject);
		HT.Add ("oncomplete", "finishedlookat");
		HT.Add ("oncompletetarget", gameObject);
		
		iTween.ValueTo (gameObject, HT);
	}
	
	private void updatelookat(Vector3 look)
	{
		_camera.transform.LookAt(look);
	}
	
	private void finishedlookat()
	{
        isTargeting = false;

    }
	
	public void zoom (float amount, float duration, bool isPerspective = false)
	{
        if (zooming) return;
        zooming = true;

        Hashtable HT = new Hashtable();
        HT.Add("time", duration);

        // Chooses which property is tweened: amount is a field of view in perspective mode and an
        // orthographic size otherwise, and the matching update method writes it to _camera and its
        // child cameras.
        if (isPerspective) {
            HT.Add("from", _camera.fieldOfView);
            HT.Add("onupdate", "updateZoomPerp");
        } else {
            HT.Add("from", _camera.orthographicSize);
            HT.Add("onupdate", "updateZoomOrtho");
        }

        HT.Add("to", amount);
        HT.Add("onupdatetarget", gameObject);
        HT.Add("oncomplete", "finishZoom");
        HT.Add("oncompletetarget", gameObject);
		
		iTween.ValueTo(gameObject, HT);
	}
	
	public void updateZoomPerp(float val)
	{
        _camera.fieldOfView = val;

        foreach (Camera childCamera in _camera.GetComponentsInChildren<Camera>()) {
            childCamera.fieldOfView = val;
        }
	}

    public void updateZoomOrtho(float val)
    {
        _camera.orthographicSize = val;

        foreach (Camera childCamera in _camera.GetComponentsInChildren<Camera>()) {
            childCamera.orthographicSize = val;
        }
    }

    public void finishZoom() {
        zooming = false;
    }
	
	public void timewarp (float amount, float duration)
	{
        if (isTimewarp) return;
	    isTimewarp = true;
	    	    
	    Hashtable HT = new Hashtable ();
		HT.Add ("time", duration);
		// Starts from the current time scale, so successive timewarps chain from wherever the last
		// one ended; finishTimewarp clears the flag so the next call can run.
		HT.Add ("from", Time.timeScale);
		HT.Add ("to", amount);
		HT.Add ("onupdate", "updateTimewarp");
		HT.Add ("onupdatetarget", gameObject);
		HT.Add ("oncomplete", "finishTimewarp");
		HT.Add ("oncompletetarget", gameObject);
		
		iTween.ValueTo (gameObject, HT);	
	}
	
	public void updateTimewarp (float val)
	{
		Time.timeScale = val;
	}

    public void finishTimewarp () {
        isTimewarp = false;
    }
}
