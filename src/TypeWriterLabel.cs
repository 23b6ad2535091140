/*
 * Reveals label text a few characters at a time. SetText wraps the text, clears the mesh and
 * starts typing after TypeWriterDelay seconds, and Update then adds one character per
 * TypeWriterSpeed seconds until the whole text shows. When the effect is off or the object is
 * inactive, the text is set at once.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/Type Writer Label")]
public class TypeWriterLabel : TextLabel
{
	//	VARIABLES
	public string sound;

	public bool TypeWriterEffectEnabled = true;
	public float TypeWriterDelay = 2.0f;
	public float TypeWriterSpeed = 0.01f;
	public float soundDelay = 0.5f;

	//	PRIVATE
	protected string newText = string.Empty;
	protected int totalCharacters = 0;
	protected float timeSinceUpdate = 0f;
	protected float startDelayLeft = 0;
	protected float soundDelayLeft = 0;

	protected bool _IsTyping = false;
	protected bool _CancelTyping = false;
	//	GENERAL
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		if (soundDelayLeft >= 0f)	soundDelayLeft -= Time.deltaTime;
		// Counting stops once the value is below zero, so after the delay it rests just under
		// zero.
		if (startDelayLeft >= 0f)	startDelayLeft -= Time.deltaTime;

		if (_IsTyping && !_CancelTyping && startDelayLeft <= 0)
		{
			timeSinceUpdate += Time.deltaTime;
			// Elapsed time becomes whole characters and the remainder carries over, so frame rate
			// does not change the typing speed. At 0.01 s per character, a 0.035 s frame adds 3
			// characters and keeps 0.005 s.
			var addChar = (int)Mathf.Floor(timeSinceUpdate / TypeWriterSpeed);
			timeSinceUpdate -= addChar * TypeWriterSpeed;
			totalCharacters += addChar;

			if (totalCharacters >= newText.Length)
			{
				totalCharacters = newText.Length;
				_IsTyping = false;
			}

			_textSlot.text = newText.Substring(0, totalCharacters);
		}
	}

	//	PUBLIC
	public override void SetText(string text)
	{
		if (TypeWriterEffectEnabled && gameObject.activeSelf)
		{
			newText = FormatToWidth(text);
			totalCharacters = 0;
			timeSinceUpdate = 0;
			startDelayLeft = TypeWriterDelay;
			_textSlot.text = string.Empty; 

			_IsTyping = true;
		}
		else
		{
			base.SetText(text);
		}

		_CancelTyping = false;
	}

	public void SetTextNow(string text)
	{
		// Typing stops here, so Update leaves the text set here.
		_CancelTyping = true;
		base.SetText (text);
	}

	public bool isTyping()
	{
		// Reports false once SetTextNow has stopped the typing.
		return _IsTyping && !_CancelTyping;
	}
}
