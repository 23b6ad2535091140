// Stand-in for the game's server: squads and their repairs, equipment on units, fusion in the forge and salvage.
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
		/// At most this many units in a squad, at least one, as the client allows.
		/// </summary>
		private const int MaxSquadUnits = 8;

		/// <summary>
		/// Puts the listed units ({"slot": "unit_index"}) in the squad; the squad's other units go back to the reserves.
		/// </summary>
		private void SetDeckUnits(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode deck = Deck(user, Int(args["deck_id"]));
			JsonObject slots = JsonNode.Parse(args["units"] ?? "{}") as JsonObject;
			List<JsonNode> units = slots?.Select(slot => Unit(user, Int(slot.Value))).ToList();
			if (deck == null || units == null || units.Contains(null))
				Fail(reply, "Unknown squad or unit.");
			else if (units.Count < 1 || units.Count > MaxSquadUnits)
				Fail(reply, "A squad holds 1 to " + MaxSquadUnits + " units.");
			else
			{
				foreach (JsonNode unit in user.Units.Where(u => Int(u["deck_id"]) == Int(deck["deck_id"])))
					PlaceUnit(unit, 0, -1);
				foreach (KeyValuePair<string, JsonNode> slot in slots)
					PlaceUnit(Unit(user, Int(slot.Value)), Int(deck["deck_id"]), Int(slot.Key));
				if (Int(args["activeYN"]) > 0)
					user.Data["active_deck"] = deck["deck_id"].DeepClone();
			}
			SquadReply(reply, user);
		}

		private void SetActiveDeck(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode deck = Squad(reply, user, args);
			if (deck != null)
				user.Data["active_deck"] = deck["deck_id"].DeepClone();
			SquadReply(reply, user);
		}

		/// <summary>
		/// Ends the squad's repairs now for the Volt Coins the time left costs.
		/// </summary>
		private void RushRepairs(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode deck = Squad(reply, user, args);
			if (deck != null && Spend(reply, user, (long)deck["repair_end_time"] - State.Now))
			{
				deck["squad_damage"] = 0;
				deck["repair_start_time"] = State.Now;
				deck["repair_end_time"] = State.Now;
			}
			SquadReply(reply, user);
		}

		/// <summary>
		/// Puts an owned item on the unit, if one is free (owned and not on another unit).
		/// </summary>
		private void EquipUnit(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode unit = Unit(user, Int(args["unit_index"]));
			int item = Int(args["equipment_id"]);
			int used = user.Units.Count(u => Int(u["equipment_id"]) == item && u != unit);
			if (unit == null || !_state.Seed["init"]["equipment"].AsArray().Any(e => Int(e["id"]) == item))
				Fail(reply, "Unknown unit or item.");
			else if (ItemCount(user, item) - used <= 0)
				Fail(reply, "You have no free item of this kind.");
			else
				unit["equipment_id"] = item;
			ItemReply(reply, user);
		}

		private void UnequipUnit(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode unit = Unit(user, Int(args["unit_index"]));
			if (unit == null)
				Fail(reply, "Unknown unit.");
			else
				unit["equipment_id"] = 0;
			ItemReply(reply, user);
		}

		/// <summary>
		/// Starts a researched recipe in the idle forge: the component units ([unit_index, ...], one a card the recipe
		/// needs) and the items it needs are used up, and the forge's timer runs for the recipe's time.
		/// </summary>
		private void StartFusion(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode recipe = Recipes(user).FirstOrDefault(r => Int(r["id"]) == Int(args["fusion_id"]));
			List<JsonNode> units = (JsonNode.Parse(args["components"] ?? "[]") as JsonArray ?? new JsonArray())
				.Select(index => Unit(user, Int(index))).ToList();
			JsonArray resource = recipe?["resource"].AsArray();
			List<int> cards = resource?.Where(r => r["card_id"] != null).Select(r => Int(r["card_id"])).OrderBy(c => c).ToList();
			if (recipe == null || Int(recipe["researched"]) <= 0)
				Fail(reply, "This fusion is not researched.");
			else if (Int(user.Tasks["forging_item_id"]) > 0)
				Fail(reply, "The forge is busy.");
			else if (units.Contains(null) || units.Distinct().Count() != units.Count
				|| !units.Select(u => Int(u["unit_id"])).OrderBy(c => c).SequenceEqual(cards))
				Fail(reply, "The fusion needs other units.");
			else if (units.Any(u => Int(user.Tasks["unit_upgrade_index"]) == Int(u["unit_index"])))
				Fail(reply, "Units upgrading can't be fused.");
			else if (resource.Any(r => r["item_id"] != null && ItemCount(user, Int(r["item_id"])) < Int(r["number"])))
				Fail(reply, "You do not have the items this fusion needs.");
			else
			{
				foreach (JsonNode unit in units)
					user.Units.Remove(unit);
				foreach (JsonNode item in resource.Where(r => r["item_id"] != null))
					SetItemCount(user, Int(item["item_id"]), ItemCount(user, Int(item["item_id"])) - Int(item["number"]));
				user.Tasks["forging_item_id"] = recipe["id"].DeepClone();
				user.Tasks["forging_start_time"] = State.Now;
				user.Tasks["forging_end_time"] = State.Now + Int(recipe["time"]);
			}
			ItemReply(reply, user);
			SquadReply(reply, user);
			reply["user_tasks"] = user.Tasks.DeepClone();
		}

		/// <summary>
		/// Ends the forge's timer now for the Volt Coins the time left costs; the fusion is then collected.
		/// </summary>
		private void RushFusion(JsonObject reply, User user, NameValueCollection args)
		{
			if (Int(user.Tasks["forging_item_id"]) <= 0)
				Fail(reply, "Nothing is fusing.");
			else if (Spend(reply, user, (long)user.Tasks["forging_end_time"] - State.Now))
				user.Tasks["forging_end_time"] = State.Now;
			reply["user_data"] = user.Data.DeepClone();
			reply["user_tasks"] = user.Tasks.DeepClone();
		}

		/// <summary>
		/// Hands out the forge's finished fusion: its units as new_units, or its items; the forge is idle again.
		/// </summary>
		private void CompleteStoreItem(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode recipe = Recipes(user).FirstOrDefault(r => Int(r["id"]) == Int(user.Tasks["forging_item_id"]));
			if (recipe != null && (long)user.Tasks["forging_end_time"] <= State.Now)
			{
				int number = recipe["number"] != null ? Int(recipe["number"]) : 1;
				if (Int(recipe["item_id"]) > 0)
					SetItemCount(user, Int(recipe["item_id"]), ItemCount(user, Int(recipe["item_id"])) + number);
				else
					reply["new_units"] = _state.AddUnits(user, new JsonArray(Enumerable.Range(0, number)
						.Select(i => (JsonNode)new JsonObject { ["unit_id"] = recipe["card_id"].DeepClone() }).ToArray()));
				user.Tasks["forging_item_id"] = 0;
				user.Tasks["forging_start_time"] = 0;
				user.Tasks["forging_end_time"] = 0;
			}
			ItemReply(reply, user);
			reply["user_tasks"] = user.Tasks.DeepClone();
		}

		/// <summary>
		/// Turns a reserve unit into its salvage value of scrap, up to the scrap cap.
		/// </summary>
		private void SalvageUnit(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode unit = Unit(user, Int(args["unit_index"]));
			if (unit == null)
				Fail(reply, "Unknown unit.");
			else if (Int(unit["deck_id"]) > 0 || Int(user.Tasks["unit_upgrade_index"]) == Int(unit["unit_index"]))
				Fail(reply, "Units in a squad or upgrading can't be salvaged.");
			else
			{
				user.Units.Remove(unit);
				user.Data["salvage"] = Math.Min(Int(user.Data["salvage"]) + Int(unit["salvage_value"]), Int(user.Data["caps"]["max_salvage"]));
			}
			SquadReply(reply, user);
		}

		/// <summary>
		/// The player's recipes, each marked researched when the player has its research upgrade.
		/// </summary>
		private IEnumerable<JsonNode> Recipes(User user)
		{
			foreach (JsonNode recipe in _state.Seed["fusion_recipes"].AsArray())
			{
				JsonNode made = recipe.DeepClone();
				made["researched"] = user.Upgrades.Any(u => Int(u["upgrade_id"]) == Int(recipe["upgrade_id"]) && Int(u["level"]) > 0) ? 1 : 0;
				yield return made;
			}
		}

		/// <summary>
		/// Takes the Volt Coins that rushing this many seconds costs, with the client's price curve; false, and the reply
		/// failed, when the player has too few.
		/// </summary>
		private bool Spend(JsonObject reply, User user, long seconds)
		{
			int cost = SpeedUpCost(seconds);
			if (Int(user.Data["tokens"]) < cost)
			{
				Fail(reply, "You need " + cost + " Volt Coins for that.");
				return false;
			}
			user.Data["tokens"] = Int(user.Data["tokens"]) - cost;
			user.Data["tokens_spent"] = Int(user.Data["tokens_spent"]) + cost;
			return true;
		}

		/// <summary>
		/// The squad named by deck_id; null, and the reply failed, when the user has none of that id.
		/// </summary>
		private static JsonNode Squad(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode deck = Deck(user, Int(args["deck_id"]));
			if (deck == null)
				Fail(reply, "Unknown squad.");
			return deck;
		}

		private static JsonNode Deck(User user, int deckId)
		{
			return user.Decks.FirstOrDefault(d => Int(d["deck_id"]) == deckId);
		}

		private static JsonNode Unit(User user, int unitIndex)
		{
			return user.Units.FirstOrDefault(u => Int(u["unit_index"]) == unitIndex);
		}

		private static void PlaceUnit(JsonNode unit, int deckId, int slotId)
		{
			unit["deck_id"] = deckId;
			unit["slot_id"] = slotId;
		}

		private static int ItemCount(User user, int itemId)
		{
			return Int(user.Inventory.FirstOrDefault(i => Int(i["item_id"]) == itemId)?["num_owned"]);
		}

		private static void SetItemCount(User user, int itemId, int count)
		{
			JsonNode item = user.Inventory.FirstOrDefault(i => Int(i["item_id"]) == itemId);
			if (item == null)
				user.Inventory.Add(new JsonObject { ["item_id"] = itemId, ["num_owned"] = count });
			else
				item["num_owned"] = count;
		}

		/// <summary>
		/// The squads, the units and the user, as the squad calls answer.
		/// </summary>
		private static void SquadReply(JsonObject reply, User user)
		{
			reply["user_data"] = user.Data.DeepClone();
			reply["user_decks"] = user.Decks.DeepClone();
			reply["user_units"] = user.Units.DeepClone();
		}

		/// <summary>
		/// The units and the item counts, as the equipment and forge calls answer.
		/// </summary>
		private static void ItemReply(JsonObject reply, User user)
		{
			reply["user_units"] = user.Units.DeepClone();
			reply["user_inventory"] = user.Inventory.DeepClone();
		}
	}
}
