/*
 * Stretches a lane mesh from center to targetX: center.x 100 and targetX 420 give an x-scale of
 * 0.5 and 6 texture repeats, and put the marker 320 units right. The texture scroll only advances
 * when setPointer runs.
 */
using UnityEngine;

public class LanePointer : MonoBehaviour {
	public Material laneMaterial;
	public Transform mesh;
	public Transform target;
	
	public void setPointer(Vector3 center, float targetX)
	{
		float laneWidth = 12f;
		float xExtent = -(center.x - targetX)/640f;

		float textureWidth = Mathf.Abs(xExtent)*laneWidth;
		mesh.localScale = new Vector3(xExtent, 1f, 1f);
		laneMaterial.mainTextureScale = new Vector2(textureWidth, 1f);
		
		transform.position = center;
		float offset = Mathf.Repeat(Time.time, 1f);
		laneMaterial.mainTextureOffset = new Vector2(offset, 1f);
		target.localPosition = new Vector3(targetX - center.x, 0f, 0f);
	}
}
