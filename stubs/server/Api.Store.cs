// Stand-in for the game's server: the store (its items, the featured item, a box of units, purchases with credits
// and Volt Coins, credits bought with Volt Coins) and the real-money packs, whose receipts are taken as the app store
// stand-in writes them.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// The cost types and the box's item type, as the client's StoreManager and ItemType have them.
		/// </summary>
		private const int CostTypeGold = 0;
		private const int CostTypeWarBonds = 1;
		private const int ItemTypeGacha = 1;

		private void GetStoreData(JsonObject reply, User user, NameValueCollection args)
		{
			StoreReply(reply, user);
		}

		/// <summary>
		/// Takes the item's price in the currency it is priced in and gives what it holds.
		/// </summary>
		private void BuyStoreItem(JsonObject reply, User user, NameValueCollection args)
		{
			JsonNode item = StoreItems(user).FirstOrDefault(i => Int(i["id"]) == Int(args["item_id"]));
			bool warBonds = item != null && Int(item["hc_cost"]) > 0;
			int cost = item == null ? 0 : Int(item[warBonds ? "hc_cost" : "sc_cost"]);
			string currency = warBonds ? "tokens" : "money";
			if (item == null)
				Fail(reply, "That item is no longer in the store.");
			else if (!string.IsNullOrEmpty((string)item["google_bundle"]))
				Fail(reply, "That item is sold in the app store.");
			else if (Int(args["cost_type"]) != (warBonds ? CostTypeWarBonds : CostTypeGold) || Int(args["expected_cost"]) != cost)
				Fail(reply, "The price has changed.");
			else if (Int(item["factory_level_req"]) > FactoryLevel(user))
				Fail(reply, "Upgrade the Factory to buy this.");
			else if (Int(user.Data[currency]) < cost)
				Fail(reply, warBonds ? "Not enough Volt Coins." : "Not enough credits.");
			else
			{
				AddTo(user.Data, currency, -cost);
				AddTo(user.Data, "tokens_spent", warBonds ? cost : 0);
				GiveItem(reply, user, item.AsObject());
			}
			StoreReply(reply, user);
		}

		/// <summary>
		/// Credits for Volt Coins at the store's price curve: sc_b * amount^sc_e, rounded up.
		/// </summary>
		private void BuyCoins(JsonObject reply, User user, NameValueCollection args)
		{
			int amount = Int(args["amount"]);
			JsonObject pricing = _state.Seed["init"].AsObject();
			int cost = (int)Math.Ceiling(Float(pricing["sc_b"]) * Math.Pow(amount, Float(pricing["sc_e"])));
			if (Int(user.Data["tokens"]) < cost)
				Fail(reply, "Not enough Volt Coins.");
			else
			{
				AddTo(user.Data, "tokens", -cost);
				AddTo(user.Data, "tokens_spent", cost);
				AddTo(user.Data, "money", amount);
			}
			reply["user_data"] = user.Data.DeepClone();
		}

		private void GetPurchaseIdentifiers(JsonObject reply, User user, NameValueCollection args)
		{
			reply["identifiers"] = _state.Seed["store"]["identifiers"].DeepClone();
		}

		/// <summary>
		/// A paid purchase: the receipt names the product; a pack gives its Volt Coins, a bundle the store item it is.
		/// </summary>
		private void VerifyPurchase(JsonObject reply, User user, NameValueCollection args)
		{
			if (_state.StoreConfirms == null || !_state.StoreConfirms(args["receipt_data"], args["signature"]))
			{
				Fail(reply, "The store does not confirm this purchase.");
				return;
			}
			string productId = null;
			try
			{
				productId = (string)JsonNode.Parse(args["receipt_data"] ?? "")?["productId"];
			}
			catch (JsonException)
			{
			}
			JsonNode pack = _state.Seed["store"]["identifiers"].AsArray().FirstOrDefault(p => (string)p["product_id"] == productId);
			if (pack == null)
			{
				Fail(reply, "The receipt names nothing on sale.");
				return;
			}
			int coins = Int(pack["wbs"]);
			AddTo(user.Data, "tokens", coins);
			AddTo(user.Data, "tokens_bought", coins);
			JsonNode bundle = StoreItems(user).FirstOrDefault(i => (string)i["google_bundle"] == productId);
			if (bundle != null)
			{
				user.Store.Remove(bundle);
				GiveItem(reply, user, bundle.AsObject());
			}
			reply["product_id"] = productId;
			reply["quantity"] = coins;
			reply["purchase_type"] = bundle != null ? "bundle" : "hc";
			reply["expected_gross"] = (Int(pack["display_price"]) / 100.0).ToString("0.00", CultureInfo.InvariantCulture);
			reply["currency_type"] = "USD";
			reply["receipt_json"] = args["receipt_data"];
			reply["user_data"] = user.Data.DeepClone();
		}

		/// <summary>
		/// The user's store: the seed's items, a timed one ending its set time after the user first saw the store.
		/// Items whose time has run out are gone.
		/// </summary>
		private JsonArray StoreItems(User user)
		{
			if (user.Store == null)
			{
				user.Store = new JsonArray();
				foreach (JsonNode seed in _state.Seed["store"]["items"].AsArray())
				{
					JsonObject item = seed.DeepClone().AsObject();
					if (item.TryGetPropertyValue("ends_in", out JsonNode endsIn))
					{
						item.Remove("ends_in");
						item["start_time"] = State.Now;
						item["end_time"] = State.Now + Int(endsIn);
					}
					user.Store.Add(item);
				}
			}
			foreach (JsonNode item in user.Store.Where(i => Int(i["end_time"]) > 0 && Int(i["end_time"]) <= State.Now).ToList())
				user.Store.Remove(item);
			return user.Store;
		}

		private void StoreReply(JsonObject reply, User user)
		{
			JsonArray items = StoreItems(user);
			reply["store_items"] = items.DeepClone();
			JsonNode featured = items.FirstOrDefault(i => Int(i["id"]) == Int(_state.Seed["store"]["banner"]));
			if (featured != null)
				reply["store_banner"] = featured.DeepClone();
			reply["user_data"] = user.Data.DeepClone();
		}

		/// <summary>
		/// What an item holds goes to the user: its unit (a box's next unit), Volt Coins and scrap.
		/// </summary>
		private void GiveItem(JsonObject reply, User user, JsonObject item)
		{
			JsonArray newUnits = new JsonArray();
			if (Int(item["item_type"]) == ItemTypeGacha)
				newUnits.Add(Pull(user, item));
			else if (Int(item["card"]) > 0)
				newUnits.Add(NewUnit(user, Int(item["card"]), Math.Max(1, Int(item["card_level"]))));
			AddTo(user.Data, "tokens", Int(item["tokens"]));
			AddTo(user.Data, "salvage", Int(item["sp"]));
			if (newUnits.Count > 0)
				reply["new_units"] = newUnits;
			reply["user_units"] = user.Units.DeepClone();
		}

		/// <summary>
		/// One pull from a box: the first of its units not all collected yet. The box leaves the store once all are.
		/// </summary>
		private JsonObject Pull(User user, JsonObject box)
		{
			JsonArray cards = box["card"].AsArray();
			if (!(box["cards_received"] is JsonObject received))
				box["cards_received"] = received = new JsonObject();
			JsonNode next = cards.First(c => Int(received[c["id"].ToString()]) < Int(c["count"]));
			string id = next["id"].ToString();
			received[id] = (Int(received[id]) + 1).ToString();
			if (cards.All(c => Int(received[c["id"].ToString()]) >= Int(c["count"])))
				user.Store.Remove(box);
			return NewUnit(user, Int(next["id"]), 1);
		}

		/// <summary>
		/// A unit added to the user's units, in no squad; the copy is the reply's.
		/// </summary>
		private JsonObject NewUnit(User user, int unitId, int level)
		{
			JsonObject unit = new JsonObject { ["unit_index"] = user.Units.Select(u => Int(u["unit_index"])).DefaultIfEmpty(0).Max() + 1 };
			State.Merge(unit, _state.Seed["unit_defaults"].AsObject());
			State.Merge(unit, new JsonObject { ["unit_id"] = unitId, ["level"] = level, ["deck_id"] = 0, ["slot_id"] = -1 });
			user.Units.Add(unit);
			return unit.DeepClone().AsObject();
		}

		private static int FactoryLevel(User user)
		{
			return Int(user.Upgrades.FirstOrDefault(u => Int(u["upgrade_id"]) == 1)?["level"]);
		}

		private static void AddTo(JsonObject data, string key, int amount)
		{
			data[key] = Int(data[key]) + amount;
		}

		private static double Float(JsonNode node)
		{
			double.TryParse(node?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
			return value;
		}
	}
}
