// Stand-in for the game's server: the API calls, each answered from the state with the keys the client reads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		private readonly State _state;
		private readonly Dictionary<string, Action<JsonObject, User, NameValueCollection>> _calls;

		public Api(State state)
		{
			_state = state;
			_calls = new Dictionary<string, Action<JsonObject, User, NameValueCollection>>
			{
				["init"] = Init,
				["update"] = Update,
				["startCampaign"] = StartCampaign,
				["getBattleResults"] = GetBattleResults,
				["playCard"] = PlayCard,
				["forfeitBattle"] = ForfeitBattle,
				["setUserFlag"] = SetUserFlag,
				["getStoreData"] = GetStoreData,
				["buyStoreItem"] = BuyStoreItem,
				["buyCoins"] = BuyCoins,
				["getPurchaseIdentifiers"] = GetPurchaseIdentifiers,
				["verifyPurchase"] = VerifyPurchase,
				["getHuntingTargets"] = GetHuntingTargets,
				["scanTargets"] = ScanTargets,
				["rechargeStamina"] = RechargeStamina,
				["startHuntingBattle"] = StartHuntingBattle,
				["startRevengeBattle"] = StartHuntingBattle,
				["fightRaidBattle"] = FightRaidBattle,
				["recordEvent"] = RecordEvent,
				["setDeviceToken"] = SetDeviceToken,
				["setCurrency"] = SetCurrency,
				["resetDailyBonus"] = ResetDailyBonus,
				["setDeckUnits"] = SetDeckUnits,
				["setActiveDeck"] = SetActiveDeck,
				["rushRepairs"] = RushRepairs,
				["equipUnit"] = EquipUnit,
				["unequipUnit"] = UnequipUnit,
				["startFusion"] = StartFusion,
				["rushFusion"] = RushFusion,
				["completeStoreItem"] = CompleteStoreItem,
				["salvageUnit"] = SalvageUnit,
				["getTopFactions"] = GetTopFactions,
				["getRecruitingFactions"] = GetRecruitingFactions,
				["getUsersLFG"] = GetUsersLFG,
				["createFaction"] = CreateFaction,
				["joinFaction"] = JoinFaction,
				["acceptFactionInvite"] = AcceptFactionInvite,
				["leaveFaction"] = LeaveFaction,
				["updateFaction"] = UpdateFaction,
				["setFactionMessage"] = SetFactionMessage,
				["setFactionSettings"] = SetFactionSettings,
				["getGuildMemberDeck"] = GetGuildMemberDeck,
				["kickFactionMember"] = KickFactionMember,
				["assignFactionLeader"] = AssignFactionLeader,
				["sendFactionInvite"] = SendFactionInvite,
				["getChat"] = GetChat,
				["sendChat"] = SendChat,
				["getBattleReports"] = GetBattleReports,
				["completeAchievement"] = CompleteAchievement,
				["getUnitInfo"] = GetUnitInfo,
				["getItemFusionInfo"] = GetItemFusionInfo,
				["collectMoney"] = CollectMoney,
				["buildBaseUpgrade"] = BuildBaseUpgrade,
				["rushUpgrade"] = RushUpgrade,
				["upgradeUnit"] = UpgradeUnit,
				["rushUnitUpgrade"] = RushUnitUpgrade
			};
		}

		/// <summary>
		/// The reply to one call: the envelope every reply carries, then the call's own keys.
		/// </summary>
		public JsonObject Handle(string message, NameValueCollection args)
		{
			JsonObject reply = new JsonObject
			{
				["result"] = true,
				["time"] = State.Now,
				["version"] = _state.Seed["version"].DeepClone(),
				["message"] = message,
				["user_id"] = args["user_id"] ?? ""
			};
			if (message == "testConnection" || message == "getVersionNumber")
				return reply;
			if (message != "getUserAccount" && !_calls.ContainsKey(message))
				return Fail(reply, "unknown message: " + message);
			User user;
			int.TryParse(args["user_id"], out int id);
			if (!_state.Users.TryGetValue(id, out user))
			{
				if (message != "getUserAccount")
					return Invalid(reply);
				user = _state.CreateUser();
				reply["new_user"] = user.Id.ToString();
				reply["new_password"] = user.Password;
				reply["new_name"] = user.Data["name"].DeepClone();
				reply["new_install"] = 1;
			}
			else if (user.Password != args["password"])
				return Invalid(reply);
			reply["user_id"] = user.Id.ToString();
			Social.MarkActive(user);
			if (message == "getUserAccount")
			{
				reply["password"] = user.Password;
				reply["user_data"] = user.Data.DeepClone();
				OfferAccount(reply, user);
			}
			else
				_calls[message](reply, user, args);
			return reply;
		}

		private static JsonObject Fail(JsonObject reply, string text)
		{
			reply["result"] = false;
			reply["result_message"] = new JsonArray(text);
			return reply;
		}

		private static JsonObject Invalid(JsonObject reply)
		{
			reply["invalid_credentials"] = 1;
			return Fail(reply, "Invalid credentials");
		}

		private void Init(JsonObject reply, User user, NameValueCollection args)
		{
			StartSession(user);
			reply["user_data"] = user.Data.DeepClone();
			reply["user_tasks"] = user.Tasks.DeepClone();
			reply["user_units"] = user.Units.DeepClone();
			reply["user_decks"] = user.Decks.DeepClone();
			reply["base_upgrades"] = user.Upgrades.DeepClone();
			reply["upgrades_data"] = _state.Seed["upgrades_data"].DeepClone();
			reply["locations"] = _state.Seed["locations"].DeepClone();
			reply["current_campaigns"] = user.Campaigns.DeepClone();
			reply["mission_completions"] = user.Completions.DeepClone();
			reply["max_energy"] = user.Data["max_energy"].DeepClone();
			reply["max_stamina"] = user.Data["max_stamina"].DeepClone();
			reply["battle_to_resume"] = user.Battle != null && !user.Battle.ContainsKey("winner") ? 1 : 0;
			if (ActiveBattle(user) != null)
				reply["battle_data"] = user.Battle.DeepClone();
			reply["user_inventory"] = user.Inventory.DeepClone();
			reply["fusion_recipes"] = new JsonArray(Recipes(user).ToArray());
			State.Merge(reply, _state.Seed["init"].AsObject());
			AddSocial(reply, user);
			Objectives(reply, user);
		}

		private void StartCampaign(JsonObject reply, User user, NameValueCollection args)
		{
			user.Battle = CampaignBattle(user, Int(args["campaign_id"]));
			GetBattleResults(reply, user, args);
		}

		/// <summary>
		/// The user's active battle, whatever ids were sent.
		/// </summary>
		private void GetBattleResults(JsonObject reply, User user, NameValueCollection args)
		{
			if (user.Battle == null)
			{
				Fail(reply, "No battle in progress.");
				return;
			}
			reply["battle_data"] = user.Battle.DeepClone();
			reply["user_data"] = user.Data.DeepClone();
		}

		private void SetUserFlag(JsonObject reply, User user, NameValueCollection args)
		{
			string flag = args["flag"];
			int value = Int(args["value"]);
			user.Data["flags"][flag] = flag == "music" || flag == "sound" || flag == "autopilot" ? JsonValue.Create(value > 0) : JsonValue.Create(value);
		}

		/// <summary>
		/// A battle against the seed's enemy, or the given one (enemy_name, enemy_units): the player attacks
		/// with the active squad and has drawn the first cards, so the client waits for the player's first card.
		/// </summary>
		private JsonObject NewBattle(User user, int campaignId, JsonObject enemy = null)
		{
			JsonObject seed = _state.Seed["battle"].AsObject();
			JsonObject attack = new JsonObject();
			JsonObject defend = new JsonObject();
			JsonArray draws = new JsonArray();
			int uid = 100;
			foreach (JsonNode unit in user.Units)
			{
				if (Int(unit["deck_id"]) != Int(user.Data["active_deck"]))
					continue;
				attack[(++uid).ToString()] = Card(unit, (int)unit["unit_index"]);
				if (draws.Count < (int)seed["draws"])
					draws.Add(uid);
			}
			uid = 200;
			foreach (JsonNode unit in (enemy ?? seed)["enemy_units"].AsArray())
				defend[(++uid).ToString()] = Card(unit, 0);
			string enemyName = (string)(enemy ?? seed)["enemy_name"];
			foreach (JsonNode campaign in user.Campaigns)
			{
				if (Int(campaign["id"]) == campaignId)
					enemyName = (string)campaign["campaign_name"];
			}
			return new JsonObject
			{
				["battle_id"] = _state.NextBattleId++,
				["host_id"] = user.Id,
				["host_is_attacker"] = true,
				["attack_commander"] = seed["attack_commander"].DeepClone(),
				["defend_commander"] = seed["defend_commander"].DeepClone(),
				["mission_id"] = campaignId,
				["player_maxhealth"] = seed["player_maxhealth"].DeepClone(),
				["enemy_maxhealth"] = seed["enemy_maxhealth"].DeepClone(),
				["enemy_name"] = enemyName,
				["enemy_id"] = enemy?["enemy_id"]?.DeepClone() ?? 0,
				["enemy_size"] = defend.Count,
				["attack_deck"] = attack,
				["defend_deck"] = defend,
				["card_map"] = new JsonObject(),
				["turn"] = new JsonObject { ["1"] = new JsonObject { ["draws"] = draws } }
			};
		}

		private JsonObject Card(JsonNode unit, int unitIndex)
		{
			JsonObject card = new JsonObject
			{
				["unit_index"] = unitIndex,
				["unit_id"] = unit["unit_id"].DeepClone(),
				["level"] = unit["level"]?.DeepClone() ?? 1
			};
			return State.Merge(card, _state.Seed["card_stats"][unit["unit_id"].ToString()].AsObject());
		}

		private static int Int(JsonNode node)
		{
			return Int(node?.ToString());
		}

		private static int Int(string text)
		{
			int.TryParse(text, out int value);
			return value;
		}
	}
}
