/*
 * Wraps the tk2dTextMesh on the same object, fetched in Awake, and sets its text, wrapping it to
 * TextWidth first when WordWrap is on. The character width passed to ScreenUtil.FormatToWidth is
 * the font's widest character times the mesh's x scale. SetText does nothing before Awake has
 * found the mesh.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/Text Label")]
[RequireComponent(typeof(tk2dTextMesh))]
public class TextLabel : MonoBehaviour
{
	//	VARIABLES
	protected tk2dTextMesh _textSlot;
	
	public bool WordWrap = true;
	public int TextWidth = 300;
	
	//	ACCESSORS
	public string text
	{
		get
		{
			return _textSlot != null? _textSlot.text: string.Empty;
		}
	}

	//	GENERAL
	protected virtual void Awake()
	{
		_textSlot = GetComponent<tk2dTextMesh>();
	}

	protected virtual void Start() {}

	protected virtual void Update() {}

	//	FORMATTING
	protected virtual string FormatToWidth(string text)
	{
		if (!WordWrap) return text;

		var charWidth = _textSlot.font.largestWidth * _textSlot.scale.x;
		return ScreenUtil.FormatToWidth(text, charWidth, TextWidth);
	}
	//	PUBLIC
	public virtual void SetText(string text)
	{
		if (_textSlot == null)
		{
			return;
		}
		_textSlot.text = FormatToWidth(text);
	}
}
