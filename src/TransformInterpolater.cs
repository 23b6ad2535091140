/*
 * Places this object between two anchors: t = 0 at anchorA, 1 at anchorB, 0.5 halfway, with Lerp
 * clamping t to 0 to 1.
 */
using UnityEngine;

public class TransformInterpolater : MonoBehaviour
{
	//	VARIABLES
	[SerializeField]
	private Transform anchorA;
	[SerializeField]
	private Transform anchorB;

	//	GENERAL
	public void InterpolatePosition(float t)
	{
		transform.position = Vector3.Lerp(anchorA.position, anchorB.position, t);
	}
}
