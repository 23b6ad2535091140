// Stand-in for the game's server: a player's objectives (achievements) and events, the fusion recipes, and the fusion
// trees the codex asks for.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// The keys every init and update carries from this part of the state: the player's objectives with their
		/// progress and the player's running events.
		/// </summary>
		private void Objectives(JsonObject reply, User user)
		{
			reply["user_achievements"] = Achievements(user);
			reply["active_events"] = Seeded(user, "events").DeepClone();
		}

		/// <summary>
		/// Claims a complete objective: its reward is added and it leaves the list. The reply names it, and any
		/// objective the reward completed, in completed_achievements.
		/// </summary>
		private void CompleteAchievement(JsonObject reply, User user, NameValueCollection args)
		{
			int id = Int(args["achievement_id"]);
			JsonObject claimed = Seeded(user, "achievements").OfType<JsonObject>().FirstOrDefault(a => Int(a["achievement_id"]) == id);
			if (claimed == null || !IsComplete(claimed, user))
			{
				Fail(reply, claimed == null ? "No such objective." : "This objective is not complete yet.");
				return;
			}
			List<JsonNode> before = Seeded(user, "achievements").Where(a => IsComplete(a, user)).ToList();
			JsonObject reward = claimed["reward"] as JsonObject ?? new JsonObject();
			user.Data["money"] = Math.Min(Int(user.Data["money"]) + Int(reward["sc"]), Int(user.Data["money_cap"]));
			user.Data["tokens"] = Int(user.Data["tokens"]) + Int(reward["hc"]);
			if (reward["unit"] != null)
				_state.AddUnits(user, new JsonArray(State.Merge(new JsonObject { ["deck_id"] = 0, ["slot_id"] = -1 }, reward["unit"].AsObject())));
			JsonArray completed = new JsonArray(WithProgress(claimed, user));
			Seeded(user, "achievements").Remove(claimed);
			foreach (JsonNode reached in Seeded(user, "achievements").Where(a => IsComplete(a, user) && !before.Contains(a)))
			{
				completed.Add(WithProgress(reached, user));
			}
			reply["user_achievements"] = Achievements(user);
			reply["completed_achievements"] = completed;
			reply["user_data"] = user.Data.DeepClone();
			reply["user_units"] = user.Units.DeepClone();
		}

		/// <summary>
		/// A unit's place in the fusion recipes: the units it is fused from and the units it is used in.
		/// </summary>
		private void GetUnitInfo(JsonObject reply, User user, NameValueCollection args)
		{
			reply["unit_fusion_info"] = FusionTree("card_id", Int(args["unit_id"]), "id");
		}

		private void GetItemFusionInfo(JsonObject reply, User user, NameValueCollection args)
		{
			reply["item_fusion_info"] = FusionTree("item_id", Int(args["item_id"]), "item_id");
		}

		private JsonObject FusionTree(string key, int id, string idKey)
		{
			JsonArray components = new JsonArray(), usedIn = new JsonArray();
			foreach (JsonNode recipe in _state.Seed["fusion_recipes"].AsArray())
			{
				IEnumerable<JsonNode> resources = recipe["resource"].AsArray().Where(r => r[key] != null);
				if (Int(recipe[key]) == id)
				{
					foreach (JsonNode resource in resources)
						components.Add(new JsonObject { [key] = Int(resource[key]) });
				}
				if (Int(recipe[key]) > 0 && resources.Any(r => Int(r[key]) == id))
					usedIn.Add(new JsonObject { [key] = Int(recipe[key]) });
			}
			return new JsonObject { [idKey] = id, ["components"] = components, ["used_in"] = usedIn };
		}

		private JsonArray Achievements(User user)
		{
			return new JsonArray(Seeded(user, "achievements").Select(a => (JsonNode)WithProgress(a, user)).ToArray());
		}

		private JsonObject WithProgress(JsonNode achievement, User user)
		{
			JsonObject copy = achievement.DeepClone().AsObject();
			copy["progress"] = Progress(achievement, user);
			return copy;
		}

		private bool IsComplete(JsonNode achievement, User user)
		{
			return Progress(achievement, user) >= Int(achievement["max_progress"]);
		}

		/// <summary>
		/// Progress read off the state where the objective names it: a campaign's progress, a base upgrade's level,
		/// the player's level, the number of units owned; otherwise the progress kept with the objective.
		/// </summary>
		private int Progress(JsonNode achievement, User user)
		{
			JsonNode req = achievement["req"];
			if (req?["campaign"] != null)
				return user.Campaigns.Where(c => Int(c["id"]) == Int(req["campaign"]["id"])).Select(c => Int(c["progress"])).FirstOrDefault();
			if (req?["base_upgrade"] != null)
				return user.Upgrades.Where(u => Int(u["upgrade_id"]) == Int(req["base_upgrade"]["upgrade"])).Select(u => Int(u["level"])).FirstOrDefault();
			if (req?["units"] != null)
				return user.Units.Count;
			if (Int(achievement["type"]) == 4)
				return Int(user.Data["level"]);
			return Int(achievement["progress"]);
		}

		/// <summary>
		/// The player's own list (objectives or events) as the seed gave it to that player, made on first use; a
		/// relative end (end_in seconds, events also start_ago) becomes a time from now.
		/// </summary>
		private JsonArray Seeded(User user, string list)
		{
			JsonArray made = list == "events" ? user.ActiveEvents : user.Achievements;
			if (made != null)
				return made;
			made = new JsonArray();
			JsonNode entry = _state.Seed["users"].AsArray().FirstOrDefault(u => Int(u["user_id"]) == user.Id);
			foreach (JsonNode seeded in entry?[list]?.AsArray() ?? new JsonArray())
			{
				JsonObject item = seeded.DeepClone().AsObject();
				if (item["end_in"] != null)
					item["end_time"] = State.Now + Int(item["end_in"]);
				if (item["start_ago"] != null)
					item["start_time"] = State.Now - Int(item["start_ago"]);
				made.Add(item);
			}
			if (list == "events")
				user.ActiveEvents = made;
			else
				user.Achievements = made;
			return made;
		}
	}
}
