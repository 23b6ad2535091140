// Stand-in for TBDragOrbit (FingerGestures' orbit camera script): setCameraPosition puts its object where the given transform is.
using UnityEngine;

public class TBDragOrbit : MonoBehaviour
{
	public void setCameraPosition(Transform target)
	{
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
