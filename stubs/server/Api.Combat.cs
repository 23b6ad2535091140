// Stand-in for the game's server: the battle model. A battle's battle_data is its whole record; hands, field and health
// are worked out from its turn log, the turns are played by plain arithmetic and the end of a battle pays its rewards.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		private const int FieldSlots = 8;
		private const int Lanes = 4;

		/// <summary>
		/// One side of a battle as its turn log leaves it.
		/// </summary>
		private class Side
		{
			public JsonObject Deck;
			/// <summary>The commander's uid in actions: -1 on the attacking side, -2 on the defending side.</summary>
			public int Commander;
			public int Health;
			public bool HasDrawn;
			public List<int> Undrawn = new List<int>();
			public List<int> Hand = new List<int>();
			/// <summary>Slot (field order) to the uid of the unit standing there.</summary>
			public SortedDictionary<int, int> Field = new SortedDictionary<int, int>();
			public Dictionary<int, int> Life = new Dictionary<int, int>();
		}

		/// <summary>
		/// A campaign's battle: the enemy commander's health grows with the campaign's power level.
		/// </summary>
		private JsonObject CampaignBattle(User user, int campaignId)
		{
			JsonObject battle = NewBattle(user, campaignId);
			battle["enemy_maxhealth"] = (int)_state.Seed["battle"]["campaign_health"] * Power(Campaign(user, campaignId));
			return battle;
		}

		private static JsonObject Campaign(User user, int campaignId)
		{
			return user.Campaigns.Select(c => c.AsObject()).FirstOrDefault(c => Int(c["id"]) == campaignId);
		}

		private static int Power(JsonObject campaign)
		{
			return campaign != null ? Int(campaign["power_level"]) : 1;
		}

		/// <summary>
		/// The player places a card from the hand on a free slot of the player's waiting turn; the turns then play on.
		/// </summary>
		private void PlayCard(JsonObject reply, User user, NameValueCollection args)
		{
			JsonObject battle = ActiveBattle(user);
			if (battle == null || battle["battle_id"].ToString() != args["battle_id"])
			{
				Fail(reply, "There is no battle in progress.");
				return;
			}
			Side[] sides = Sides(battle);
			Side player = sides[0];
			JsonObject turns = battle["turn"].AsObject();
			int turn = turns.Count;
			JsonObject entry = turns[turn.ToString()].AsObject();
			int uid = Int(args["card_uid"]);
			int slot = Int(args["field_order"]);
			if (turn % 2 == 0 || entry.ContainsKey("plays"))
				Fail(reply, "It is not your turn.");
			else if (!player.Hand.Contains(uid))
				Fail(reply, "That card is not in your hand.");
			else if (slot < 0 || slot >= FieldSlots || player.Field.ContainsKey(slot))
				Fail(reply, "That slot is taken.");
			else
			{
				Play(entry, player, uid, slot);
				Fight(user, battle, sides, turn);
				BattleReply(reply, user);
			}
		}

		/// <summary>
		/// The player gives up: the battle ends at once as a defeat, and the active squad takes its retreat_damage on the
		/// damage not yet repaired (one point a repair_speed seconds, as the client counts it) and repairs from now.
		/// </summary>
		private void ForfeitBattle(JsonObject reply, User user, NameValueCollection args)
		{
			JsonObject battle = ActiveBattle(user);
			if (battle == null)
			{
				Fail(reply, "There is no battle in progress.");
				return;
			}
			EndBattle(user, battle, false);
			JsonNode deck = Deck(user, Int(user.Data["active_deck"]));
			long now = State.Now;
			long repaired = (now - (long)deck["repair_start_time"]) / Int(deck["repair_speed"]);
			deck["squad_damage"] = Math.Max(Int(deck["squad_damage"]) - repaired, 0) + Int(deck["retreat_damage"]);
			deck["repair_start_time"] = now;
			deck["repair_end_time"] = now + (long)deck["squad_damage"] * Int(deck["repair_speed"]);
			BattleReply(reply, user);
			reply["user_decks"] = user.Decks.DeepClone();
		}

		private static JsonObject ActiveBattle(User user)
		{
			return user.Battle != null && !user.Battle.ContainsKey("winner") ? user.Battle : null;
		}

		private void BattleReply(JsonObject reply, User user)
		{
			reply["battle_data"] = user.Battle.DeepClone();
			reply["user_data"] = user.Data.DeepClone();
			reply["current_campaigns"] = user.Campaigns.DeepClone();
		}

		/// <summary>
		/// Both sides, the player's (the host's, who attacks) first, replayed from the turn log: draws fill the hand,
		/// plays put units on the field, each action takes its value off every target.
		/// </summary>
		private static Side[] Sides(JsonObject battle)
		{
			Side[] sides = { NewSide(battle["attack_deck"].AsObject(), -1, Int(battle["player_maxhealth"])),
				NewSide(battle["defend_deck"].AsObject(), -2, Int(battle["enemy_maxhealth"])) };
			foreach (KeyValuePair<string, JsonNode> pair in battle["turn"].AsObject())
			{
				Side side = sides[(Int(pair.Key) + 1) % 2];
				foreach (JsonNode draw in pair.Value["draws"]?.AsArray() ?? new JsonArray())
				{
					side.Undrawn.Remove(Int(draw));
					side.Hand.Add(Int(draw));
					side.HasDrawn = true;
				}
				foreach (JsonNode play in pair.Value["plays"]?.AsArray() ?? new JsonArray())
				{
					side.Hand.Remove(Int(play["card_uid"]));
					side.Field[Int(play["field_order"])] = Int(play["card_uid"]);
				}
				foreach (JsonNode action in pair.Value["actions"]?.AsArray() ?? new JsonArray())
				{
					foreach (JsonNode target in action["targets"].AsArray())
						Hit(sides, Int(target), Int(action["value"]));
				}
			}
			return sides;
		}

		private static Side NewSide(JsonObject deck, int commander, int health)
		{
			Side side = new Side { Deck = deck, Commander = commander, Health = health };
			foreach (KeyValuePair<string, JsonNode> card in deck)
			{
				side.Undrawn.Add(Int(card.Key));
				side.Life[Int(card.Key)] = Int(card.Value["health"]);
			}
			return side;
		}

		/// <summary>
		/// Damage to a commander or a unit; a unit left without health leaves the field.
		/// </summary>
		private static void Hit(Side[] sides, int target, int value)
		{
			foreach (Side side in sides)
			{
				if (side.Commander == target)
					side.Health -= value;
				else if (side.Life.ContainsKey(target))
				{
					side.Life[target] -= value;
					if (side.Life[target] <= 0)
						side.Field.Remove(side.Field.First(slot => slot.Value == target).Key);
				}
			}
		}

		private static void Play(JsonObject entry, Side side, int uid, int slot)
		{
			side.Hand.Remove(uid);
			side.Field[slot] = uid;
			entry["plays"] = new JsonArray(new JsonObject { ["card_uid"] = uid, ["field_order"] = slot });
		}

		/// <summary>
		/// The side whose turn it is attacks; then the next turns follow, each side drawing, the enemy playing its first
		/// card on its first free slot, and attacking, until the player holds a card to choose or a commander falls. At
		/// the seed's last turn the attacker has lost.
		/// </summary>
		private void Fight(User user, JsonObject battle, Side[] sides, int turn)
		{
			JsonObject turns = battle["turn"].AsObject();
			while (true)
			{
				Side side = sides[(turn + 1) % 2];
				Side other = sides[turn % 2];
				Attack(turns[turn.ToString()].AsObject(), side, other, sides);
				if (other.Health <= 0 || turn >= (int)_state.Seed["battle"]["max_turns"])
				{
					EndBattle(user, battle, other.Health <= 0 && side == sides[0]);
					return;
				}
				turn++;
				JsonObject entry = new JsonObject();
				turns[turn.ToString()] = entry;
				Draw(entry, other);
				if (other == sides[0] && other.Hand.Count > 0)
					return;
				int free = Enumerable.Range(0, FieldSlots).FirstOrDefault(slot => !other.Field.ContainsKey(slot), -1);
				if (other != sides[0] && other.Hand.Count > 0 && free >= 0)
					Play(entry, other, other.Hand[0], free);
			}
		}

		/// <summary>
		/// A side's first turn draws the seed's number of cards, each later one a card, while the deck lasts.
		/// </summary>
		private void Draw(JsonObject entry, Side side)
		{
			int count = side.HasDrawn ? 1 : (int)_state.Seed["battle"]["draws"];
			List<int> drawn = side.Undrawn.Take(count).ToList();
			side.Undrawn.RemoveRange(0, drawn.Count);
			side.Hand.AddRange(drawn);
			side.HasDrawn = true;
			entry["draws"] = new JsonArray(drawn.Select(uid => (JsonNode)uid).ToArray());
		}

		/// <summary>
		/// Each unit of the side, slot by slot, hits the first enemy unit in its lane (front row first), or else the
		/// enemy commander, for its attack.
		/// </summary>
		private static void Attack(JsonObject entry, Side side, Side other, Side[] sides)
		{
			JsonArray actions = new JsonArray();
			foreach (KeyValuePair<int, int> unit in side.Field.ToList())
			{
				if (other.Health <= 0)
					break;
				int lane = unit.Key % Lanes;
				int target = other.Field.TryGetValue(lane, out int front) ? front
					: other.Field.TryGetValue(lane + Lanes, out int back) ? back : other.Commander;
				int value = Int(side.Deck[unit.Value.ToString()]["attack"]);
				actions.Add(new JsonObject { ["card_uid"] = unit.Value, ["skill_id"] = "0", ["targets"] = new JsonArray(target), ["value"] = value });
				Hit(sides, target, value);
			}
			entry["actions"] = actions;
		}

		/// <summary>
		/// The battle's outcome and the player's rewards, the seed's win or loss rewards times the campaign's power
		/// level: credits (up to the cap), XP with the levels it reaches, scrap (up to the cap); a won campaign
		/// mission moves the campaign's progress on, and a campaign at its last mission is beaten.
		/// </summary>
		private void EndBattle(User user, JsonObject battle, bool won)
		{
			JsonObject campaign = Campaign(user, Int(battle["mission_id"]));
			int power = Power(campaign);
			JsonNode pay = _state.Seed["battle"][won ? "win" : "loss"];
			int gold = Int(pay["gold"]) * power;
			int xp = Int(pay["xp"]) * power;
			int sp = Int(pay["sp"]) * power;
			JsonObject data = user.Data;
			data["money"] = Math.Min(Int(data["money"]) + gold, Int(data["money_cap"]));
			data["salvage"] = Math.Min(Int(data["salvage"]) + sp, Int(data["caps"]["max_salvage"]));
			data["xp"] = Int(data["xp"]) + xp;
			JsonArray levels = _state.Seed["levels"].AsArray();
			int level = levels.Count(l => Int(l["xp"]) <= Int(data["xp"]));
			data["level"] = level;
			data["level_name"] = levels[level - 1]["name"].DeepClone();
			data["base_xp"] = levels[level - 1]["xp"].DeepClone();
			data["next_xp"] = levels[Math.Min(level, levels.Count - 1)]["xp"].DeepClone();
			if (won && campaign != null)
			{
				campaign["progress"] = Math.Min(Int(campaign["progress"]) + 1, Int(campaign["max_progress"]));
				if (Int(campaign["progress"]) >= Int(campaign["max_progress"]) && Int(campaign["level"]) <= 0)
					campaign["level"] = 1;
			}
			// The player who was attacked gets the battle's report.
			if (_state.Users.TryGetValue(Int(battle["enemy_id"]), out User attacked))
				Social.AddBattleReport(attacked, user, !won, 0, 0, 0);
			battle["winner"] = won;
			battle["rewards"] = new JsonArray(new JsonObject
			{
				["user_id"] = user.Id.ToString(), ["gold"] = gold, ["xp"] = xp, ["sp"] = sp, ["card"] = new JsonArray(), ["items"] = new JsonArray()
			});
		}
	}
}
