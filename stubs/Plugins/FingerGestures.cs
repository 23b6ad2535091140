// Stand-in for FingerGestures: the static touch events the game subscribes to; nothing here raises them.
using UnityEngine;

#pragma warning disable 67
public class FingerGestures
{
	public enum SwipeDirection { NONE, RIGHT, LEFT, UP, DOWN }

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void TwoFingerDragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void TwoFingerDragEndEventHandler(Vector2 fingerPos);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerTapEventHandler OnFingerTap;
	public static event FingerDragBeginEventHandler OnFingerDragBegin;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerDragEndEventHandler OnFingerDragEnd;
	public static event TapEventHandler OnTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;
	public static event TwoFingerDragMoveEventHandler OnTwoFingerDragMove;
	public static event TwoFingerDragEndEventHandler OnTwoFingerDragEnd;
}
