using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// The player's guild, invites, guild lists and recruits. The calls go to the server; the lists
/// are kept here for the guild screen.
/// </summary>
public class GuildManager : GameManager
{
	public ServiceGuildData myGuildData { get; private set; }
	public List<ServiceGuildData> guildInvites { get; private set; }
	public List<ServiceGuildData> topGuilds { get; private set; }
	public List<ServiceGuildData> recruitingGuilds { get; private set; }
	public List<ServiceGuildMemberData> recruitsList { get; private set; }
	public List<ServiceGuildBonusData> bonusList { get; private set; }

	public bool IsInGuild { get { return myGuildData != null; } }

	public GuildManager()
	{
		guildInvites = new List<ServiceGuildData>();
		bonusList = new List<ServiceGuildBonusData>();
	}

	public void loadTopGuilds()
	{
		StartCoroutine(Service.loadTopGuilds());
	}

	public void loadRecruitingGuilds()
	{
		StartCoroutine(Service.loadRecruitingGuilds());
	}

	public void loadRecruits()
	{
		StartCoroutine(Service.loadRecruits());
	}

	public void findRecruits(string name)
	{
		StartCoroutine(Service.findRecruits(name));
	}

	public void updateGuild()
	{
		StartCoroutine(Service.updateGuild());
	}

	public void leaveGuild()
	{
		StartCoroutine(Service.leaveGuild());
	}

	public void createGuild(string name)
	{
		StartCoroutine(Service.createGuild(name, OnGuildCreated));
	}

	private void OnGuildCreated(APIResponse response)
	{
		if (!response.Response.Result)
		{
			Messenger<string>.Broadcast("GUILD_NAME_FAILED", response.Response.ResultMessage);
		}
	}

	/// <summary>
	/// A join, accept, invite, kick or promote the server refuses shows its message.
	/// </summary>
	private void OnGuildCallAnswered(APIResponse response)
	{
		if (!response.Response.Result)
		{
			Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
		}
	}

	public void joinGuild(string guildID)
	{
		StartCoroutine(Service.joinGuild(guildID, OnGuildCallAnswered));
	}

	public void acceptGuildInvite(string guildID)
	{
		StartCoroutine(Service.acceptGuildInvite(guildID, OnGuildCallAnswered));
	}

	public void invitePlayer(string userID)
	{
		StartCoroutine(Service.invitePlayer(userID, OnGuildCallAnswered));
	}

	public void kickMember(string userID)
	{
		StartCoroutine(Service.kickGuildMember(userID, OnGuildCallAnswered));
	}

	public void promoteMember(string userID)
	{
		StartCoroutine(Service.promoteGuildMember(userID, OnGuildCallAnswered));
	}

	public void setGuildMessage(string message)
	{
		StartCoroutine(Service.setGuildMessage(message));
	}

	public void saveSettings(int recruitmentStatus, int minRating)
	{
		StartCoroutine(Service.setGuildSettings(recruitmentStatus, minRating));
	}

	public void getGuildMemberDeck(string userID, APICallback callback)
	{
		StartCoroutine(Service.getGuildMemberDeck(userID, callback));
	}

	public ServiceGuildMemberData getGuildMember(string userID)
	{
		return myGuildData.members.Find(member => member.user_id == userID);
	}

	/// <summary>
	/// The titles of the guild's active perks, one a line.
	/// </summary>
	public string getActivePerksString()
	{
		List<string> perks = new List<string>();
		foreach (ServiceGuildBonusData bonus in bonusList)
		{
			if (bonus.isActive)
			{
				perks.Add(bonus.Title);
			}
		}
		return string.Join("\n", perks.ToArray());
	}

	public int getNumActiveMembers()
	{
		return IsInGuild ? myGuildData.numActiveMembers : 0;
	}

	/// <summary>
	/// The guild calls go through SendAPI with no callback, so their replies arrive here: each list
	/// a reply carries is stored, then its message is sent. faction_data is the player's guild, null
	/// when the player has none.
	/// </summary>
	public override void OnAPIResponse(JSONObject response)
	{
		if (response.HasField("faction_bonuses"))
		{
			bonusList = response.ToJSONList<ServiceGuildBonusData>("faction_bonuses");
		}
		if (response.HasField("faction_invites"))
		{
			guildInvites = response.ToJSONList<ServiceGuildData>("faction_invites");
		}
		if (response.HasField("top_factions"))
		{
			topGuilds = response.ToJSONList<ServiceGuildData>("top_factions");
		}
		if (response.HasField("recruiting_factions"))
		{
			recruitingGuilds = response.ToJSONList<ServiceGuildData>("recruiting_factions");
		}
		if (response.HasField("users_lfg"))
		{
			recruitsList = response.ToJSONList<ServiceGuildMemberData>("users_lfg");
		}
		if (response.HasField("faction_data"))
		{
			JSONObject guild = response.GetField("faction_data");
			myGuildData = guild ? new ServiceGuildData(guild) : null;
			Messenger.Broadcast("MY_GUILD_UPDATED");
		}
		if (response.HasField("faction_invites"))
		{
			Messenger.Broadcast("GUILD_INVITES_UPDATED");
		}
		if (response.HasField("top_factions") || response.HasField("recruiting_factions"))
		{
			Messenger.Broadcast("GUILD_LIST_UPDATED");
		}
		if (response.HasField("users_lfg"))
		{
			Messenger.Broadcast("RECRUITS_UPDATED");
		}
	}
}
