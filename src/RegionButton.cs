/*
 * Stores a map region's ID, name, state and battle marker; state starts dark. The centre comes
 * from the mesh's world-space bounds.
 */
using UnityEngine;

public class RegionButton : MonoBehaviour
{
	public int regionID;	
	public string regionName;
	public int state;
	public BattleData marker;
	
	public const int STATE_DARK = 0;	
	public const int STATE_DANGER = 1;
	public const int STATE_SAFE = 2;
	
	public RegionButton()
	{
		state = STATE_DARK;
	}
	
	public Vector3 getCenter()
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		return mr.bounds.center;		
	}
	
	public void setMaterial(Material material)
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.material = material;
	}
}
