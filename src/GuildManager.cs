using System.Collections.Generic;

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

	public void joinGuild(string guildID)
	{
		StartCoroutine(Service.joinGuild(guildID));
	}

	public void acceptGuildInvite(string guildID)
	{
		StartCoroutine(Service.acceptGuildInvite(guildID));
	}

	public void invitePlayer(string userID)
	{
		StartCoroutine(Service.invitePlayer(userID));
	}

	public void kickMember(string userID)
	{
		StartCoroutine(Service.kickGuildMember(userID));
	}

	public void promoteMember(string userID)
	{
		StartCoroutine(Service.promoteGuildMember(userID));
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
}
