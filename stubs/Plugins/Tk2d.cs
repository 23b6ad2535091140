// Stand-in for 2D Toolkit (tk2d): sprite, text mesh, button and camera components that keep what is set on them and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { MiddleCenter, UpperCenter }

	private static readonly List<string> _spriteNames = new List<string> { "" };

	public int spriteId { get; set; }
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	/// <summary>
	/// Never set, so always null here, unlike tk2d.
	/// </summary>
	public tk2dSpriteCollectionData Collection { get; }
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { name = spriteId >= 0 && spriteId < _spriteNames.Count ? _spriteNames[spriteId] : "" }; }
	}

	/// <summary>
	/// Any unknown name is appended to one list shared by all sprites, so every name gets an id;
	/// tk2d looks names up in the sprite's own collection.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (!_spriteNames.Contains(name))
		{
			_spriteNames.Add(name);
		}
		return _spriteNames.IndexOf(name);
	}

	public bool SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
		return true;
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	/// <summary>
	/// Empty bounds at the origin, unlike tk2d's mesh bounds.
	/// </summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, Vector3.zero);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public float borderTop;
	public float borderBottom;
	public float borderLeft;
	public float borderRight;

	public Vector2 dimensions { get; set; } = new Vector2(50, 50);

	public void Build()
	{
	}

	public void ForceBuild()
	{
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

/// <summary>
/// A fixed-width font: every character is a square of largestWidth.
/// </summary>
public class tk2dFontData
{
	public float largestWidth = 10f;
}

public class tk2dTextMesh : MonoBehaviour
{
	private static readonly tk2dFontData _font = new tk2dFontData();

	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public TextAnchor anchor { get; set; }
	public int maxChars { get; set; } = 16;
	public tk2dFontData font { get { return _font; } }

	public void Commit()
	{
	}

	public Vector2 GetMeshDimensionsForString(string str)
	{
		string[] lines = str.Split('\n');
		int longest = 0;
		foreach (string line in lines)
		{
			longest = Mathf.Max(longest, line.Length);
		}
		return new Vector2(longest * font.largestWidth * scale.x, lines.Length * font.largestWidth * scale.y);
	}

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		Vector2 size = GetMeshDimensionsForString(str);
		return new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0));
	}
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	public float targetScale = 1.1f;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;

	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
	public Rect ScreenExtents { get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); } }
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public Camera AnchorCamera { get; set; }
	public Vector2 AnchorOffsetPixels { get; set; }
	public tk2dBaseSprite.Anchor AnchorPoint { get; set; }
}

public class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}
