// Stand-in for the game's server: the in-memory game state, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// One account. The JSON parts are kept in the layout the client reads them in.
	/// </summary>
	public class User
	{
		public int Id { get; set; }
		public string Password { get; set; }
		public JsonObject Data { get; set; }
		public JsonObject Tasks { get; set; }
		public JsonArray Units { get; set; }
		public JsonArray Decks { get; set; }
		public JsonArray Upgrades { get; set; }
		public JsonArray Campaigns { get; set; }
		public JsonObject Completions { get; set; }
		/// <summary>
		/// Item counts: {item_id, num_owned} each.
		/// </summary>
		public JsonArray Inventory { get; set; }
		/// <summary>
		/// The player's objectives and running events, made from the seed on first use.
		/// </summary>
		public JsonArray Achievements { get; set; }
		public JsonArray ActiveEvents { get; set; }
		/// <summary>
		/// The active battle's battle_data, or null.
		/// </summary>
		public JsonObject Battle { get; set; }
		/// <summary>
		/// The rivals found for this user, as hunting_targets entries.
		/// </summary>
		public JsonArray Targets { get; set; } = new JsonArray();
		/// <summary>
		/// Another account offered at sign-in (0: none), until the player starts a session with this one.
		/// </summary>
		public int OfferedUserId { get; set; }
		/// <summary>
		/// When the daily bonus was last paid, in unix seconds.
		/// </summary>
		public long DailyBonusTime { get; set; }
		public string DeviceToken { get; set; }
		/// <summary>
		/// The analytics events recorded, each "category/sub category/item".
		/// </summary>
		public List<string> Events { get; } = new List<string>();
		/// <summary>
		/// The user's store items, made from the seed's when the user first opens the store.
		/// </summary>
		public JsonArray Store { get; set; }
	}

	public partial class State
	{
		private int _nextUserId;

		public JsonObject Seed { get; private set; }
		public Dictionary<int, User> Users { get; private set; }
		public long NextBattleId { get; set; }
		/// <summary>
		/// The app store that confirms a purchase's receipt and signature. No store is here, so none is set and every
		/// receipt is refused; only a test's own call sets one.
		/// </summary>
		public Func<string, string, bool> StoreConfirms { get; set; }

		public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public State(JsonObject seed)
		{
			Seed = seed;
			Users = new Dictionary<int, User>();
			NextBattleId = (long)seed["first_battle_id"];
			_nextUserId = (int)seed["first_user_id"];
			foreach (JsonNode made in seed["users"].AsArray())
			{
				User user = CreateUser((int)made["user_id"], (string)made["password"]);
				Merge(user.Data, made["user_data"].AsObject());
				foreach (KeyValuePair<string, JsonNode> progress in made["campaigns"].AsObject())
				{
					foreach (JsonNode campaign in user.Campaigns)
					{
						if (campaign["id"].ToString() == progress.Key)
							Merge(campaign.AsObject(), progress.Value.AsObject());
					}
				}
				Merge(user.Completions, made["mission_completions"].AsObject());
				user.OfferedUserId = (int?)made["offered_user_id"] ?? 0;
				// The player's own units, squads, upgrades and items where the seed gives them; a damaged
				// squad starts repairing now.
				if (made["units"] != null)
				{
					user.Units.Clear();
					AddUnits(user, made["units"].AsArray());
				}
				user.Decks = made["decks"]?.DeepClone().AsArray() ?? user.Decks;
				user.Upgrades = made["base_upgrades"]?.DeepClone().AsArray() ?? user.Upgrades;
				user.Inventory = made["inventory"]?.DeepClone().AsArray() ?? user.Inventory;
				if (made["user_tasks"] is JsonObject tasks)
					Merge(user.Tasks, tasks);
				foreach (JsonNode deck in user.Decks)
				{
					deck["repair_start_time"] = Now;
					deck["repair_end_time"] = Now + (int)deck["squad_damage"] * (int)deck["repair_speed"];
				}
			}
		}

		/// <summary>
		/// A new account with the seed's starting values. Id 0 takes the next free id; a null
		/// password makes a random one.
		/// </summary>
		public User CreateUser(int id = 0, string password = null)
		{
			while (id == 0 || Users.ContainsKey(id))
				id = _nextUserId++;
			JsonObject start = Seed["new_user"].AsObject();
			long now = Now;
			User user = new User
			{
				Id = id,
				Password = password ?? Guid.NewGuid().ToString("N").Substring(0, 12),
				Data = Merge(new JsonObject
				{
					["user_id"] = id.ToString(),
					["name"] = string.Format((string)start["name"], id),
					["install_date"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
					["last_update_time"] = now,
					["last_stam_update_time"] = now
				}, start["user_data"].AsObject()),
				Tasks = Merge(new JsonObject { ["money_collect_time"] = now }, start["user_tasks"].AsObject()),
				Units = new JsonArray(),
				Decks = start["decks"].DeepClone().AsArray(),
				Upgrades = start["base_upgrades"].DeepClone().AsArray(),
				Campaigns = Seed["campaigns"].DeepClone().AsArray(),
				Completions = new JsonObject(),
				Inventory = new JsonArray()
			};
			user.DailyBonusTime = now;
			AddUnits(user, start["units"].AsArray());
			Users[id] = user;
			return user;
		}

		/// <summary>
		/// New units for the user, each with the seed's defaults and the next free unit_index; returns them.
		/// </summary>
		public JsonArray AddUnits(User user, JsonArray units)
		{
			int index = 1;
			foreach (JsonNode unit in user.Units)
				index = Math.Max(index, (int)unit["unit_index"] + 1);
			JsonArray added = new JsonArray();
			foreach (JsonNode unit in units)
			{
				JsonObject made = Merge(Merge(new JsonObject { ["unit_index"] = index++ }, Seed["unit_defaults"].AsObject()), unit.AsObject());
				user.Units.Add(made);
				added.Add(made.DeepClone());
			}
			return added;
		}

		/// <summary>
		/// Copies every key of source into target, merging nested objects.
		/// </summary>
		public static JsonObject Merge(JsonObject target, JsonObject source)
		{
			foreach (KeyValuePair<string, JsonNode> pair in source)
			{
				if (pair.Value is JsonObject inner && target[pair.Key] is JsonObject existing)
					Merge(existing, inner);
				else
					target[pair.Key] = pair.Value?.DeepClone();
			}
			return target;
		}
	}
}
