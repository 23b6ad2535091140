// Stand-in for the game's server: guilds (the server calls them factions), the fixed factions, guild chat and battle reports.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// A player guild. Its members are the users whose faction_id is the guild's id.
	/// </summary>
	public class Guild
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int LeaderId { get; set; }
		public string Message { get; set; }
		public int RecruitmentStatus { get; set; }
		public int MinRating { get; set; }
		public List<int> Invites { get; } = new List<int>();
		/// <summary>
		/// The guild's chat room, oldest line first.
		/// </summary>
		public List<JsonObject> Chat { get; } = new List<JsonObject>();
	}

	/// <summary>
	/// Guilds, the fixed factions, chat and battle reports, seeded from the seed's "social" part. A user belongs to
	/// one faction at a time, a guild or a fixed faction: user_data's faction_id.
	/// </summary>
	public class SocialState
	{
		/// <summary>
		/// Seconds without activity after which a member shows away, offline, and no longer counts as active.
		/// </summary>
		private const long AWAY = 600, OFFLINE = 3600, INACTIVE = 3 * 86400;

		private readonly State _state;
		private readonly Dictionary<int, long> _lastActive = new Dictionary<int, long>();
		private readonly Dictionary<int, List<JsonObject>> _reports = new Dictionary<int, List<JsonObject>>();
		private long _nextChatId = 1;
		private int _nextGuildId;

		public List<Guild> Guilds { get; } = new List<Guild>();
		public JsonObject Seed { get; private set; }
		public bool ChatEnabled { get; set; }

		public SocialState(State state)
		{
			_state = state;
			Seed = state.Seed["social"].AsObject();
			ChatEnabled = (int)Seed["chat_enabled"] > 0;
			long now = State.Now;
			foreach (JsonNode made in state.Seed["users"].AsArray())
			{
				if (made["idle"] != null)
					_lastActive[(int)made["user_id"]] = now - (long)made["idle"];
			}
			foreach (JsonNode made in Seed["guilds"].AsArray())
			{
				Guild guild = new Guild
				{
					Id = (int)made["id"],
					Name = (string)made["name"],
					LeaderId = (int)made["leader_id"],
					Message = (string)made["message"],
					RecruitmentStatus = (int)made["recruitment_status"],
					MinRating = (int)made["min_rating"]
				};
				guild.Invites.AddRange(made["invites"].AsArray().Select(id => (int)id));
				foreach (JsonNode line in made["chat"].AsArray())
					guild.Chat.Add(ChatLine(_state.Users[(int)line["user_id"]], (string)line["text"], now - (long)line["ago"]));
				Guilds.Add(guild);
				_nextGuildId = Math.Max(_nextGuildId, guild.Id + 1);
			}
			foreach (KeyValuePair<string, JsonNode> made in Seed["battle_reports"].AsObject())
			{
				foreach (JsonNode report in made.Value.AsArray())
				{
					JsonObject added = AddBattleReport(_state.Users[int.Parse(made.Key)], _state.Users[(int)report["enemy_id"]],
						(bool)report["victory"], (int)report["rating_change"], (int)report["gold"], (int)report["sp"]);
					added["time"] = (now - (long)report["ago"]).ToString();
					added["got_revenge"] = report["got_revenge"].DeepClone();
				}
			}
		}

		/// <summary>
		/// Adds a battle's report to the user's list, newest first: the end of a battle calls it for the player who was
		/// attacked, with the attacker as the enemy.
		/// </summary>
		public JsonObject AddBattleReport(User user, User enemy, bool victory, int ratingChange, int gold, int sp)
		{
			JsonObject data = new JsonObject
			{
				["enemy_id"] = enemy.Id.ToString(),
				["enemy_name"] = enemy.Data["name"].DeepClone(),
				["victory"] = victory,
				["rewards"] = new JsonObject { ["rating_change"] = ratingChange, ["sp"] = sp, ["gold"] = gold, ["item"] = new JsonObject() }
			};
			JsonObject report = new JsonObject { ["time"] = State.Now.ToString(), ["got_revenge"] = 0, ["data"] = data.ToJsonString() };
			Reports(user).Insert(0, report);
			return report;
		}

		public List<JsonObject> Reports(User user)
		{
			if (!_reports.ContainsKey(user.Id))
				_reports[user.Id] = new List<JsonObject>();
			return _reports[user.Id];
		}

		public JsonObject ChatLine(User user, string text, long gametime)
		{
			return new JsonObject
			{
				["time"] = _nextChatId++,
				["gametime"] = gametime,
				["user_id"] = user.Id.ToString(),
				["name"] = user.Data["name"].DeepClone(),
				["text"] = text
			};
		}

		public int FactionId(User user)
		{
			return (int)user.Data["faction_id"];
		}

		public Guild GuildOf(User user)
		{
			return Guilds.Find(g => g.Id == FactionId(user));
		}

		public bool IsFaction(int id)
		{
			return Seed["factions"].AsArray().Any(f => (int)f["id"] == id);
		}

		public List<User> Members(int factionId)
		{
			return _state.Users.Values.Where(u => FactionId(u) == factionId).ToList();
		}

		/// <summary>
		/// The guilds by total rating, highest first; a guild's rank is its place here.
		/// </summary>
		public List<Guild> Ranked()
		{
			return Guilds.OrderByDescending(g => Members(g.Id).Sum(Rating)).ThenBy(g => g.Id).ToList();
		}

		public static int Rating(User user)
		{
			return (int)user.Data["hunting_elo"];
		}

		public long LastActive(User user)
		{
			return _lastActive.TryGetValue(user.Id, out long at) ? at : (long)user.Data["last_update_time"];
		}

		/// <summary>
		/// A call of the user's: the user is active now.
		/// </summary>
		public void MarkActive(User user)
		{
			_lastActive[user.Id] = State.Now;
		}

		/// <summary>
		/// 2 online, 1 away, 0 offline.
		/// </summary>
		public int Online(User user)
		{
			long idle = State.Now - LastActive(user);
			return idle < AWAY ? 2 : idle < OFFLINE ? 1 : 0;
		}

		public bool Active(User user)
		{
			return State.Now - LastActive(user) < INACTIVE;
		}

		/// <summary>
		/// Why the user may not join the guild, or null.
		/// </summary>
		public string Refusal(Guild guild, User user)
		{
			if (guild.RecruitmentStatus != 0)
				return "This guild is not open to join.";
			if (Members(guild.Id).Count >= (int)Seed["max_members"])
				return "This guild is full.";
			if (Rating(user) < guild.MinRating)
				return "This guild asks for a rating of " + guild.MinRating + ".";
			return null;
		}

		public Guild Create(User user, string name)
		{
			Guild guild = new Guild { Id = _nextGuildId++, Name = name, LeaderId = user.Id, Message = "" };
			Join(user, guild.Id);
			Guilds.Add(guild);
			return guild;
		}

		/// <summary>
		/// Leaves the faction or guild the user is in and joins the one given (0: none).
		/// </summary>
		public void Join(User user, int factionId)
		{
			Guild guild = GuildOf(user);
			user.Data["faction_id"] = factionId;
			if (guild == null || guild.LeaderId != user.Id)
				return;
			// A leader who leaves hands the guild to the member with the highest rating; the last one out closes it.
			User next = Members(guild.Id).OrderByDescending(Rating).FirstOrDefault();
			if (next == null)
				Guilds.Remove(guild);
			else
				guild.LeaderId = next.Id;
		}
	}

	public partial class State
	{
		private SocialState _social;

		public SocialState Social
		{
			get { return _social ?? (_social = new SocialState(this)); }
		}
	}

	public partial class Api
	{
		private SocialState Social
		{
			get { return _state.Social; }
		}

		/// <summary>
		/// What init tells of the player's guild, invites and faction, and the fixed factions.
		/// </summary>
		private void AddSocial(JsonObject reply, User user)
		{
			Membership(reply, user);
			reply["factions"] = Social.Seed["factions"].DeepClone();
			reply["faction_levels"] = Social.Seed["faction_levels"].DeepClone();
			reply["faction_config"] = Social.Seed["faction_config"].DeepClone();
		}

		/// <summary>
		/// The player's guild (null without one) with its perks, the guilds inviting the player and the player's fixed
		/// faction.
		/// </summary>
		private void Membership(JsonObject reply, User user)
		{
			Guild guild = Social.GuildOf(user);
			reply["faction_data"] = guild == null ? null : GuildData(guild, true);
			reply["faction_bonuses"] = new JsonArray(Bonuses(guild).ToArray());
			reply["faction_invites"] = new JsonArray(Social.Guilds.Where(g => g.Invites.Contains(user.Id)).Select(g => GuildData(g, false)).ToArray());
			int faction = Social.IsFaction(Social.FactionId(user)) ? Social.FactionId(user) : 0;
			List<User> members = Social.Members(faction);
			reply["faction_info"] = new JsonObject
			{
				["faction_id"] = faction,
				["num_members"] = faction == 0 ? 0 : members.Count,
				["total_rating"] = faction == 0 ? 0 : members.Sum(SocialState.Rating)
			};
		}

		private IEnumerable<JsonNode> Bonuses(Guild guild)
		{
			if (guild == null)
				yield break;
			int active = Social.Members(guild.Id).Count(Social.Active);
			foreach (JsonNode bonus in Social.Seed["guild_bonuses"].AsArray())
			{
				JsonObject perk = bonus.DeepClone().AsObject();
				perk["active"] = active >= (int)bonus["active_members"];
				yield return perk;
			}
		}

		private JsonObject GuildData(Guild guild, bool withMembers)
		{
			List<User> members = Social.Members(guild.Id);
			JsonObject data = new JsonObject
			{
				["faction_id"] = guild.Id.ToString(),
				["name"] = guild.Name,
				["leader_id"] = guild.LeaderId.ToString(),
				["leader_name"] = _state.Users[guild.LeaderId].Data["name"].DeepClone(),
				["num_members"] = members.Count,
				["active_members"] = members.Count(Social.Active),
				["online_members"] = members.Count(m => Social.Online(m) == 2),
				["max_members"] = Social.Seed["max_members"].DeepClone(),
				["recruitment_status"] = guild.RecruitmentStatus,
				["min_rating"] = guild.MinRating,
				["rank"] = Social.Ranked().IndexOf(guild) + 1,
				["total_rating"] = members.Sum(SocialState.Rating),
				["message"] = guild.Message
			};
			if (withMembers)
				data["members"] = new JsonArray(members.Select(m => MemberData(m, guild)).ToArray());
			return data;
		}

		private JsonNode MemberData(User user, Guild guild)
		{
			return new JsonObject
			{
				["faction_id"] = guild == null ? "" : guild.Id.ToString(),
				["user_id"] = user.Id.ToString(),
				["name"] = user.Data["name"].DeepClone(),
				["rating"] = SocialState.Rating(user),
				["is_leader"] = guild != null && guild.LeaderId == user.Id ? 1 : 0,
				["online"] = Social.Online(user),
				["last_active"] = Social.LastActive(user)
			};
		}

		/// <summary>
		/// The user named by target_user_id in the caller's guild, or null after failing the reply.
		/// </summary>
		private User GuildMember(JsonObject reply, User user, NameValueCollection args)
		{
			User member;
			if (!_state.Users.TryGetValue(Int(args["target_user_id"]), out member) || Social.GuildOf(user) == null || Social.GuildOf(member) != Social.GuildOf(user))
			{
				Fail(reply, "That player is not in your guild.");
				return null;
			}
			return member;
		}

		/// <summary>
		/// The caller's guild when the caller leads it, or null after failing the reply.
		/// </summary>
		private Guild LedGuild(JsonObject reply, User user)
		{
			Guild guild = Social.GuildOf(user);
			if (guild == null || guild.LeaderId != user.Id)
			{
				Fail(reply, "Only the guild leader can do that.");
				return null;
			}
			return guild;
		}

		private void GetTopFactions(JsonObject reply, User user, NameValueCollection args)
		{
			reply["top_factions"] = new JsonArray(Social.Ranked().Take(10).Select(g => GuildData(g, false)).ToArray());
		}

		private void GetRecruitingFactions(JsonObject reply, User user, NameValueCollection args)
		{
			IEnumerable<Guild> open = Social.Ranked().Where(g => g != Social.GuildOf(user) && Social.Refusal(g, user) == null);
			reply["recruiting_factions"] = new JsonArray(open.Select(g => GuildData(g, false)).ToArray());
		}

		/// <summary>
		/// The players in no guild, those whose name holds the name sent when one is sent.
		/// </summary>
		private void GetUsersLFG(JsonObject reply, User user, NameValueCollection args)
		{
			string name = args["name"] ?? "";
			IEnumerable<User> looking = _state.Users.Values.Where(u => u != user && Social.GuildOf(u) == null
				&& ((string)u.Data["name"]).Contains(name, StringComparison.OrdinalIgnoreCase));
			reply["users_lfg"] = new JsonArray(looking.OrderByDescending(SocialState.Rating).Select(u => MemberData(u, null)).ToArray());
		}

		private void CreateFaction(JsonObject reply, User user, NameValueCollection args)
		{
			string name = args["faction_name"] ?? "";
			if (Social.Guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
			{
				Fail(reply, "The name " + name + " is taken.");
				return;
			}
			Social.Create(user, name);
			Membership(reply, user);
		}

		/// <summary>
		/// Joins a guild, or a fixed faction: the client sends both to this call, told apart by their ids.
		/// </summary>
		private void JoinFaction(JsonObject reply, User user, NameValueCollection args)
		{
			int id = Int(args["faction_id"]);
			Guild guild = Social.Guilds.Find(g => g.Id == id);
			int levelReq = (int)Social.Seed["faction_config"]["level_req"];
			string refusal = guild != null ? Social.Refusal(guild, user)
				: !Social.IsFaction(id) ? "There is no such faction."
				: Int(user.Data["level"]) < levelReq ? "Joining a faction takes level " + levelReq + "." : null;
			if (refusal != null)
			{
				Fail(reply, refusal);
				return;
			}
			Social.Join(user, id);
			Membership(reply, user);
		}

		private void AcceptFactionInvite(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = Social.Guilds.Find(g => g.Id == Int(args["faction_id"]) && g.Invites.Contains(user.Id));
			if (guild == null)
			{
				Fail(reply, "That invite is no longer open.");
				return;
			}
			guild.Invites.Remove(user.Id);
			Social.Join(user, guild.Id);
			Membership(reply, user);
		}

		/// <summary>
		/// Leaves the guild or the fixed faction: the client sends both to this call.
		/// </summary>
		private void LeaveFaction(JsonObject reply, User user, NameValueCollection args)
		{
			Social.Join(user, 0);
			Membership(reply, user);
		}

		private void UpdateFaction(JsonObject reply, User user, NameValueCollection args)
		{
			Membership(reply, user);
		}

		private void SetFactionMessage(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = LedGuild(reply, user);
			if (guild == null)
				return;
			guild.Message = args["text"] ?? "";
			Membership(reply, user);
		}

		private void SetFactionSettings(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = LedGuild(reply, user);
			if (guild == null)
				return;
			guild.RecruitmentStatus = Int(args["recruitment_status"]);
			guild.MinRating = Int(args["min_rating"]);
			Membership(reply, user);
		}

		/// <summary>
		/// The member's active squad. The units go without their unit_index: the client looks an index up among the
		/// viewer's own units.
		/// </summary>
		private void GetGuildMemberDeck(JsonObject reply, User user, NameValueCollection args)
		{
			User member = GuildMember(reply, user, args);
			if (member == null)
				return;
			int deckId = Int(member.Data["active_deck"]);
			JsonObject deck = member.Decks.First(d => Int(d["deck_id"]) == deckId).DeepClone().AsObject();
			JsonArray units = new JsonArray();
			foreach (JsonNode unit in member.Units.Where(u => Int(u["deck_id"]) == deckId))
			{
				JsonObject card = unit.DeepClone().AsObject();
				card.Remove("unit_index");
				units.Add(card);
			}
			deck["units"] = units;
			reply["member_deck"] = deck;
		}

		private void KickFactionMember(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = LedGuild(reply, user);
			User member = guild == null ? null : GuildMember(reply, user, args);
			if (member == null || member == user)
				return;
			Social.Join(member, 0);
			Membership(reply, user);
		}

		private void AssignFactionLeader(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = LedGuild(reply, user);
			User member = guild == null ? null : GuildMember(reply, user, args);
			if (member == null)
				return;
			guild.LeaderId = member.Id;
			Membership(reply, user);
		}

		private void SendFactionInvite(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = Social.GuildOf(user);
			User invited;
			if (guild == null || !_state.Users.TryGetValue(Int(args["target_user_id"]), out invited) || Social.GuildOf(invited) == guild)
			{
				Fail(reply, "That player can't be invited.");
				return;
			}
			if (!guild.Invites.Contains(invited.Id))
				guild.Invites.Add(invited.Id);
		}

		/// <summary>
		/// The lines of the player's guild chat from last_chat_id on, under the room the client named.
		/// </summary>
		private void GetChat(JsonObject reply, User user, NameValueCollection args)
		{
			reply["chat_enabled"] = Social.ChatEnabled ? 1 : 0;
			reply["chat_refresh_time"] = Social.Seed["chat_refresh_time"].DeepClone();
			Guild guild = Social.GuildOf(user);
			if (!Social.ChatEnabled || guild == null)
				return;
			long.TryParse(args["last_chat_id"], out long from);
			JsonArray lines = new JsonArray(guild.Chat.Where(l => (long)l["time"] >= from).Select(l => l.DeepClone()).ToArray());
			reply["chat_messages"] = new JsonObject { [args["chat_room"] ?? ""] = lines };
		}

		private void SendChat(JsonObject reply, User user, NameValueCollection args)
		{
			Guild guild = Social.GuildOf(user);
			if (Social.ChatEnabled && guild != null && !string.IsNullOrEmpty(args["text"]))
				guild.Chat.Add(Social.ChatLine(user, args["text"], State.Now));
			GetChat(reply, user, args);
		}

		private void GetBattleReports(JsonObject reply, User user, NameValueCollection args)
		{
			reply["battle_reports"] = new JsonArray(Social.Reports(user).Select(r => r.DeepClone()).ToArray());
		}
	}
}
