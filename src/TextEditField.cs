/*
 * Edits a text mesh through the device's on-screen keyboard. TextboxTapped opens the keyboard with
 * the current text minus the cursor. Each frame, Update mirrors the keyboard text into the field
 * and shows a blinking cursor while that text is empty.
 */
using UnityEngine;
using System;

public class TextEditField : MonoBehaviour 
{

	public int MinLength=3;
	public int MaxLength=16;
	
	public string guiName="TextInput";

	public tk2dTextMesh textField;
	
	public float CursorRate=1f;
	const string CURSOR_INDICATOR="|";
	float _lastCursor;
	string _cursorText;

	bool _keyboardWasActive;
	
	string _guiTextInput;
	TouchScreenKeyboard _keyboard;
	
	protected void Update()
	{
		if (_lastCursor + CursorRate < Time.time)
		{
			_lastCursor = Time.time;
			// Flips between the cursor and an empty string every CursorRate seconds. _cursorText
			// starts null, so the first flip makes it empty rather than the cursor.
			_cursorText = _cursorText == string.Empty? CURSOR_INDICATOR: string.Empty;
		}
		
		if (_keyboard != null && _keyboard.active)
		{
			_keyboardWasActive = true;

			if (string.IsNullOrEmpty(_keyboard.text) || _keyboard.text == CURSOR_INDICATOR)
			{
				textField.text = _cursorText;
			}
			else
			{
				textField.text = _keyboard.text;
			}
		}
		else if (_keyboardWasActive)
		{
			// Once the keyboard closes the field keeps what was typed, without the cursor.
			_keyboardWasActive = false;
			textField.text = _keyboard.text.Replace(CURSOR_INDICATOR, string.Empty);
		}
	}

	void OnGUI()
	{
	}

	public void TextboxTapped()
	{
		_keyboard = TouchScreenKeyboard.Open(textField.text.Replace(CURSOR_INDICATOR,string.Empty));
	}

}
