/*
 * Keeps one ChatRoom per room ID, created on first use, and polls the chat service for each room
 * no faster than the refresh time the server sets. Server replies arrive through OnAPIResponse,
 * which may switch chat on or off, change the refresh time and hand each room its new messages. A
 * room shows its first batch at once, queues later batches to appear over time, adds the player's
 * own lines locally, and passes its whole text to a callback whenever it changes.
 */
using System;
using System.Collections.Generic;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using UnityEngine;

public delegate void CallbackChatUpdated(string chatMessages);

public class ChatManager : GameManager
{
    private Dictionary<string, ChatRoom> chatRooms;

    /// <summary>
    /// Seconds between polls; the server may replace it through chat_refresh_time.
    /// </summary>
    private float REFRESH_TIME = 5;
    private bool CHAT_ENABLED = true;
    public override void Startup()
    {
        this._status = TManagerStatus.Started;
        chatRooms = new Dictionary<string, ChatRoom>();
    }

    public override void Shutdown()
    {
        this._status = TManagerStatus.Shutdown;
    }
	
	public void setCallback(string room_id, CallbackChatUpdated chatCallback)
	{
		this.getRoom(room_id).setCallback(chatCallback);
	}
	
	private ChatRoom getRoom(string room_id)
	{
		// Rooms are created on demand, so any room ID, even one never fetched, gets an empty room.
		if (!chatRooms.ContainsKey(room_id))
		{
			ChatRoom room = new ChatRoom(room_id);
			this.chatRooms[room_id] = room;
			return room;
		}
		return chatRooms[room_id];
	}
	
    #region Public Chat Manager API

    public void updateChat(string room_id)
    {
		ChatRoom room = this.getRoom(room_id);
        // The && short-circuits, so while chat is disabled the room is not updated at all and its
        // queued messages stay queued.
        if (CHAT_ENABLED && room.updateChat(REFRESH_TIME))
        {
            StartCoroutine(GameManager.Service.getChatMessages(room.getRoomID(), room.getLatestTimeIndex()));
        }
    }

    public void sendChat(string room_id, string message)
    {
        if (!CHAT_ENABLED) return;

        ChatRoom room = this.getRoom(room_id);
        // The line is sent with the latest time index and also added locally at once;
        // updateQueuedMessages later drops the server's copies of the player's own lines.
        StartCoroutine(GameManager.Service.sendChatMessage(room_id, message, room.getLatestTimeIndex()));

        // local chat messages
        room.addPlayerMessage(message);
	}

	public void clearRoom(string room_id)
	{
		this.getRoom(room_id).clear();
	}

    #endregion

    public override void OnAPIResponse(JSONObject response)
    {
        if (response.HasField("chat_enabled"))
        {
            bool chatEnabled = (response.ToJSONInt("chat_enabled", 0) > 0);
            // Rooms are told only when the flag actually changes, and each one rebuilds its text
            // with or without the offline notice.
            if (CHAT_ENABLED != chatEnabled)
            {
                CHAT_ENABLED = chatEnabled;
                foreach (ChatRoom room in chatRooms.Values)
                {
                    room.setOnline(CHAT_ENABLED);
                }
            }
        }
        if (response.HasField("chat_refresh_time"))
        {
            REFRESH_TIME = response.ToJSONInt("chat_refresh_time", 5);
        }
        if (response.HasField("chat_messages"))
        {
            JSONObject messages = response.GetField("chat_messages");
            // Each field of chat_messages is keyed by room ID and holds that room's list of
            // messages.
            foreach (JSONObject room in messages.list)
            {
                string room_id = room.Key;
                List<ServiceChatData> cd = room.ToJSONList<ServiceChatData>();
                this.getRoom(room_id).addMessages(cd);
            }
        }
    }
}

public class ChatRoom
{
	/// <summary>
	/// dirtyMessages keeps at most this many messages, dropping the oldest first.
	/// </summary>
	private const int MAX_MESSAGES = 100;
	
	private string room_id;

    /// <summary>
    /// Game time in seconds before which updateChat allows no further fetch.
    /// </summary>
    private long refreshTime = 0;
    /// <summary>
    /// One past the newest server message time seen; sent with fetches so only newer messages come
    /// back.
    /// </summary>
    private long latestTimeIndex = 0;

    private List<ServiceChatData> chatMessages;
    
    // for dynamic delays
    private List<ServiceChatData> queuedMessages;
    /// <summary>
    /// Collects released messages so they leave queuedMessages after the loop over it ends, since a
    /// List cannot change while it is enumerated.
    /// </summary>
    private List<ServiceChatData> messagesToRemove;

