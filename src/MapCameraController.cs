/*
 * Pans and zooms the map camera from FingerGestures input. A one-finger drag moves the camera so
 * the map point under the finger follows it, and a fast release keeps gliding and then decays. A
 * pinch moves the camera along the ray through the fingers' midpoint, between two z limits, and
 * drag moves are ignored until shortly after the pinch ends. Each frame the camera also measures
 * how much map the bottom screen edge spans, relative to the span at enable time, and publishes
 * that through the static ZoomRatio and ButtonScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;

public class MapCameraController : MonoBehaviour
{
	#region Member Variables

	Vector2 startFingerPos;

	bool dragging;
	float snapTime;

	//zoom and momentum variables

	//used to normalize sprites and particle effecs across varying aspect ratios
	[SerializeField]
	private float buttonScaleNormalization = 1f;
	private static float buttonScale;
	private float initialZoomRatio = 1f;
	/// <summary>
	/// Static, so every instance writes the same value and readers go through the class properties;
	/// 1 means the same zoom as when the component was last enabled.
	/// </summary>
	private static float zoomRatio = 1f;
	/// <summary>
	/// How many recent drag moves onFingerDragEnd uses to decide on a fling and to size it.
	/// </summary>
	private int dragInputHistorySize = 10;

	private struct ScreenWorldPair
	{
		public ScreenWorldPair(Vector2 s, Vector3 w)
		{
			screen = s;
			world = w;
		}

		public Vector2 screen;
		public Vector3 world;
	}

	private Queue<ScreenWorldPair> recentDragInput = new Queue<ScreenWorldPair>();
	private float minDragMomentumTrigger = 7f;
	private Vector3 dragMomentum = Vector3.zero;
	private Vector3 velocity = Vector3.zero;
	private float maxDragMomentum;
	private float momentumDuration = .3f;
	private bool isPinching;
	private float initialPinchDistance;
	private float prevAdjustmentDistance = 0;
	private Vector3 zoomDir;
	private Vector3 initialCameraPosition = Vector3.zero;
	/// <summary>
	/// Camera world z bounds for pinch zoom; near is the larger value, since steps toward +z are
	/// checked against it.
	/// </summary>
	private float nearZoomLimit = -1100f;
	private float farZoomLimit = -2400f;

	#endregion

	#region Properties

	public static float ButtonScale {
		get { return buttonScale; }
	}

	public static float ZoomRatio {
		get { return zoomRatio; }
	}

	#endregion

	#region Lifecycle methods

	/// <summary>
	/// Stores world units per pixel along the bottom screen edge; for example, a 1600-unit span
	/// over 800 pixels gives 2. Update divides later spans by this value.
	/// </summary>
	protected virtual void OnEnable ()
	{	
		FingerGestures.OnFingerDown += onFingerDown;
		FingerGestures.OnFingerDragBegin += onFingerDragBegin;
		FingerGestures.OnFingerDragMove += onFingerDragMove;
		FingerGestures.OnFingerDragEnd += onFingerDragEnd;
		FingerGestures.OnPinchMove += onPinchMove;
		FingerGestures.OnPinchBegin += onPinchBegin;
		FingerGestures.OnPinchEnd += onPinchEnd;
		
		float d = (ScreenToMapPoint(Vector2.zero) - 
		           ScreenToMapPoint(new Vector2(camera.pixelWidth,0f))).magnitude;
		initialZoomRatio = d / camera.pixelWidth;
	}
	
	protected virtual void OnDisable ()
	{
		FingerGestures.OnFingerDown -= onFingerDown;
		FingerGestures.OnFingerDragBegin -= onFingerDragBegin;
		FingerGestures.OnFingerDragMove -= onFingerDragMove;
		FingerGestures.OnFingerDragEnd -= onFingerDragEnd;
		FingerGestures.OnPinchMove -= onPinchMove;
		FingerGestures.OnPinchBegin -= onPinchBegin;
		FingerGestures.OnPinchEnd -= onPinchEnd;
	}

	#endregion

	#region Multi-touch handling

	/// <summary>
	/// A new touch stops any fling that is still running.
	/// </summary>
	private void onFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		dragMomentum = Vector3.zero;
	}

	protected void onFingerDragBegin (int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		dragging = true;
		
		Vector3 worldPos = fingerPos.ToWorldPos();
		startFingerPos = worldPos;
	}
	
	/// <summary>
	/// Casts the point's ray against every layer up to 5000 units; on a miss hit stays at its
	/// default, so the result is Vector3.zero.
	/// </summary>
	public Vector3 ScreenToMapPoint(Vector2 screenPoint)
	{
		RaycastHit hit;
		Physics.Raycast(camera.ScreenPointToRay(screenPoint), out hit, 5000, -1);
		return hit.point;
	}
	
	/// <summary>
	/// Moves the camera opposite to the map offset between the finger's previous and current
	/// positions, so the grabbed map point stays under the finger. Only the last
	/// dragInputHistorySize moves are kept.
	/// </summary>
	protected void onFingerDragMove (int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if ( isPinching )
			return;

		Vector3 mapPointOffset = ScreenToMapPoint(fingerPos) - ScreenToMapPoint(fingerPos - delta);
		transform.Translate(-mapPointOffset);

		recentDragInput.Enqueue(new ScreenWorldPair(delta, -mapPointOffset));
		
		if (recentDragInput.Count > dragInputHistorySize)
			recentDragInput.Dequeue();
	}

	/// <summary>
	/// The world total leaves out the newest move, which seeds velocity and caps each fling step,
	/// yet it is divided by the full count. With moves w1, w2, w3, dragMomentum is (w1 + w2) / 3
	/// and each step is clamped to the length of w3. Draining the queue also empties it for the
	/// next drag.
	/// </summary>
	protected void onFingerDragEnd (int fingerIndex, Vector2 fingerPos)
	{
		dragging = false;
		
		int size = recentDragInput.Count;
		Vector2 recentScreenMovement = Vector2.zero;
		Vector3 recentWorldMovement = Vector3.zero;
		Vector3 tempWorld = Vector3.zero;
		while (recentDragInput.Count > 0)
		{
			ScreenWorldPair dragInput = recentDragInput.Dequeue();
			recentWorldMovement += tempWorld;
			recentScreenMovement += dragInput.screen;
			tempWorld = dragInput.world;
		}

		velocity = tempWorld;
		dragMomentum = recentWorldMovement / size;
		maxDragMomentum = tempWorld.magnitude;

		// A slow release, averaging under minDragMomentumTrigger pixels per move, gets no fling,
		// nor does a drag with no recorded moves.
		if (size == 0 || (recentScreenMovement / size).magnitude < minDragMomentumTrigger)
		{
			dragMomentum = Vector3.zero;
		}
	}

	/// <summary>
	/// Applies the fling and decays it toward zero over about momentumDuration seconds. With an
	/// initial 2 units per pixel and 3 now, ZoomRatio is 1.5, and with normalization 1, ButtonScale
	/// is 0.015.
	/// </summary>
	void Update ()
	{
		if (dragMomentum != Vector3.zero)
		{
			transform.Translate(Vector3.ClampMagnitude(dragMomentum, maxDragMomentum));
			dragMomentum = Vector3.SmoothDamp(dragMomentum, Vector3.zero, ref velocity, momentumDuration);
		}

		float d = (ScreenToMapPoint(Vector2.zero) - 
		           ScreenToMapPoint(new Vector2(camera.pixelWidth,0f))).magnitude;
		zoomRatio = d / camera.pixelWidth / initialZoomRatio;
		buttonScale = zoomRatio * (buttonScaleNormalization / 100);
	}
	
	protected void onPinchBegin (Vector2 fingerPos1, Vector2 fingerPos2)
	{
		isPinching = true;

		Ray ray = camera.ScreenPointToRay((fingerPos1 + fingerPos2) / 2);
		zoomDir = ray.direction.normalized;

		initialPinchDistance = prevAdjustmentDistance = Vector2.Distance(fingerPos1, fingerPos2);
		initialCameraPosition = transform.position;
	}

	/// <summary>
	/// isPinching is cleared 0.25 seconds later, so drag moves from a finger still down right after
	/// a pinch are ignored for that time.
	/// </summary>
	protected void onPinchEnd (Vector2 fingerPos1, Vector2 fingerPos2)
	{
		Invoke("DisablePinch", 0.25f);
	}

	private void DisablePinch()
	{
		isPinching = false;
	}

	/// <summary>
	/// Scales the pinch delta by 5 along zoomDir, then shortens the step so z stops at the limit;
	/// diff is the path length to the limit, which is the z gap divided by the cosine of the angle
	/// to forward. Facing +z at z -1150 with an 80-unit step straight in, diff is 50 and the step
	/// becomes 50. Zooming out at -2350, the angle is 180 and diff is -50, so zoomDir times -50
	/// lands at -2400.
	/// </summary>
	protected void onPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		Vector3 movement = zoomDir * delta * 5;

		float angle = Vector3.Angle(transform.forward, movement); // Angle between object's forward direction and direction of pinch
		float diff;

		// Check if next pinch action goes illegally far in or out
		if (movement.z > 0)
		{
			diff = (nearZoomLimit - transform.position.z) / Mathf.Cos(angle * Mathf.Deg2Rad);

			if (diff < Mathf.Sign(movement.z) * movement.magnitude)
				movement = zoomDir * diff;
		}
		else if (movement.z < 0)
		{
			diff = (transform.position.z - farZoomLimit) / Mathf.Cos(angle * Mathf.Deg2Rad);

			if (diff > Mathf.Sign(movement.z) * movement.magnitude)
				movement = zoomDir * diff;
		}

		transform.Translate(movement);
	}

	#endregion
}
