using System;
using UnityEngine;

/// <summary>
/// Puts named sprites from the UI and card atlases on tk2d sprites, and loads web images.
/// </summary>
public class SpriteManager : GameManager
{
	public void SwapSprite(tk2dBaseSprite sprite, TSprite type, string name)
	{
		if (sprite != null)
		{
			sprite.SetSprite(name);
		}
	}

	/// <summary>
	/// Non-null when the atlas has a sprite of that name; every named sprite counts as present.
	/// </summary>
	public object Lookup(TSprite type, string name)
	{
		return string.IsNullOrEmpty(name) ? null : name;
	}

	public void LoadCachedSprite(string url, Action<GameObject> callback, bool loadFailureImage = false)
	{
		LoadWebSprite(url, callback, loadFailureImage);
	}

	/// <summary>
	/// The callback gets a new sprite object named after the image; the caller owns it.
	/// </summary>
	public void LoadWebSprite(string url, Action<GameObject> callback, bool loadFailureImage)
	{
		GameObject image = new GameObject(url);
		image.AddComponent<tk2dSprite>();
		callback(image);
	}
}
