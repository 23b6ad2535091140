// Stand-in for FingerGestures: the static touch events the game subscribes to, raised by the host's touch commands.
using UnityEngine;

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

	/// <summary>
	/// As the plug-in raises each event from its own update, a handler that throws is logged and the others still run.
	/// </summary>
	static void Raise(System.Action raise)
	{
		try
		{
			raise();
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>A finger put down and lifted at one point.</summary>
	public static void RaiseTap(Vector2 pos)
	{
		// Every event here carries finger index 0, where FingerGestures reports the index of the
		// finger that actually touched.
		Raise(() => OnFingerDown?.Invoke(0, pos));
		Raise(() => OnFingerTap?.Invoke(0, pos));
		Raise(() => OnTap?.Invoke(pos));
	}

	public static void RaiseDragBegin(Vector2 pos)
	{
		Raise(() => OnFingerDown?.Invoke(0, pos));
		Raise(() => OnFingerDragBegin?.Invoke(0, pos, pos));
		Raise(() => OnDragBegin?.Invoke(pos, pos));
	}

	public static void RaiseDragMove(Vector2 pos, Vector2 delta)
	{
		Raise(() => OnFingerDragMove?.Invoke(0, pos, delta));
		Raise(() => OnDragMove?.Invoke(pos, delta));
	}

	public static void RaiseDragEnd(Vector2 pos)
	{
		Raise(() => OnFingerDragEnd?.Invoke(0, pos));
		Raise(() => OnDragEnd?.Invoke(pos));
	}

	/// <summary>Two fingers around a point move apart by delta pixels (together when negative).</summary>
	public static void RaisePinch(Vector2 center, float delta)
	{
		// Unlike the plug-in, which reports real finger positions, these are made up. For center
		// (200,100) and delta 20, the fingers begin at (150,100) and (250,100) and end at
		// (140,100) and (260,100).
		Vector2 a = center - new Vector2(50, 0), b = center + new Vector2(50, 0);
		Raise(() => OnPinchBegin?.Invoke(a, b));
		Raise(() => OnPinchMove?.Invoke(a - new Vector2(delta / 2, 0), b + new Vector2(delta / 2, 0), delta));
		Raise(() => OnPinchEnd?.Invoke(a - new Vector2(delta / 2, 0), b + new Vector2(delta / 2, 0)));
	}
}
