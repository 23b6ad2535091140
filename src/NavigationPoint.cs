/*
 * Graph node used by NavigationPath, holding its outgoing connections and exposing its world
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationPoint : MonoBehaviour {

	public NavigationPoint() {}

	[SerializeField]
	public List<NavigationPoint> Connections;

	public Vector3 Location { get { return transform.position; } }
}
