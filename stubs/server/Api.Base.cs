// Stand-in for the game's server: the home base's calls (the bank, research, unit upgrades, their speed-ups) and the
// timers that end on update.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		private const int BANK_UPGRADE = 2;

		/// <summary>
		/// Pays out the bank, as much as fits under the credit cap; the rest stays banked.
		/// </summary>
		private void CollectMoney(JsonObject reply, User user, NameValueCollection args)
		{
			int banked = Accrue(user);
			int money = Int(user.Data["money"]);
			int collected = Math.Min(banked, Math.Max(0, Int(user.Data["money_cap"]) - money));
			user.Data["money"] = money + collected;
			user.Tasks["money_amount"] = banked - collected;
			reply["collected_money"] = collected;
			BaseReply(reply, user);
		}

		/// <summary>
		/// Starts the research of the upgrade's next level: one at a time, its credits taken.
		/// </summary>
		private void BuildBaseUpgrade(JsonObject reply, User user, NameValueCollection args)
		{
			int id = Int(args["upgrade_id"]);
			JsonNode next = UpgradeLevel(id, UserUpgrade(user, id) + 1);
			int money = Int(user.Data["money"]);
			if (Int(user.Tasks["upgrading_id"]) > 0)
				Fail(reply, "You are already researching something.");
			else if (next == null)
				Fail(reply, "This research is complete.");
			else if (money < Int(next["sc_cost"]))
				Fail(reply, "You do not have enough Credits for that.");
			else
			{
				user.Data["money"] = money - Int(next["sc_cost"]);
				StartTask(user, "upgrading_id", "upgrade", id, Int(next["time"]));
			}
			BaseReply(reply, user);
		}

		private void RushUpgrade(JsonObject reply, User user, NameValueCollection args)
		{
			RushTask(reply, user, "upgrading_id", "upgrade", "Nothing is being researched.", FinishResearch);
			reply["fusion_recipes"] = new JsonArray(Recipes(user).ToArray());
		}

		/// <summary>
		/// Starts a unit's upgrade to its next level: one at a time, the scrap still owed (upgrade_cost - sp) taken.
		/// </summary>
		private void UpgradeUnit(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode unit = Unit(user, Int(args["unit_index"]));
			int salvage = Int(user.Data["salvage"]);
			if (Int(user.Tasks["unit_upgrade_index"]) > 0)
				Fail(reply, "You are already upgrading a unit.");
			else if (unit == null)
				Fail(reply, "You do not have that unit.");
			else if (salvage < Int(unit["upgrade_cost"]) - Int(unit["sp"]))
				Fail(reply, "You do not have enough Scrap for that.");
			else
			{
				user.Data["salvage"] = salvage - (Int(unit["upgrade_cost"]) - Int(unit["sp"]));
				unit["sp"] = 0;
				StartTask(user, "unit_upgrade_index", "unit_upgrade", Int(unit["unit_index"]), Int(unit["upgrade_time"]));
				user.Tasks["unit_upgrade_equipment_id"] = 0;
			}
			BaseReply(reply, user);
		}

		private void RushUnitUpgrade(JsonObject reply, User user, NameValueCollection args)
		{
			RushTask(reply, user, "unit_upgrade_index", "unit_upgrade", "No unit is being upgraded.", FinishUnitUpgrade);
		}

		/// <summary>
		/// The whole state, as init gives it, after the research and unit upgrade whose time is up have ended and
		/// the bank has taken in what it earned.
		/// </summary>
		private void Update(JsonObject reply, User user, NameValueCollection args)
		{
			long now = State.Now;
			if (Int(user.Tasks["upgrading_id"]) > 0 && Long(user.Tasks["upgrade_end_time"]) <= now)
				FinishResearch(user);
			if (Int(user.Tasks["unit_upgrade_index"]) > 0 && Long(user.Tasks["unit_upgrade_end_time"]) <= now)
				FinishUnitUpgrade(user);
			Accrue(user);
			Init(reply, user, args);
			reply["time"] = State.Now;
		}

		/// <summary>
		/// The user's state after the call; its time is the clock as the reply leaves, never before a time the call
		/// set (the client counts the bank from money_collect_time up to the reply's time).
		/// </summary>
		private static void BaseReply(JsonObject reply, User user)
		{
			reply["time"] = State.Now;
			reply["user_data"] = user.Data.DeepClone();
			reply["user_tasks"] = user.Tasks.DeepClone();
			reply["user_units"] = user.Units.DeepClone();
			reply["base_upgrades"] = user.Upgrades.DeepClone();
		}

		/// <summary>
		/// Runs the task for the seconds given from now: user_tasks holds what runs under key, and its times under
		/// timer + "_start_time" and timer + "_end_time".
		/// </summary>
		private static void StartTask(User user, string key, string timer, int id, int seconds)
		{
			long now = State.Now;
			user.Tasks[key] = id;
			user.Tasks[timer + "_start_time"] = now;
			user.Tasks[timer + "_end_time"] = now + seconds;
		}

		private static void ClearTask(User user, string key, string timer)
		{
			user.Tasks[key] = 0;
			user.Tasks[timer + "_start_time"] = 0;
			user.Tasks[timer + "_end_time"] = 0;
		}

		/// <summary>
		/// Finishes the running task now for the Volt Coins its time left costs.
		/// </summary>
		private void RushTask(JsonObject reply, User user, string key, string timer, string idle, Action<User> finish)
		{
			if (Int(user.Tasks[key]) <= 0)
				Fail(reply, idle);
			else if (Spend(reply, user, Long(user.Tasks[timer + "_end_time"]) - State.Now))
				finish(user);
			BaseReply(reply, user);
		}

		/// <summary>
		/// The research's upgrade goes up a level; the bank first banks what it earned at its old rate.
		/// </summary>
		private void FinishResearch(User user)
		{
			int id = Int(user.Tasks["upgrading_id"]);
			if (id == BANK_UPGRADE)
				Accrue(user);
			JsonNode owned = null;
			foreach (JsonNode upgrade in user.Upgrades)
			{
				if (Int(upgrade["upgrade_id"]) == id)
					owned = upgrade;
			}
			if (owned == null)
				user.Upgrades.Add(new JsonObject { ["upgrade_id"] = id, ["level"] = 1 });
			else
				owned["level"] = Int(owned["level"]) + 1;
			ClearTask(user, "upgrading_id", "upgrade");
		}

		private void FinishUnitUpgrade(User user)
		{
			JsonNode unit = Unit(user, Int(user.Tasks["unit_upgrade_index"]));
			if (unit != null)
				unit["level"] = Int(unit["level"]) + 1;
			ClearTask(user, "unit_upgrade_index", "unit_upgrade");
			user.Tasks["unit_upgrade_equipment_id"] = 0;
		}

		/// <summary>
		/// Banks what the bank earned since money_collect_time, sc_per_hour of its level, up to its bank_max, and
		/// keeps the seconds not yet worth a credit; returns the amount banked.
		/// </summary>
		private int Accrue(User user)
		{
			JsonNode level = UpgradeLevel(BANK_UPGRADE, UserUpgrade(user, BANK_UPGRADE));
			int rate = Int(level?["sc_per_hour"]), max = Int(level?["bank_max"]);
			long now = State.Now, since = Long(user.Tasks["money_collect_time"]);
			int banked = Int(user.Tasks["money_amount"]);
			int earned = (int)Math.Floor(Math.Max(0, now - since) * rate / 3600.0);
			if (rate <= 0 || banked + earned >= max)
			{
				banked = Math.Max(banked, Math.Min(banked + earned, max));
				since = now;
			}
			else
			{
				banked += earned;
				since += (long)(earned * 3600.0 / rate);
			}
			user.Tasks["money_amount"] = banked;
			user.Tasks["money_collect_time"] = since;
			return banked;
		}

		private static int UserUpgrade(User user, int id)
		{
			foreach (JsonNode upgrade in user.Upgrades)
			{
				if (Int(upgrade["upgrade_id"]) == id)
					return Int(upgrade["level"]);
			}
			return 0;
		}

		/// <summary>
		/// The seed's definition of that level of the upgrade, or null.
		/// </summary>
		private JsonNode UpgradeLevel(int id, int level)
		{
			foreach (JsonNode definition in _state.Seed["upgrades_data"].AsArray())
			{
				if (Int(definition["id"]) != id)
					continue;
				foreach (JsonNode stats in definition["stats"].AsArray())
				{
					if (Int(stats["level"]) == level)
						return stats;
				}
			}
			return null;
		}

		private static long Long(JsonNode node)
		{
			long.TryParse(node?.ToString(), out long value);
			return value;
		}
	}
}
