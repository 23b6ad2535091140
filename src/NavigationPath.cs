/*
 * Greedy waypoint navigation over a serialized list of NavigationPoint nodes. Each position is
 * first snapped to its nearest node, then each step moves to the connection closest to the goal
 * node by squared distance. PathTo builds a node list this way, and the Vector3 overload of
 * NextStep returns only the next node's position. Nothing is searched or undone, so a dead end
 * cuts the route short.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationPath : MonoBehaviour {

	[SerializeField]
	private List<NavigationPoint> Points;

	public NavigationPath() {}

	public List<NavigationPoint>  PathTo(Vector3 current, Vector3 target)
	{
		List<NavigationPoint> waypoints = new List<NavigationPoint>();
		// An empty Points list gives an empty path.
		if(Points.Count <= 0)
		{
			return waypoints;
		}
		//step 1 find the closest navigation points for current and target
		NavigationPoint currentPoint = null;
		NavigationPoint goalPoint = null;
		float closestCurrent = float.MaxValue;
		float closestGoal = float.MaxValue;
		// One pass finds both nearest nodes, using localPosition here while the node NextStep
		// compares world positions through Location. Ties keep the earlier point, because only a
		// strictly smaller distance replaces the best.
		foreach(var point in Points)
		{
			float distance = (point.transform.localPosition - current).sqrMagnitude;
			if(distance < closestCurrent)
			{
				closestCurrent = distance;
				currentPoint = point;
			}
			distance = (point.transform.localPosition - target).sqrMagnitude;
			if(distance < closestGoal)
			{
				closestGoal = distance;
				goalPoint = point;
			}
		}

		if(currentPoint == null || goalPoint == null)
		{
			return waypoints;
		}
		
		// The start node is always added. Each step must land strictly closer to the goal, so no
		// node repeats, and the loop ends at the goal or when NextStep returns null.
		do
		{
			waypoints.Add(currentPoint);
			currentPoint = NextStep(currentPoint, goalPoint);
		}while(currentPoint != null && currentPoint != goalPoint);
		// The goal is added only when it was reached, so a walk that stalls returns a partial
		// path. When the start node is the goal, NextStep returns null and the path is just that
		// one node.
		if(currentPoint == goalPoint)
		{
			waypoints.Add(goalPoint);
		}

		return waypoints;
	}

	public NavigationPoint NextStep(NavigationPoint current, NavigationPoint target)
	{
		
		if(Points.Count <= 0)
		{
			return null;
		}
		if(current == null || target == null)
		{
			return null;
		}
		NavigationPoint closest = null;
		// The current node's own distance is the starting bar, so only connections strictly closer
		// to the target count. Null means none improved, which includes the case where current is
		// the target.
		float closestDistance = (current.Location - target.Location).sqrMagnitude;
		foreach(var point in current.Connections)
		{
			float distance = (point.Location - target.Location).sqrMagnitude;
			if(distance < closestDistance)
			{
				closestDistance = distance;
				closest = point;
			}
		}

		return closest;
	}

	/// <summary>
	/// Unlike the node overload, this returns the connection closest to the goal even when it is
	/// farther than the current node. It returns Vector3.zero for no points, no nodes or no
	/// connections.
	/// </summary>
	public Vector3 NextStep(Vector3 current, Vector3 target)
	{
		if(Points.Count <= 0)
		{
			return Vector3.zero;
		}
		NavigationPoint currentPoint = null;
		NavigationPoint goalPoint = null;
		float closestCurrent = float.MaxValue;
		float closestGoal = float.MaxValue;
		foreach(var point in Points)
		{
			float distance = (point.transform.position - current).sqrMagnitude;
			if(distance < closestCurrent)
			{
				closestCurrent = distance;
				currentPoint = point;
			}
			distance = (point.transform.position - target).sqrMagnitude;
			if(distance < closestGoal)
			{
				closestGoal = distance;
				goalPoint = point;
			}
		}
		if(currentPoint == null || goalPoint == null)
		{
			return Vector3.zero;
		}
		// Already at the goal node, so its position is returned directly.
		if(currentPoint == goalPoint)
		{
			return goalPoint.transform.position;
		}
		//step 2 find closest connection to goal
		NavigationPoint nextPoint = null;
		float closestNextCurrent = float.MaxValue;
		foreach(var point in currentPoint.Connections)
		{
			float distance = (point.transform.position - goalPoint.transform.position).sqrMagnitude;
			if(distance < closestNextCurrent)
			{
				closestNextCurrent = distance;
				nextPoint = point;
			}
		}
		if(nextPoint == null)
		{
			return Vector3.zero;
		}

		return nextPoint.transform.position;
	}
}
