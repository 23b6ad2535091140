// Stand-in for the game's server: the map's calls (rivals found and scanned for, stamina, rival and raid battles).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// The user's rivals: those whose time ran out are dropped, and the list is filled up to the
		/// Sensors level's num_rivals with other users not yet on it.
		/// </summary>
		private void GetHuntingTargets(JsonObject reply, User user, NameValueCollection args)
		{
			long now = State.Now;
			for (int i = user.Targets.Count - 1; i >= 0; i--)
			{
				if ((long)user.Targets[i]["end_time"] <= now)
					user.Targets.RemoveAt(i);
			}
			while (user.Targets.Count < NumRivals(user) && FindRival(user) != null)
				user.Targets.Add(Target(FindRival(user)));
			reply["hunting_targets"] = user.Targets.DeepClone();
		}

		/// <summary>
		/// A scan spends one stamina and finds one rival not yet on the list, who takes the place of the
		/// oldest when the list is full.
		/// </summary>
		private void ScanTargets(JsonObject reply, User user, NameValueCollection args)
		{
			long now = State.Now;
			double stamina = Stamina(user, now);
			if (stamina < 1)
			{
				Fail(reply, "Not enough stamina.");
				reply["user_data"] = user.Data.DeepClone();
				return;
			}
			// The part of a point already regained counts on, as the client counts it.
			int whole = (int)Math.Floor(stamina);
			user.Data["stamina"] = whole - 1;
			user.Data["last_stam_update_time"] = now - (long)((stamina - whole) * Int(user.Data["stamina_recharge_time"]));
			GetHuntingTargets(reply, user, args);
			User rival = FindRival(user);
			if (rival != null)
			{
				if (user.Targets.Count >= NumRivals(user))
					user.Targets.RemoveAt(0);
				user.Targets.Add(Target(rival));
				reply["new_rival"] = rival.Id.ToString();
			}
			reply["hunting_targets"] = user.Targets.DeepClone();
			reply["user_data"] = user.Data.DeepClone();
		}

		/// <summary>
		/// Refills the scans for Volt Coins, at the client's price: the speed-up cost of the time until
		/// the missing whole scans are back.
		/// </summary>
		private void RechargeStamina(JsonObject reply, User user, NameValueCollection args)
		{
			long now = State.Now;
			int max = Int(user.Data["max_stamina"]);
			long missing = max - (long)Math.Floor(Stamina(user, now));
			long left = (long)user.Data["last_stam_update_time"] + missing * Int(user.Data["stamina_recharge_time"]) - now;
			if (!Spend(reply, user, left))
				return;
			user.Data["stamina"] = max;
			user.Data["last_stam_update_time"] = now;
			reply["user_data"] = user.Data.DeepClone();
		}

		/// <summary>
		/// A hunt or a revenge: a battle against the user named, who defends with the active squad (the map offers its
		/// rivals, a report its attacker, the debug screen its fixed test users).
		/// </summary>
		private void StartHuntingBattle(JsonObject reply, User user, NameValueCollection args)
		{
			if (!_state.Users.TryGetValue(Int(args["target_user_id"]), out User rival) || rival == user)
			{
				Fail(reply, "No such rival.");
				return;
			}
			OpenBattle(reply, user, args, Squad(rival));
		}

		/// <summary>
		/// A battle of a raid against the raid battle's enemy (its enemy_name and enemy_units).
		/// </summary>
		private void FightRaidBattle(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode raid = _state.Seed["init"]["raids"].AsArray().FirstOrDefault(r => Int(r["id"]) == Int(args["raid_id"]));
			int battleId = Int(args["raid_battle_id"]);
			if (raid == null || !raid["raid_battle"]["raid_battle_id"].AsArray().Any(id => Int(id) == battleId))
			{
				Fail(reply, "No such raid battle.");
				return;
			}
			OpenBattle(reply, user, args, _state.Seed["init"]["raid_battles"].AsArray().First(b => Int(b["id"]) == battleId).AsObject());
		}

		/// <summary>
		/// Opens a battle against the enemy in place of any unfinished one (one battle a user), and answers with it.
		/// </summary>
		private void OpenBattle(JsonObject reply, User user, NameValueCollection args, JsonObject enemy)
		{
			user.Battle = NewBattle(user, 0, enemy);
			GetBattleResults(reply, user, args);
		}

		/// <summary>
		/// A user as an enemy: the name and the units of the active squad.
		/// </summary>
		private static JsonObject Squad(User rival)
		{
			JsonArray units = new JsonArray();
			foreach (JsonNode unit in rival.Units)
			{
				if (Int(unit["deck_id"]) == Int(rival.Data["active_deck"]))
					units.Add(unit.DeepClone());
			}
			return new JsonObject { ["enemy_id"] = rival.Id, ["enemy_name"] = rival.Data["name"].DeepClone(), ["enemy_units"] = units };
		}

		/// <summary>
		/// The next other user, by id, who is not on the user's list yet; null when there is none.
		/// </summary>
		private User FindRival(User user)
		{
			return _state.Users.Values.Where(u => u != user && !user.Targets.Any(t => (string)t["user_id"] == u.Id.ToString()))
				.OrderBy(u => u.Id).FirstOrDefault();
		}

		/// <summary>
		/// A rival as a hunting_targets entry: where the rival is, the active squad's power and the
		/// faction, found until the seed's rival_time has passed.
		/// </summary>
		private JsonObject Target(User rival)
		{
			JsonNode deck = rival.Decks.FirstOrDefault(d => Int(d["deck_id"]) == Int(rival.Data["active_deck"]));
			int factionId = Int(rival.Data["faction_id"]);
			JsonNode faction = Social.Seed["factions"].AsArray().FirstOrDefault(f => Int(f["id"]) == factionId);
			return new JsonObject
			{
				["user_id"] = rival.Id.ToString(),
				["name"] = rival.Data["name"].DeepClone(),
				["level"] = rival.Data["level"].DeepClone(),
				["location"] = rival.Data["location_id"].DeepClone(),
				["power_level"] = deck?["power_level"]?.DeepClone() ?? "1",
				["end_time"] = State.Now + Int(_state.Seed["rival_time"]),
				["hunting_elo"] = rival.Data["hunting_elo"].DeepClone(),
				["faction_id"] = factionId,
				["faction_name"] = (string)faction?["name"] ?? ""
			};
		}

		/// <summary>
		/// How many rivals the user's Sensors level (upgrade 5) shows: its num_rivals.
		/// </summary>
		private int NumRivals(User user)
		{
			int level = Int(user.Upgrades.FirstOrDefault(u => Int(u["upgrade_id"]) == 5)?["level"]);
			JsonNode sensors = _state.Seed["upgrades_data"].AsArray().First(d => Int(d["id"]) == 5);
			return Int(sensors["stats"].AsArray().FirstOrDefault(s => Int(s["level"]) == level)?["num_rivals"]);
		}

		/// <summary>
		/// Stamina as the client counts it: the stored points plus one a recharge time since the last
		/// update, up to the maximum.
		/// </summary>
		private static double Stamina(User user, long now)
		{
			double regained = (double)(now - (long)user.Data["last_stam_update_time"]) / Int(user.Data["stamina_recharge_time"]);
			return Math.Min(Int(user.Data["stamina"]) + regained, Int(user.Data["max_stamina"]));
		}

		/// <summary>
		/// Volt Coins to finish a timer now, by the prices the client is sent: free for the last hc_f
		/// seconds, otherwise hc_ph * hours^hc_e, rounded up.
		/// </summary>
		private int SpeedUpCost(long seconds)
		{
			JsonNode prices = _state.Seed["init"];
			if (seconds <= double.Parse((string)prices["hc_f"], CultureInfo.InvariantCulture))
				return 0;
			double perHour = double.Parse((string)prices["hc_ph"], CultureInfo.InvariantCulture);
			return (int)Math.Ceiling(perHour * Math.Pow(seconds / 3600.0, double.Parse((string)prices["hc_e"], CultureInfo.InvariantCulture)));
		}
	}
}