    private CallbackChatUpdated chatCallback;
    
    /// <summary>
    /// Seconds added to each queued message's gametime before it is shown; set by addMessages, at
    /// most 15.
    /// </summary>
    private long timerOffset = 0;

	private bool online = true;
	
    public ChatRoom(string room_id)
    {
		this.room_id = room_id;
		
        chatMessages = new List<ServiceChatData>();
        queuedMessages = new List<ServiceChatData>();
        messagesToRemove = new List<ServiceChatData>();
    }

    public void setOnline(bool online)
    {
		if(online == this.online) return;
		
        this.online = online;
        this.dirtyMessages();
    }
	
	public string getRoomID()
	{
		return this.room_id;
	}
	
	public long getLatestTimeIndex()
	{
		return this.latestTimeIndex;		
	}
	
	public bool updateChat(float refreshTime)
	{
		this.updateQueuedMessages();
        // With refresh time 5 and game time 100 the next fetch is allowed from 105; the float is
        // cast to long, so fractions of a second are dropped.
        if (this.refreshTime > GameTime.seconds) return false;

        this.refreshTime = GameTime.seconds + (long)refreshTime;
		
		return true;
	}
	
    private void updateQueuedMessages()
    {
        if (queuedMessages.Count <= 0) return;
        bool isDirty = false;
        foreach (ServiceChatData cd in queuedMessages)
        {
            // A message is released once game time passes its gametime plus the offset; released
            // messages from the current user leave the queue without being shown.
            if (GameTime.seconds > (cd.gametime + timerOffset))
            {
                messagesToRemove.Add(cd);
                if (!cd.userID.Equals(Managers.Authentication.UserID))
                {
                    chatMessages.Add(cd);
                }
                isDirty = true;
            }
        }

        if (isDirty)
        {
            foreach (ServiceChatData cd in messagesToRemove)
            {
                queuedMessages.Remove(cd);
            }
            messagesToRemove.Clear();
            dirtyMessages();
        }
    }

	/// <summary>
	/// Empties the room and fetches it from the start on the next update, as for a room never shown.
	/// </summary>
	public void clear()
	{
		this.chatMessages.Clear();
		this.queuedMessages.Clear();
		this.latestTimeIndex = 0;
		this.refreshTime = 0;
		
        this.dirtyMessages();
	}

    /// <summary>
    /// Trims to the newest 100 messages before building the text.
    /// </summary>
    private void dirtyMessages()
    {
		if(this.chatMessages.Count > MAX_MESSAGES)
		{
			this.chatMessages.RemoveRange(0, this.chatMessages.Count - MAX_MESSAGES);
		}
		
        string chatStr = string.Empty;
        foreach (ServiceChatData cd in chatMessages)
        {
            string message = cd.getMessage();
            chatStr += message + "\n";
        }

        if (!online)
        {
            chatStr += "Chat is currently offline.\n";
        }

        if (chatCallback != null)
        {
            chatCallback(chatStr);
        }
    }

    /// <summary>
    /// The first batch into an empty room is shown at once. Later batches are queued with an offset
    /// of how far game time is ahead of the first message's gametime, capped at 15, so they show up
    /// gradually. The latest index becomes one past the newest server time received, for example
    /// 1700 becomes 1701, so the next fetch asks for none of these lines again, queued or dropped.
    /// </summary>
    public void addMessages(List<ServiceChatData> messages)
    {
        if (messages.Count <= 0)
            return;

        foreach (ServiceChatData cd in messages)
        {
            if (cd.time >= latestTimeIndex)
                latestTimeIndex = cd.time + 1;
        }

        if (chatMessages.Count <= 0)
        {
		    chatMessages.AddRange(messages);
            dirtyMessages();
        }
        else
        {
            // dynamic delay for new messages
            timerOffset = GameTime.seconds - messages[0].gametime;
            if (timerOffset > 15)
                timerOffset = 15;    // cap this at 15 seconds

            queuedMessages.AddRange(messages);
        }
    }

    public void addPlayerMessage(string text)
    {
        ServiceChatData c = new ServiceChatData();
        // Stamped with the current game time and the player's name, then shown at once without
        // going through the queue.
        c.gametime = GameTime.seconds;
        c.text = text;
        c.time = 0;
        c.userName = Managers.Player.PlayerName;

        chatMessages.Add(c);
        dirtyMessages();
    }
    
	public void setCallback(CallbackChatUpdated chatCallback)
	{
		this.chatCallback = chatCallback;
	}
}
