/*
 * Delegate types for a keyboard's text updates, completion and screen rectangle.
 */
using UnityEngine;

public delegate void CallbackUpdateKeyboard(string text, string cursor);
public delegate void CallbackCompleteKeyboard(string text);
public delegate void CallbackKeyboardPosition(Rect area);
