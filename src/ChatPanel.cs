using UnityEngine;

/*
* ChatPanel
* -----------------------------------
* Chat panel for chat log and chat input
*/

public class ChatPanel: MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh chatLog;
	
	[SerializeField]
	private tk2dTextMesh chatLabel;
	
	[SerializeField]
	private string room_id;
    private string message;
	private string _guildId;

    // Use this for initialization
    void Start () 
    {
		Managers.Chat.setCallback(room_id, new CallbackChatUpdated(onChatUpdated));
    }
    
    // Update is called once per frame
    void Update () 
    {
		// The room holds one guild's lines: shown first, or in another guild, it is fetched anew.
		if (_guildId != Managers.Guild.myGuildData.guild_id)
		{
			_guildId = Managers.Guild.myGuildData.guild_id;
			Managers.Chat.clearRoom(room_id);
		}
		// Polled every frame; new text arrives through onChatUpdated.
		Managers.Chat.updateChat(room_id);
    }
	
	// Callback chatUpdated
	public void onChatUpdated(string chatText)
	{
		chatLog.text = chatText;
	}
	
	public void onChatMessageConfirmed(string message)
	{
		Debug.Log("Sending chat message="+message);
		
		// Square brackets are stripped and '^' is doubled, since the text mesh treats them
		// specially.
		message = message.Replace("[", string.Empty);
		message = message.Replace("]", string.Empty);
		message = message.Replace("^", "^^");
		
		this.message = message;
		
		chatLabel.text = message;
		if(message != null && message.Length > 0)
		{
			onSendMessage();
		}
	}
	
	public void onSendMessage()
	{
        if(string.IsNullOrEmpty(message))
        {
            return;
        }

		// send chat
		Managers.Chat.sendChat(room_id, message);
		
		// clear input text
		chatLabel.text = message = string.Empty;
		chatLabel.Commit();
	}
	
	public void onChatInputTapped()
	{
        // 125 is passed straight to the keyboard manager.
        Managers.ScreenMgr.keyboard.openKeyboard(string.Empty,
            new CallbackUpdateKeyboard(onChatMessageUpdated),
            new CallbackCompleteKeyboard(onChatMessageConfirmed),
            new CallbackKeyboardPosition(onKeyboardPositionUpdated),
            null, 125);
	}

	// update text input box as we type
	public void onChatMessageUpdated(string message, string cursor)
	{		
		// only display last 30 characters
		if(message.Length > 30)
		{
			message = message.Substring(message.Length - 30);
		}
		
		bool keepTrimming = true;
		
		while(keepTrimming)
		{
			if( chatLabel.GetEstimatedMeshBoundsForString(message).size.x > 300 )
			{
				message = message.Substring(2);
			}
			else
			{
				keepTrimming = false;
			}
		}

		chatLabel.text = message + cursor;
	}
	
	public void onKeyboardPositionUpdated(Rect keyboardArea)
	{
		// Raises the panel by the keyboard's height so the input stays above it.
		transform.localPosition = new Vector3(0, keyboardArea.height, 0);
	}
}
