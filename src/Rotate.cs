using UnityEngine;

/// <summary>
/// Constantly rotates a game object at a specified speed
/// </summary>
public class Rotate : MonoBehaviour 
{
	/// <summary>
	/// Degrees per second about the world up axis; negative spins the other way.
	/// </summary>
	public float speed = -10;
	
	protected bool rotating = true;
	
	/// <summary>
	/// Pauses or resumes the spin without disabling the component.
	/// </summary>
	public void setEnabled(bool rotating)
	{
		this.rotating = rotating;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(rotating)
			this.gameObject.transform.Rotate(Vector3.up, speed * Time.deltaTime);
	}
}
