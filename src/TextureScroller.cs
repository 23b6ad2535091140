using UnityEngine;

/// <summary>
/// Scolls a texture in a given direction
/// </summary>
public class TextureScroller : MonoBehaviour 
{
	/// <summary>
	/// Offsets grow without bound; the texture repeats so the scroll continues.
	/// </summary>
	private float _xOffset = 0;
	private float _yOffset = 0;
	
	public float horScrolling = 0.5f;
	public float vertScrolling = 0.5f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Divided by 10: a value of 0.5 moves 0.05 texture widths per second.
		_xOffset += Time.deltaTime * horScrolling / 10;
		_yOffset += Time.deltaTime * vertScrolling / 10;
		
		renderer.material.mainTextureOffset = new Vector2(_xOffset, _yOffset);
	}
}
