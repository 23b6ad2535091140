/*
 * Guild settings editor. The arrow handlers change recruitment status and minimum rating directly
 * on the guild manager's myGuildData, each followed by Refresh to redraw the labels. The message
 * is edited through the shared keyboard. OKTapped sends the message label text and the current
 * status and rating to the guild manager, then closes.
 */
using UnityEngine;

public class EditSettingsPopup : Popup 
{
    private const int MAX_MIN_RATING = 15000;
    private const int MIN_RATING_INCREMENT = 500;

	public tk2dButton OKButton;
	public AudioClip OKButtonSound;
    public string InvalidMessage;
    
	public tk2dTextMesh messageLabel;
	public tk2dTextMesh recruitmentStatusLabel;
	public tk2dTextMesh minRatingLabel;

    public int MinNameLength = 3;
    public int MaxNameLength = 16;
    public float CursorRate = 1f;

	//------------------------------------------------------------------------------------
	protected override void Awake() {
		base.Awake();
	}
	//------------------------------------------------------------------------------------
	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	//------------------------------------------------------------------------------------
    protected override void Start() 
    {
        base.Start();
        
        Refresh();
    }
    
    public void Refresh()
	{
		if (Managers.Guild.myGuildData == null) {
			return;
		}
		
		// Status values 0, 1 and 2 map to Open, Invite-only and Closed. Any other value leaves the
		// label's previous text.
		switch (Managers.Guild.myGuildData.recruitmentStatus)
		{
			case 0:
				recruitmentStatusLabel.text = "Open";
				break;
			case 1:
				recruitmentStatusLabel.text = "Invite-only";
				break;
			case 2:
				recruitmentStatusLabel.text = "Closed";
				break;
		}
		
		minRatingLabel.text = "" + Managers.Guild.myGuildData.minRating;
		
		messageLabel.text = Managers.Guild.myGuildData.message;
	}
	
    //------------------------------------------------------------------------------------
	public void OKTapped() {
		Managers.Audio.PlaySound(OKButtonSound);
		
		Managers.Guild.setGuildMessage(messageLabel.text);
		Managers.Guild.saveSettings(Managers.Guild.myGuildData.recruitmentStatus, Managers.Guild.myGuildData.minRating);
		
		ClosePopup();
	}

	public void onMinRatingDown()
	{
		// Steps down by 500 and wraps below zero to the top: 0 becomes -500, then 15000.
		Managers.Guild.myGuildData.minRating -= MIN_RATING_INCREMENT;
		
		if (Managers.Guild.myGuildData.minRating < 0)
		{
			Managers.Guild.myGuildData.minRating = MAX_MIN_RATING;
		}
		
		Refresh();
	}
	
	public void onMinRatingUp()
	{
		// Wraps past the top to 0: 15000 becomes 15500, then 0.
		Managers.Guild.myGuildData.minRating += MIN_RATING_INCREMENT;
		
		if (Managers.Guild.myGuildData.minRating > MAX_MIN_RATING)
		{
			Managers.Guild.myGuildData.minRating = 0;
		}
		
		Refresh();
	}
	
	public void onRecruitmentDown()
	{
		// Cycles 0 to 2 downward, with -1 wrapping to 2.
		Managers.Guild.myGuildData.recruitmentStatus--;
		
		if (Managers.Guild.myGuildData.recruitmentStatus < 0)
		{
			Managers.Guild.myGuildData.recruitmentStatus = 2;
		}
		
		Refresh();
	}
	
	public void onRecruitmentUp()
	{
		// Cycles upward through 0, 1 and 2 using modulo 3, so 2 becomes 0.
		Managers.Guild.myGuildData.recruitmentStatus = (Managers.Guild.myGuildData.recruitmentStatus + 1) % 3;
		
		Refresh();
	}
	
    public void GuildMessageTapped()
    {
    	Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, onGuildMessageUpdated, onGuildMessageConfirmed, onKeyboardPositionUpdated, null, 125);
    }
    
    public void onGuildMessageConfirmed(string message)
    {
    	Debug.Log("Sending chat message=" + message);

    	// Remove square brackets '[' ']' and escape hat '^'
    	message = message.Replace("[", string.Empty);
    	message = message.Replace("]", string.Empty);
    	message = message.Replace("^", "^^");

        messageLabel.text = message;
    }

    public void onGuildMessageUpdated(string message, string cursor)
    {
		// Live preview keeps only the last 30 characters, so a 40-character message shows
		// characters 11 to 40.
		if (message.Length > 30)
		{
			message = message.Substring(message.Length-30);
		}

		bool trim = true;
		while (trim)
		{
			if (messageLabel.GetEstimatedMeshBoundsForString(message).size.x > 300)
			{
				// While the estimated width exceeds 300 units, two characters are dropped from the
				// front, keeping the newest text visible.
				message = message.Substring(2);
			}
			else
			{
				trim = false;
			}
		}

        messageLabel.text = message + cursor;
    }

    public void onKeyboardPositionUpdated(Rect keyboardArea)
    {
    }
}
