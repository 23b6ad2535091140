using System;
using UnityEngine;

/// <summary>
/// Creates a floating effect for mesh objects
/// </summary>
public class Hover : MonoBehaviour
{
	public float speed = 2f;
	public float amplitude = 1f;
	
	float timeOffset;
	
	/// <summary>
	/// A random phase in [0, π) keeps several hovering objects out of step.
	/// </summary>
	void Start()
	{
		timeOffset = UnityEngine.Random.Range(0f, (float)Math.PI);
	}

	void Update () 
	{
		// Sets local Y outright, so the object bobs between -amplitude and +amplitude around its
		// parent's origin, ignoring its starting height.
		transform.localPosition = new Vector3(
			transform.localPosition.x,
			amplitude * Mathf.Sin(speed * Time.time + timeOffset),
			transform.localPosition.z);
	}
}
