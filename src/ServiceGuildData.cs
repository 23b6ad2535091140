/*
 * Maps a guild and its members from server JSON into read-mostly objects. ServiceGuildData copies
 * the summary counts and settings. When a "members" array is present, it builds one
 * ServiceGuildMemberData per entry through the generic list helper, which calls each member's own
 * Map. Both classes call base.Map before reading their own keys.
 */
using System.Collections.Generic;

using DorvaDex.Data;



public class ServiceGuildData : ServiceData
{
	/// <summary>
	/// Not read or written by Map; it keeps whatever the caller assigns.
	/// </summary>
	public int									mode;

    /// <summary>
    /// Leaves every property at its default until Map is called.
    /// </summary>
    public ServiceGuildData() 
	{ 
	}
	
	public ServiceGuildData(JSONObject json)
	{	
		Map(json);
	}
	
	public string								guild_id																									{ get; private set; }	
	public string								name																										{ get; private set; }
	public string								leader_id																									{ get; private set; }
	public string								leaderName																									{ get; private set; }
	public int									numMembers																									{ get; private set; }
	public int									numActiveMembers																							{ get; private set; }
	public int									numOnlineMembers																							{ get; private set; }
	public int									maxMembers																									{ get; private set; }
	public int									rank																										{ get; private set; }
	public int									totalRating																									{ get; private set; }
	
	/// <summary>
	/// These two have public setters, unlike the rest, so they can be edited locally after mapping.
	/// </summary>
	public int									recruitmentStatus																							{ get; set; }
	public int									minRating																									{ get; set; }
	
	public List<ServiceGuildMemberData>			members																										{ get; private set; }
	
	public string								message																										{ get; private set; }

	/// <summary>
	/// Each scalar falls back to a default when its key is missing: zero, an empty string, or 50
	/// for maxMembers.
	/// </summary>
	public override void Map(JSONObject data)
	{	
		base.Map(data);
		
		// The guild id is read from the "faction_id" key.
		guild_id = data.ToJSONString("faction_id", string.Empty);
		
		name = data.ToJSONString("name", string.Empty);
		
		leader_id = data.ToJSONString("leader_id", string.Empty);

		leaderName = data.ToJSONString("leader_name", string.Empty);
		
		numMembers = data.ToJSONInt("num_members", 0);
		
		numActiveMembers = data.ToJSONInt("active_members", 0);
		
		numOnlineMembers = data.ToJSONInt("online_members", 0);
		
		maxMembers = data.ToJSONInt("max_members", 50);
		
		recruitmentStatus = data.ToJSONInt("recruitment_status", 0);
		
		minRating = data.ToJSONInt("min_rating", 0);
		
		rank = data.ToJSONInt("rank", 0);
		
		totalRating = data.ToJSONInt("total_rating", 0);
		
		// Assigned only when present, so without "members" the list stays null on a fresh object.
		if (data.HasField("members"))
		{
			members = data.ToJSONList<ServiceGuildMemberData>("members");
		}

		// Like members, this stays null when the key is absent.
		if(data.HasField("message"))
		{
			message = data.ToJSONString("message", string.Empty);
		}
	}
};

/// <summary>
/// One guild member, built from one element of the guild's "members" array.
/// </summary>
public class ServiceGuildMemberData : ServiceData
{
	public ServiceGuildMemberData()
	{
	}

	public string			guild_id										{ get; private set; }
	public string			user_id											{ get; private set; }
	
	public string			name											{ get; private set; }
	
	public int				level											{ get; private set; }
	public int				rating											{ get; private set; }
	public int				memberRank										{ get; private set; }
	public int				online											{ get; private set; }
	
	public long				lastActiveTime									{ get; private set; }

	public string			message											{ get; private set; }
	
	public override void Map(JSONObject data)
	{
		base.Map(data);
		
		this.guild_id = data.ToJSONString("faction_id", string.Empty);
		
		this.user_id = data.ToJSONString("user_id", string.Empty);
		
		this.name = data.ToJSONString("name", string.Empty);
		
		this.rating = data.ToJSONInt("rating", 0);
		
		// The rank value comes from the "is_leader" key.
		this.memberRank = data.ToJSONInt("is_leader", 0);
		
		this.online = data.ToJSONInt("online", 0);
		
		// Read as a long; 0 when "last_active" is missing.
		this.lastActiveTime = data.ToJSONLong("last_active", 0);
	}
};
