using UnityEngine;

/// <summary>
/// Opens the device keyboard for a text field and reports the text while it is typed and once the
/// keyboard closes.
/// </summary>
public class KeyboardManager : MonoBehaviour
{
	private const string CURSOR = "|";

	private TouchScreenKeyboard _keyboard;
	private CallbackUpdateKeyboard _onUpdate;
	private CallbackCompleteKeyboard _onComplete;
	private CallbackKeyboardPosition _onPosition;
	private int _maxLength;

	public void openKeyboard(string text, CallbackUpdateKeyboard onUpdate, CallbackCompleteKeyboard onComplete, CallbackKeyboardPosition onPosition, object options, int maxLength)
	{
		_onUpdate = onUpdate;
		_onComplete = onComplete;
		_onPosition = onPosition;
		_maxLength = maxLength;
		_keyboard = TouchScreenKeyboard.Open(text);
	}

	void Update()
	{
		if (_keyboard == null)
		{
			return;
		}
		string text = _keyboard.text.Length > _maxLength ? _keyboard.text.Substring(0, _maxLength) : _keyboard.text;
		if (_keyboard.active)
		{
			_onUpdate(text, CURSOR);
			return;
		}
		// Closed: the field gets the final text and the layout moves back down.
		_keyboard = null;
		_onComplete(text);
		_onPosition(new Rect());
	}
}
