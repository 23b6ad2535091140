/*
 * Lets one finger at a time drag a unit thumbnail onto drop targets, using the global
 * FingerGestures drag events that OnEnable subscribes to. A drag begins only if a usable
 * UnitInfoThumbnail lies under the finger. The begin handler then records where the thumbnail
 * started and which finger is dragging, and broadcasts UNIT_DRAG_STARTED. The move and end
 * handlers read that shared state: while moving, the thumbnail follows the finger and previews
 * targets, and on release it is dropped on the target under the finger and returned to its
 * starting local position.
 */
using UnityEngine;

public class UnitDragController : MonoBehaviour
{
	public Camera camera;
	public GameObject dragTargetObject;
	
	/// <summary>
	/// A non-null value marks a live drag session, and every handler checks it first; each rejected
	/// begin and every finished drag sets it back to null.
	/// </summary>
	protected UnitInfoThumbnail dragElement = null;
	protected Vector3 _startDragPos;
	protected Vector3 _startDragPosLocal;
	/// <summary>
	/// Move and end events from other fingers are ignored; the end handler resets this to -1.
	/// </summary>
	protected int _dragFingerIndex;
	/// <summary>
	/// The DragTarget that was under the finger when the drag began, if any. Hovering over it again
	/// snaps the thumbnail back to its start.
	/// </summary>
	protected DragTarget startingDragTarget;
	
	protected virtual void OnEnable()
	{
		// These are static events, so the handlers stay attached until OnDisable removes them.
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}
	
	//Clean up finger gesture subscriptions when disabled
	protected virtual void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}
	
	//Start drag on a UnitInfoThumbnail when user begins swipe gesture in unit panel
	protected void FingerGestures_OnFingerDragBegin( int fingerIndex, Vector2 fingerPos, Vector2 startPos )
	{
		//Only allow one session
		if (dragElement != null) {
			return;
		}
		dragElement = Tyrant.Utils.ScreenUtil.PickComponent<UnitInfoThumbnail>(fingerPos);

		if (dragElement == null) { //No UnitInfoThumbnail at position
		    return;
		}
		
		// A unit index of zero or less rejects the drag.
		if (dragElement.getUnitIndex() <= 0) {
			dragElement = null;
			return;
		}

		if (!dragElement.enabled) { //It is not enabled
			dragElement = null;
			return;
		}
		
		if (!dragElement.isDragAllowed()) {
			dragElement = null;
			return;
		}
		
		// On the Combat screen, an open popup blocks dragging.
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Combat && Managers.ScreenMgr.IsPopupOpen) {
			dragElement = null;
			return;
		}
		
		dragElement.onStartDrag();
		
		// This optional object is shown only for the length of a drag; the end handler hides it
		// again.
		if (dragTargetObject != null) {
			dragTargetObject.gameObject.SetActive(true);
		}
		
		startingDragTarget = Tyrant.Utils.ScreenUtil.PickComponent<DragTarget>(fingerPos);
		// Both positions are saved because the snap-back in the move handler restores both, while
		// the end handler restores only the local one.
		_startDragPos = dragElement.transform.position;
		_startDragPosLocal = dragElement.transform.localPosition;
		_dragFingerIndex = fingerIndex;

		Messenger<UnitInfoThumbnail>.Broadcast("UNIT_DRAG_STARTED", dragElement);
	}
	
	//Update drag when user moves swipe gesture over compatible region
	protected void FingerGestures_OnFingerDragMove( int fingerIndex, Vector2 fingerPos, Vector2 delta )
	{
		if (dragElement == null || fingerIndex != _dragFingerIndex) {
		    return;
		}
		
		//Check for starting location so we can return on top of the starting spot
		DragTarget startTarget = Tyrant.Utils.ScreenUtil.PickComponent<DragTarget>(fingerPos);
		if (startTarget != null && startTarget == startingDragTarget) {
			dragElement.transform.position = _startDragPos;
			dragElement.transform.localPosition = _startDragPosLocal;
			return;
		}

		Vector3 fingerWorldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);
		// The thumbnail follows the finger in x and y, and its z is set to its starting depth
		// minus 800; for example, a start z of 0 gives -800.
		dragElement.transform.position = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(fingerWorldPos.x, fingerWorldPos.y, _startDragPos.z - 800));

		// When the finger is over a target, that target gets startDrag on each move. When it is
		// not, the thumbnail's FrameSlot is shown and every DragTarget in the scene is
		// deactivated, which means a scene-wide search on each such move.
		DragTarget dTarget = Tyrant.Utils.ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
		if (dTarget) {
			dTarget.startDrag(dragElement);
		} else {
			dragElement.FrameSlot.SetActive(true);
			
			DragTarget[] dTargets = FindObjectsOfType(typeof(DragTarget)) as DragTarget[];
			foreach (DragTarget target in dTargets) {
				target.deactivate(dragElement);
			}
		}
	}
	
	//Complete drag and drop on a DragTarget on release of swipe gesture over compatible region
	protected void FingerGestures_OnFingerDragEnd( int fingerIndex, Vector2 fingerPos )
	{
		if (dragElement == null || fingerIndex != _dragFingerIndex) {
		    return;
		}
		
		// The thumbnail is dropped only when a target lies under the finger, but the session ends
		// either way.
		DragTarget dTarget = Tyrant.Utils.ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
		if (dTarget) {
			dTarget.activate(dragElement);
		}
		if (dragTargetObject != null) {
			dragTargetObject.gameObject.SetActive(false);
		}
		
		dragElement.FrameSlot.SetActive(true);
		
		_dragFingerIndex = -1;
		dragElement.onStopDrag();
		dragElement.transform.localPosition = _startDragPosLocal;
		dragElement = null;
	}
}
