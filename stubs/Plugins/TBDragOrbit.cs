// Stand-in for TBDragOrbit (FingerGestures' orbit camera script): a drag turns its object around the world's up axis,
// a pinch moves it along its view; setCameraPosition puts it where the given transform is.
using UnityEngine;

public class TBDragOrbit : MonoBehaviour
{
	public float yawSensitivity = 0.2f;
	public float pinchZoomSensitivity = 0.1f;

	void OnEnable()
	{
		FingerGestures.OnDragMove += FingerGestures_OnDragMove;
		FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
	}

	void OnDisable()
	{
		FingerGestures.OnDragMove -= FingerGestures_OnDragMove;
		FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
	}

	void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta)
	{
		transform.RotateAround(Vector3.zero, Vector3.up, delta.x * yawSensitivity);
	}

	void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		transform.Translate(0, 0, delta * pinchZoomSensitivity);
	}

	public void setCameraPosition(Transform target)
	{
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
