/*
 * Clamps this object's x and y position into the min/max box every frame, and refresh applies the
 * same clamp at once.
 */
using UnityEngine;

public class BoundConstraint : MonoBehaviour
{
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;



	#region Methods

	public void refresh()
	{
		Update();
	}


	#region Unity Methods

	void Update()
	{
		float x = Mathf.Clamp(transform.position.x, minX, maxX);
		float y = Mathf.Clamp(transform.position.y, minY, maxY);

		// The z coordinate is kept as it is, so only the planar position is bounded.
		transform.position = new Vector3(x, y, transform.position.z);
	}
	#endregion


	#endregion
}
