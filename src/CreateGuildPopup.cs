/*
 * Collects a new guild name through the on-screen keyboard. Opening the popup clears the name slot
 * and opens the keyboard. While the keyboard is up, Update mirrors the typed text with a blinking
 * cursor. When the keyboard finishes, Update either submits the name through OKTapped or closes
 * the popup. A valid name goes to the guild manager, and the popup then waits for MY_GUILD_UPDATED
 * to close itself or GUILD_NAME_FAILED to show the error text.
 */
using UnityEngine;
using Tyrant.Utils;

public class CreateGuildPopup : Popup 
{
	public tk2dButton OKButton;
	public tk2dTextMesh GuildNameSlot;
    public tk2dTextMesh InstructionsSlot;
    public string InvalidMessage;
    public int MinNameLength = 3;
    public int MaxNameLength = 16;

	private const string CURSOR_INDICATOR = "|";
    public float CursorRate = 1f;
    private float _lastCursor = 0f;
    private string _cursorText;
    
	private TouchScreenKeyboard _keyboard;
	private bool _keyboardWasActive = false;

    private string _guiTextInput;

	//------------------------------------------------------------------------------------
	protected override void Awake() {
		base.Awake();
        
        Messenger.AddListener("MY_GUILD_UPDATED", OnSetNameSuccess);
        Messenger<string>.AddListener("GUILD_NAME_FAILED", OnSetNameFailed);

		// The OK button stays hidden, and names are submitted when the keyboard finishes.
		OKButton.gameObject.SetActive(false);
	}
	//------------------------------------------------------------------------------------
	protected override void OnDestroy() {
		base.OnDestroy();

        Messenger.RemoveListener("MY_GUILD_UPDATED", OnSetNameSuccess);
        Messenger<string>.RemoveListener("GUILD_NAME_FAILED", OnSetNameFailed);
	}
	
	//------------------------------------------------------------------------------------
    protected override void Start() 
    {
        base.Start();
    }
    
	//------------------------------------------------------------------------------------
    protected override void Update() 
    {	
    	base.Update();

        if (_lastCursor + CursorRate < Time.time) {
			_lastCursor = Time.time;
			// _cursorText starts null, so the first toggle sets it to the bar. After that it
			// alternates between the bar and empty every CursorRate seconds.
			_cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
		}

		if (_keyboard != null)
		{
			if (_keyboard.active)
			{
				_keyboardWasActive = true;

				if (string.IsNullOrEmpty(_keyboard.text) || _keyboard.text == CURSOR_INDICATOR)
				{
					GuildNameSlot.text = _cursorText;
				}
				else
				{
					GuildNameSlot.text = _keyboard.text;
				}
			}
			else if (_keyboardWasActive && _keyboard.done)
			{
				// Clearing the flag makes this branch run once per keyboard session, even though
				// the finished keyboard stays referenced on later frames.
				_keyboardWasActive = false;
				
				if (!_keyboard.wasCanceled)
				{
					OKTapped();
				}
				else
				{
					ClosePopup();
				}
			}
		}
    }

    private void OnGUI()
    {
    }

    //------------------------------------------------------------------------------------
    public override void OpenPopup()
	{
		GuildNameSlot.text = string.Empty;
		base.OpenPopup();

		TextboxTapped();
	}

	//------------------------------------------------------------------------------------
	private void OnSetNameSuccess() {
		ClosePopup();
	}

	//------------------------------------------------------------------------------------
	private void OnSetNameFailed(string message) {
        Managers.ScreenMgr.Say(string.Empty, message);
    }
	
	//------------------------------------------------------------------------------------
	public void TextboxTapped() {
		// The blinking bar is stripped so it is not seeded into the keyboard as typed text.
		_keyboard = TouchScreenKeyboard.Open(GuildNameSlot.text.Replace(CURSOR_INDICATOR, string.Empty));
	}
	
	//------------------------------------------------------------------------------------
	public void OKTapped() {
		string name = _keyboard.text;

		// Writes the name and each validation result to the browser console through
		// Application.ExternalCall.
		Application.ExternalCall("console.log", "create guild - " + name + " - " +_guiTextInput + " - " + (string.IsNullOrEmpty(name)) + " " + (name.Length < MinNameLength) + " " + (name.Length > MaxNameLength) + " " + !name.IsAlphaNumeric());

		// With the default limits a name must be 3 to 16 characters, inclusive, and pass
		// IsAlphaNumeric. For example, "ab" is rejected with InvalidMessage.
		if (string.IsNullOrEmpty(name) || name.Length < MinNameLength || name.Length > MaxNameLength || !name.IsAlphaNumeric())
        {
            Managers.ScreenMgr.Say(string.Empty, InvalidMessage);
        }
		else
		{
			Managers.Guild.createGuild(name);
		}
    }

	//------------------------------------------------------------------------------------
    public void handleTap() {
    }
}
