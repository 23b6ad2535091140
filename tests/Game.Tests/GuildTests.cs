using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The guild, chat, faction and battle report jobs, driven as the host drives them.</summary>
	public class GuildTests
	{
		/// <summary>
		/// Read from the running server's state on each access, so an assert sees what the last
		/// handled call left there rather than a copy.
		/// </summary>
		static SocialState Social => World.Server.State.Social;
		static string Show() => Host.Program.Show();

		/// <summary>
		/// The lines run in the order given, each through the host's Run; tests that need a server
		/// reply afterwards wait for it with World.RunUntil or RunUntilShown.
		/// </summary>
		static void Run(params string[] lines)
		{
			foreach (string line in lines)
			{
				Host.Program.Run(line);
			}
		}

		/// <summary>Whether each text is on the screen, each below the one before.</summary>
		static bool InOrder(string screen, params string[] texts)
		{
			// IndexOf gives -1 for a missing text, which the All check rejects; the order holds
			// only when the positions are already sorted, e.g. positions 10, 40, 25 sort to 10,
			// 25, 40 and so give false.
			int[] places = texts.Select(t => screen.IndexOf(t)).ToArray();
			return places.All(p => p >= 0) && places.SequenceEqual(places.OrderBy(p => p));
		}


		/// <summary>Runs frames for a second of game time, for what should not happen.</summary>
		static void RunASecond()
		{
			// Time.time is game time, so the wait ends on the first frame more than one second
			// later, however fast the frames run.
			float until = Time.time + 1;
			World.RunUntil(() => Time.time > until);
		}

		/// <summary>Another player's call to the server, as their own client makes it.</summary>
		static JsonObject Call(int user, string password, string message, params string[] args)
		{
			// The account's id and password go in every form, as they would at sign-in, before the
			// call's own arguments.
			Dictionary<string, string> form = new Dictionary<string, string> { ["user_id"] = user.ToString(), ["password"] = password };
			foreach (string arg in args)
			{
				// The key ends at the first '=' and the value is everything after it, so
				// "text=a=b" sends text as "a=b"; a later argument with the same key replaces an
				// earlier one.
				form[arg.Split('=')[0]] = arg.Substring(arg.IndexOf('=') + 1);
			}
			using HttpClient http = new HttpClient();
			// The message name rides in the query string, which Server.Answer reads before the
			// form; .Result blocks the test thread while the server answers on its own listener
			// thread.
			HttpResponseMessage reply = http.PostAsync(World.Server.Url + "?message=" + message, new FormUrlEncodedContent(form)).Result;
			return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result).AsObject();
		}

		/// <summary>The veteran on the guild screen, the recruiting guilds listed.</summary>
		static void OpenGuildScreen()
		{
			World.BootVeteranBase();
			Run("tap commandPoint");
			// The third recruiting row showing means the list has arrived, not just the screen.
			World.RunUntilShown("nameLabel: 3. Night Owls");
		}

		static void JoinIronWolves()
		{
			OpenGuildScreen();
			// The first recruiting row is Iron Wolves, as the first test shows; the join is
			// confirmed, and the leader's name appearing means the joined guild's view has loaded.
			Run("recruitingGuildsList/gridElement(Clone)#1 onTapped", "ConfirmPopup OKTapped");
			World.RunUntilShown("nameLabel: Leader: Ana");
		}

		/// <summary>The veteran creates Redfox; the screen then asks for the guild once more, and that reply is in too.</summary>
		static void CreateRedfox()
		{
			OpenGuildScreen();
			int updates = 0;
			// The listener is added before the taps so neither update is missed.
			Messenger.AddListener("MY_GUILD_UPDATED", () => updates++);
			Run("GuildController onTapNewGuild", "type Redfox");
			// Waiting for both updates keeps the screen's follow-up reply from landing during a
			// later step of the test.
			World.RunUntil(() => updates == 2);
			World.RunUntilShown("nameLabel: Leader: Veteran");
		}

		/// <summary>The veteran leads Redfox, which Hana joined on his invite.</summary>
		static void LeadRedfoxWithHana()
		{
			CreateRedfox();
			// These go straight to the server as two accounts; the invite has to exist before the
			// accept, and the guild id is read from the server once CreateRedfox has made the
			// guild.
			Call(5000001, "veteran", "sendFactionInvite", "target_user_id=5000058");
			Call(5000058, "hana", "acceptFactionInvite", "faction_id=" + Social.GuildOf(World.Veteran).Id);
			// Reopening the guild info makes the screen fetch the member list again, now with the
			// new member.
			Run("GuildController onMyGuildInfoTapped");
			World.RunUntilShown("nameLabel: Hana");
		}

		[Fact]
		public void GuildScreenOpensWithoutAGuildAndSwitchesTabs()
		{
			OpenGuildScreen();
			string screen = Show();
			Assert.Contains("nameLabel: 1. Iron Wolves", screen);
			// Without a guild the screen shows no guild name label at all.
			Assert.DoesNotContain("guildNameLabel", screen);
			Run("GuildController onNoGuildInvitesTapped");
			World.RunUntilShown("nameLabel: 2. Steel Rain");
			Assert.DoesNotContain("Night Owls", Show());
			Run("GuildController onTapReturn");
			World.RunUntil(() => Engine.LoadedLevel == "Base");
		}

		[Fact]
		public void JoiningARecruitingGuildAsksFirst()
		{
			OpenGuildScreen();
			Run("recruitingGuildsList/gridElement(Clone)#2 onTapped");
			Assert.Contains("textLabel: Join Night Owls?", Show());
			Run("ConfirmPopup OKTapped");
			World.RunUntilShown("guildNameLabel: Night Owls");
			// The server stored the joined guild's id on the player, not only the screen.
			Assert.Equal(102, (int)World.Veteran.Data["faction_id"]);
		}

		[Fact]
		public void AnAcceptedInviteJoinsThatGuild()
		{
			OpenGuildScreen();
			Run("GuildController onNoGuildInvitesTapped");
			World.RunUntilShown("nameLabel: 2. Steel Rain");
			Run("inviteGuildsList/gridElement(Clone)#1 onTapped");
			Assert.Contains("TitleTextSlot: Accept Invite", Show());
			Run("ConfirmPopup OKTapped");
			World.RunUntilShown("guildNameLabel: Steel Rain");
			// Accepting uses up the invite on the server.
			Assert.Empty(Social.GuildOf(World.Veteran).Invites);
		}

		[Fact]
		public void TopGuildsAreRankedByRating()
		{
			OpenGuildScreen();
			Run("GuildController onTopGuildListTapped");
			World.RunUntilShown("nameLabel: 4. Vanguard");
			string screen = Show();
			Assert.True(InOrder(screen, "1. Iron Wolves", "2. Steel Rain", "3. Night Owls", "4. Vanguard"));
			Assert.Contains("leaderNameLabel: Leader: Dana", screen);
			// A row of the top list offers nothing to do.
			Run("topGuildsList/gridElement(Clone)#1 onTapped");
			// Show marks an open popup with "[popup]", so none opened.
			Assert.DoesNotContain("[popup]", Show());
		}

		[Fact]
		public void AGuildNeedsAValidFreeName()
		{
			OpenGuildScreen();
			// A two-letter name is refused before the server check; after each refusal the message
			// popup is closed and the textbox tapped again so the next name can be typed.
			Run("GuildController onTapNewGuild", "type ab");
			World.RunUntilShown("DetailTextSlot: A guild name has 3 to 16 letters or digits.");
			Run("MessagePopup CloseButtonTapped", "CreateGuildPopup TextboxTapped", "type Vanguard");
			World.RunUntilShown("DetailTextSlot: The name Vanguard is taken.");
			Run("MessagePopup CloseButtonTapped", "CreateGuildPopup TextboxTapped", "type Redfox");
			World.RunUntilShown("guildNameLabel: Redfox");
			// Success also closes the create popup.
			Assert.DoesNotContain("createGuildPopup [popup]", Show());
			Assert.Equal(World.Veteran.Id, Social.GuildOf(World.Veteran).LeaderId);
		}

		[Fact]
		public void MyGuildShowsItsStandingAndSortedMembers()
		{
			JoinIronWolves();
			string screen = Show();
			Assert.Contains("rankLabel: Rank 1", screen);
			Assert.Contains("ratingLabel: 3,050", screen);
			Assert.Contains("membersLabel: 4 Members (4 active)", screen);
			Assert.Contains("messageLabel: Hunt together, win together.", screen);
			Assert.Contains("perksLabel: Command Pod Health +5", screen);
			// The leader first, then who is online, then by name.
			Assert.True(InOrder(screen, "nameLabel: Leader: Ana", "nameLabel: Eli", "nameLabel: Veteran", "nameLabel: Fay"));
			Assert.DoesNotContain("editSettingsButton", screen);
		}

		[Fact]
		public void LeavingShowsTheGuildsToJoinAgain()
		{
			JoinIronWolves();
			Run("GuildController leaveGuild");
			World.RunUntil(() => !Managers.Guild.IsInGuild);
			World.RunUntilShown("nameLabel: 1. Iron Wolves");
			Assert.DoesNotContain("guildNameLabel", Show());
			Assert.Equal(0, (int)World.Veteran.Data["faction_id"]);
		}

		[Fact]
		public void TheLeaderSavesMessageAndRecruitment()
		{
			CreateRedfox();
			// One recruitment tap and two minimum rating taps; the typed "Welcome [foxes]^" is
			// saved, as the asserts show, as "Welcome foxes^^".
			Run("GuildController onEditSettings", "editSettingsPopup onRecruitmentUp", "editSettingsPopup onMinRatingUp", "editSettingsPopup onMinRatingUp",
				"editSettingsPopup GuildMessageTapped", "type Welcome [foxes]^");
			World.RunUntilShown("messageLabel: Welcome foxes^^");
			Assert.Contains("recruitmentStatusLabel: Invite-only", Show());
			Run("editSettingsPopup OKTapped");
			Guild guild = Social.GuildOf(World.Veteran);
			// The message and the settings go out together; either may arrive first.
			World.RunUntil(() => guild.MinRating == 1000 && guild.Message.Length > 0);
			// Recruitment status 1 is what the screen showed as Invite-only.
			Assert.Equal(1, guild.RecruitmentStatus);
			Assert.Equal("Welcome foxes^^", guild.Message);
		}

		[Fact]
		public void AMembersSquadLoadsInTheirPopup()
		{
			JoinIronWolves();
			Run("memberList/gridElement(Clone)#1 onTapped");
			// The popup shows a loading label until the member's squad reply arrives; then a unit
			// name replaces it and the label is gone.
			Assert.Contains("deckLabel: Loading Squad...", Show());
			World.RunUntilShown("nameLabel: Rifleman");
			string screen = Show();
			Assert.Contains("memberPopup [popup]", screen);
			Assert.Contains("ratingLabel: 1,450", screen);
			Assert.DoesNotContain("deckLabel", screen);
		}

		[Fact]
		public void TheLeaderKicksAMember()
		{
			LeadRedfoxWithHana();
			// After LeadRedfoxWithHana the second member row is the account that joined, 5000058.
			Run("memberList/gridElement(Clone)#2 onTapped", "memberPopup onKickTapped");
			Assert.Contains("textLabel: Remove this player from your guild?", Show());
			Run("ConfirmPopup OKTapped");
			World.RunUntil(() => !Show().Contains("nameLabel: Hana"));
			// The kick is checked on the server: the member's faction_id is back to 0.
			Assert.Equal(0, (int)World.Server.State.Users[5000058].Data["faction_id"]);
		}

		[Fact]
		public void TheLeaderHandsTheGuildToAMember()
		{
			LeadRedfoxWithHana();
			Assert.Contains("editSettingsButton", Show());
			Run("memberList/gridElement(Clone)#2 onTapped", "memberPopup onPromoteTapped", "ConfirmPopup OKTapped");
			World.RunUntilShown("nameLabel: Leader: Hana");
			Assert.DoesNotContain("editSettingsButton", Show());
			// The leader id on the server moves to the promoted member.
			Assert.Equal(5000058, Social.GuildOf(World.Veteran).LeaderId);
			// No longer the leader, he is told why a kick is refused.
			Run("memberList/gridElement(Clone)#1 onTapped", "memberPopup onKickTapped", "ConfirmPopup OKTapped");
			World.RunUntilShown("DetailTextSlot: Only the guild leader can do that.");
			// The refused kick leaves the member in the guild.
			Assert.Equal(Social.GuildOf(World.Veteran).Id, (int)World.Server.State.Users[5000058].Data["faction_id"]);
		}

		[Fact]
		public void ARecruitFoundByNameIsInvited()
		{
			JoinIronWolves();
			// A kick asked and cancelled first: the invite's popup then asks only its own question.
			Run("memberList/gridElement(Clone)#1 onTapped", "memberPopup onKickTapped", "ConfirmPopup CloseButtonTapped", "memberPopup CloseButtonTapped");
			Run("GuildController onRecruitsTapped");
			World.RunUntilShown("nameLabel: Ivo");
			Run("RecruitPanel onTapRecruitLabel", "type Han");
			World.RunUntilShown("recruitSearchLabel: Han");
			Run("RecruitPanel onSearchRecruits");
			// The search's answer has replaced the default recruit list once the first default
			// entry is gone.
			World.RunUntil(() => !Show().Contains("nameLabel: Ivo"));
			Run("recruitsList/gridElement(Clone)#2 onTapped");
			string popup = Show();
			Assert.Contains("TitleTextSlot: Invite", popup);
			Assert.Contains("textLabel: Invite Hana to your guild?", popup);
			Assert.DoesNotContain("Kick Ana", popup);
			Assert.DoesNotContain("Remove this player", popup);
			Run("ConfirmPopup OKTapped");
			// The invite is recorded on the server's guild, not just confirmed on screen.
			World.RunUntil(() => Social.GuildOf(World.Veteran).Invites.Contains(5000058));
		}

		[Fact]
		public void PerksShowWhichTheActiveMembersReach()
		{
			// The server's "0.15" reads alike on a device that writes decimals with a comma.
			World.InCommaCulture(() =>
			{
				JoinIronWolves();
				Run("GuildController openPerksPopup");
				World.RunUntilShown("nameLabel: Upgrade Times -15%");
			});
			Assert.Contains("valueLabel: Active Members: 5+", Show());
			// Of the three perks only the first is marked active.
			Assert.Equal(new[] { true, false, false }, Managers.Guild.bonusList.Select(b => b.isActive));
		}

		[Fact]
		public void GuildChatShowsTheGuildsLinesOnceAndGoesOffline()
		{
			JoinIronWolves();
			Run("GuildController onChatTapped");
			World.RunUntilShown("Count me in.");
			Run("GuildController leaveGuild");
			World.RunUntil(() => !Managers.Guild.IsInGuild);
			Run("GuildController onNoGuildInvitesTapped");
			World.RunUntilShown("nameLabel: 2. Steel Rain");
			Run("inviteGuildsList/gridElement(Clone)#1 onTapped", "ConfirmPopup OKTapped");
			World.RunUntilShown("guildNameLabel: Steel Rain");
			Run("GuildController onChatTapped");
			World.RunUntilShown("Kai^CffffffFF: Good, we need a fifth squad.");
			// The guild left took its lines along.
			Assert.DoesNotContain("Count me in.", Show());
			// Three polls (every 5 s) later each line is still there once.
			float until = Time.time + 16;
			World.RunUntil(() => Time.time > until);
			// Each line counts once even after several polls have fetched it again.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Show(), "fifth squad"));
			// Taken as Server.Answer takes it, so no request is handled mid-change.
			lock (World.Server.State)
			{
				Social.ChatEnabled = false;
			}
			World.RunUntilShown("Chat is currently offline.");
		}

		[Fact]
		public void ALineSentStaysOnceAndOthersLinesComeBack()
		{
			JoinIronWolves();
			Run("GuildController onChatTapped");
			World.RunUntilShown("Count me in.");
			Run("ChatPanel onChatInputTapped", "type Hello wolves");
			World.RunUntilShown("Veteran^CffffffFF: Hello wolves");
			Call(5000055, "eli", "sendChat", "chat_room=guild", "text=Hi Veteran", "last_chat_id=0");
			World.RunUntilShown("Eli^CffffffFF: Hi Veteran");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Show(), "Hello wolves"));
			int lines = Social.GuildOf(World.Veteran).Chat.Count;
			// Typing nothing and waiting a second adds no line to the guild's chat on the server.
			Run("ChatPanel onChatInputTapped", "type ");
			RunASecond();
			Assert.Equal(lines, Social.GuildOf(World.Veteran).Chat.Count);
		}

		[Fact]
		public void LinesArrivingLaterShowOnceWhoeverWroteThem()
		{
			JoinIronWolves();
			Run("GuildController onChatTapped");
			World.RunUntilShown("Count me in.");
			Run("ChatPanel onChatInputTapped", "type Hello wolves");
			World.RunUntilShown("Veteran^CffffffFF: Hello wolves");
			List<JsonObject> chat = Social.GuildOf(World.Veteran).Chat;
			// The line must be stored on the server before its time can be moved.
			World.RunUntil(() => chat.Any(l => (string)l["text"] == "Hello wolves"));
			// The frames run far ahead of the server's clock; the player's line is dated a minute back, as if Eli
			// answered a minute after it.
			lock (World.Server.State)
			{
				chat.Last()["gametime"] = State.Now - 60;
			}
			Call(5000055, "eli", "sendChat", "chat_room=guild", "text=Hi Veteran", "last_chat_id=0");
			World.RunUntilShown("Eli^CffffffFF: Hi Veteran");
			// Three polls (every 5 s) later each line is there once.
			float until = Time.time + 16;
			World.RunUntil(() => Time.time > until);
			string screen = Show();
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "Hi Veteran"));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "Hello wolves"));
		}

		/// <summary>No code opens the faction popup; the test opens it as a scene button would, and picks a faction as its row does.</summary>
		static FactionPopup OpenFactionPopup()
		{
			FactionPopup popup = Object.FindObjectOfType<HomeBaseController>().factionPopup;
			popup.OpenPopup();
			return popup;
		}

		[Fact]
		public void JoiningAFactionTakesItsLevel()
		{
			World.BootVeteranBase();
			FactionPopup popup = OpenFactionPopup();
			Assert.Contains("nameLabel: Join a Faction!", Show());
			// The first faction's id is 1, which the wait below checks.
			popup.onFactionTapped(Managers.Faction.factions[0]);
			Assert.True(popup.joinButton.gameObject.activeSelf);
			popup.onJoinTapped();
			World.RunUntil(() => Managers.Faction.getMyFactionID() == 1);
			// The expected count comes from the server's users at this moment; ToString matches
			// faction_id whether it is stored as a number or a string.
			World.RunUntilShown("numMembersLabel: " + World.Server.State.Users.Values.Count(u => u.Data["faction_id"]?.ToString() == "1") + " Members");

			// A restart as another account, for whom the first faction's level requirement shows
			// and the join button stays hidden.
			World.Restart("5000062", "jo", "skipReview");
			World.RunUntil(() => Engine.LoadedLevel == "Base" && Object.FindObjectOfType<HomeBaseController>() != null);
			popup = OpenFactionPopup();
			popup.onFactionTapped(Managers.Faction.factions[0]);
			Assert.Contains("levelReqLabel: Requires Lv. 3", Show());
			Assert.False(popup.joinButton.gameObject.activeSelf);
		}

		[Fact]
		public void LeavingAFactionAsksFirst()
		{
			World.BootVeteranBase();
			FactionPopup popup = OpenFactionPopup();
			popup.onFactionTapped(Managers.Faction.factions[1]);
			popup.onJoinTapped();
			World.RunUntil(() => Managers.Faction.getMyFactionID() == 2);
			popup.onLeaveTapped();
			// Leaving asks before any call is made.
			Assert.Contains("textLabel: Leave your faction and lose all Faction points?", Show());
			Run("ConfirmPopup OKTapped");
			World.RunUntil(() => Managers.Faction.getMyFactionID() == 0);
			Assert.Equal(0, (int)World.Veteran.Data["faction_id"]);
		}

		[Fact]
		public void ReportsListTheBattlesNewestFirst()
		{
			World.BootVeteranBase();
			Run("HomeBaseController onTapReports");
			World.RunUntilShown("PlayerName: Boris");
			string screen = Show();
			Assert.True(InOrder(screen, "PlayerName: Dana", "PlayerName: Ivo", "PlayerName: Boris"));
			// Elapsed time is shown in hours and minutes.
			Assert.Contains("ElapsedTime: 2h 0m", screen);
			lock (World.Server.State)
			{
				// A report whose rewards name no item.
				JsonObject report = Social.AddBattleReport(World.Veteran, World.Server.State.Users[5000059], true, 10, 75, 2);
				// Removing the empty item entry from the report's JSON text leaves rewards with no
				// item key at all.
				report["data"] = ((string)report["data"]).Replace(",\"item\":{}", "");
			}
			Run("socialPopup CloseButtonTapped", "HomeBaseController onTapReports");
			World.RunUntilShown("PlayerName: Hank");
			// The new report lists above the older ones.
			Assert.True(InOrder(Show(), "PlayerName: Hank", "PlayerName: Dana"));
		}

		/// <summary>
		/// The revenge button sits on a BattleReportElement, which no list in the code makes (the reports list makes
		/// SwipeElements); the test makes one as a scene would.
		/// </summary>
		[Fact]
		public void RevengeOpensTheCombatScreenWithoutABattle()
		{
			World.BootVeteranBase();
			// The first report is the one whose rival, as asserted below, is 5000054.
			JsonObject report = Social.Reports(World.Veteran)[0];
			BattleReportElement element = new GameObject("report").AddComponent<BattleReportElement>();
			// The server's report JSON is handed to the client's own JSON parser, as a download
			// would be.
			element.UpdateElement(0, new ServiceReportData(new DorvaDex.Data.JSONObject(report.ToJsonString())));
			Assert.True(element.Revenge.gameObject.activeSelf);
			element.OnBattleButton();
			World.RunUntil(() => Engine.LoadedLevel == "Combat");
			Assert.Equal(TCombatType.Hunting, Managers.Combat.CombatType);
			Assert.Equal("5000054", Managers.Combat.targetID);
			Assert.Equal((string)report["time"], Managers.Combat.timestamp);
			RunASecond();
			// Revenge opens the hunting combat screen for that rival and time, yet after a second
			// the server still holds no battle for the player.
			Assert.Null(World.Veteran.Battle);
		}

		[Fact]
		public void TheServerKeepsTheGuildsRules()
		{
			World.BootVeteranBase();
			// Invite-only and closed guilds take no one who asks, nor does a guild whose minimum rating is above the player's.
			Assert.False((bool)Call(5000059, "hank", "joinFaction", "faction_id=103")["result"]);
			Assert.False((bool)Call(5000059, "hank", "joinFaction", "faction_id=104")["result"]);
			// The leader opens recruitment with a minimum rating of 1000; one account is still
			// refused, another is taken.
			Call(5000053, "chen", "setFactionSettings", "recruitment_status=0", "min_rating=1000");
			Assert.False((bool)Call(5000059, "hank", "joinFaction", "faction_id=103")["result"]);
			Assert.True((bool)Call(5000057, "gus", "joinFaction", "faction_id=103")["result"]);
			// Only the leader sets the message or kicks.
			Assert.False((bool)Call(5000056, "fay", "setFactionMessage", "text=Hi")["result"]);
			// Both calls come from a member who does not lead the guild.
			Assert.False((bool)Call(5000056, "fay", "kickFactionMember", "target_user_id=5000055")["result"]);
			// A leader who leaves hands the guild to the highest rating; the last one out closes it.
			Call(5000051, "ana", "leaveFaction");
			Assert.Equal(5000055, Social.Guilds.Single(g => g.Id == 101).LeaderId);
			Call(5000052, "boris", "leaveFaction");
			// Guild 102 is gone from the server's list once its last member leaves.
			Assert.DoesNotContain(Social.Guilds, g => g.Id == 102);
			// The fixed factions ask for a level.
			Assert.False((bool)Call(5000062, "jo", "joinFaction", "faction_id=1")["result"]);
		}
	}
}
