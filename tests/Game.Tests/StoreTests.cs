using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The store jobs: browsing, buying with credits and Volt Coins, boxes, new units, Volt Coin packs and credits.</summary>
	public class StoreTests
	{
		static int Money => (int)World.Veteran.Data["money"];

		static int Coins => (int)World.Veteran.Data["tokens"];

		/// <summary>The veteran on the base with the store open and its items in.</summary>
		static void OpenStore()
		{
			World.BootVeteranBase();
			// The items the base asked for on its start, then those the store asks for as it opens.
			World.RunUntil(() => Managers.Store.StoreItems.Count > 0);
			object cached = Managers.Store.StoreItems;
			Host.Program.Run("HomeBaseController onTapStore");
			World.RunUntil(() => Managers.Store.StoreItems != cached);
			World.RunUntilShown("titleLabel: Gunship");
		}

		static string Screen => Host.Program.Show();

		static void Shows(params string[] texts)
		{
			string screen = Screen;
			Assert.All(texts, text => Assert.Contains(text, screen));
		}

		/// <summary>Types the command and runs until the screen shows that text.</summary>
		static void Run(string command, string shown)
		{
			Host.Program.Run(command);
			World.RunUntilShown(shown);
		}

		/// <summary>What show prints for the first store tile with that title.</summary>
		static string Tile(string title)
		{
			string[] lines = Screen.Split('\n');
			int at = Array.FindIndex(lines, l => l.Trim() == "titleLabel: " + title);
			int start = Array.FindLastIndex(lines, at, l => l.Trim().StartsWith("gridElement"));
			int depth = lines[start].Length - lines[start].TrimStart().Length;
			int end = Array.FindIndex(lines, start + 1, l => l.Length - l.TrimStart().Length <= depth);
			return string.Join("\n", lines[start..end]);
		}

		static int NewestUnit => (int)World.Veteran.Units.Last()["unit_id"];

		[Fact]
		public void TheStoreListsItsItemsSortedWithPricesGreyingWhatTheFactoryCannotMake()
		{
			OpenStore();
			string[] titles = Screen.Split('\n').Where(l => l.Trim().StartsWith("titleLabel: ")).Select(l => l.Trim().Substring(12)).ToArray();
			Assert.Equal(new[] { "Get Volt Coins", "Field Promotion", "Recruit", "Elite Recruit", "Scrap Crate", "Supply Drop", "Starter Bundle", "Gunship" }, titles);
			Assert.Contains("costLabel: 500", Tile("Recruit"));
			Assert.Contains("costLabel: 10", Tile("Elite Recruit"));
			Assert.Contains("costLabel: $2.99", Tile("Starter Bundle"));
			Assert.Contains("blackOut", Tile("Gunship"));
			Assert.DoesNotContain("costLabel", Tile("Gunship"));
			Assert.Contains("timeLeftLabel: 2", Tile("Field Promotion"));
			// A timed tile counts down and hides when its time is up.
			World.Veteran.Store.First(i => (int)i["id"] == 5)["end_time"] = GameServer.State.Now + 3;
			Run("HomeBaseController onTapStore", "timeLeftLabel: 00:00:0");
			World.RunUntil(() => !Screen.Contains("titleLabel: Field Promotion"));
			// An item with no price shows none, and the tiles after it still show theirs.
			World.Veteran.Store.Add(System.Text.Json.Nodes.JsonNode.Parse("{\"id\": 8, \"name\": \"Gift\", \"picture\": \"store_unit\", \"card\": 4, \"factory_level_req\": 0}"));
			Run("HomeBaseController onTapStore", "titleLabel: Gift");
			Assert.Contains("titleLabel: Recruit", Screen);
			// An animated picture is replaced, not piled up, when its tile is drawn again.
			World.Veteran.Store.First(i => (int)i["id"] == 1)["anim_picture"] = "recruit_anim";
			Run("HomeBaseController onTapStore", "recruit_anim");
			World.Run("HomeBaseController onTapStore");
			Assert.Single(Screen.Split('\n'), l => l.Contains("recruit_anim"));
		}

		[Fact]
		public void BuyingWithCreditsTakesThemGivesTheUnitAndRefreshesTheStore()
		{
			OpenStore();
			int units = World.Veteran.Units.Count;
			Run("tap gridElement(Clone)#2", "newUnitsPopup [popup]");
			// The crate lands and opens on the unit won.
			World.RunUntilShown("nameLabel: Tank");
			Shows("TitleTextSlot:  - Tank");
			Assert.Equal(4500, Money);
			Assert.Equal(units + 1, World.Veteran.Units.Count);
			Assert.Equal(4, NewestUnit);
			// The store, its banner too, is as the reply left it.
			Shows("softCurrencyLabel: 4500/", "bannerName: Supply Drop");
			// A purchase that gave a unit says nothing of cards; one that gave none says so.
			Assert.DoesNotContain("MessagePopup [popup]", Screen);
			Host.Program.Run("NewUnitPopup CloseButtonTapped");
			Run("tap gridElement(Clone)#4", "MessagePopup [popup]");
			Assert.Equal(4300, Money);
			Assert.Equal(50, (int)World.Veteran.Data["salvage"]);
			Assert.Equal(units + 1, World.Veteran.Units.Count);
		}

		[Fact]
		public void BuyingWithVoltCoinsAsksFirstAndShortOfThemOffersPacks()
		{
			OpenStore();
			Run("tap gridElement(Clone)#3", "storeInfoPopup [popup]");
			Shows("PriceText: 10");
			Assert.Equal(100, Coins);
			Run("StoreInfoPopup YesTapped", "newUnitsPopup [popup]");
			Assert.Equal(90, Coins);
			Assert.Equal(5, NewestUnit);
			Host.Program.Run("NewUnitPopup CloseButtonTapped");
			// The Gunship costs 150.
			Run("tap gridElement(Clone)#7", "storeInfoPopup [popup]");
			Run("StoreInfoPopup YesTapped", "WarBondPopup [popup]");
			Assert.Equal(90, Coins);
		}

		[Fact]
		public void ARealMoneyBundleGoesToTheAppStoreWhichTakesNoPayment()
		{
			OpenStore();
			int units = World.Veteran.Units.Count;
			Run("tap gridElement(Clone)#6", "PriceText: $2.99");
			Host.Program.Run("StoreInfoPopup YesTapped");
			World.RunUntil(() => !Screen.Contains("titleLabel: Starter Bundle"));
			Assert.False(Managers.IAP.IsTransactionPending);
			Assert.Equal(100, Coins);
			Assert.Equal(units, World.Veteran.Units.Count);
			Assert.Contains(World.Veteran.Store, i => (int)i["id"] == 7);
		}

		[Fact]
		public void TheFeaturedBannerOpensItsBox()
		{
			OpenStore();
			Run("storeBanner OnTapped", "gachaPopup [popup]");
			// The banner in the store, and the box's popup under its name.
			string[] screen = Screen.Split("gachaPopup");
			Assert.Contains("bannerName: Supply Drop", screen[0]);
			Assert.Contains("timeLeftLabel: Limited Time!", screen[0]);
			Assert.Contains("TitleTextSlot: Supply Drop", screen[1]);
		}

		[Fact]
		public void EachPullFromTheBoxGivesANewUnitUntilTheBoxIsEmpty()
		{
			OpenStore();
			Run("tap gridElement(Clone)#5", "gachaPopup [popup]");
			Shows("cost: 20", "Label: 0/2");
			Host.Program.Run("GachaPopup ShowInstr");
			Shows("MessagePopup [popup]");
			int units = World.Veteran.Units.Count;
			foreach ((int unit, string name) in new[] { (3, "Medic"), (5, "Sniper"), (6, "Gunship"), (6, "Gunship") })
			{
				Host.Program.Run("GachaPopup PurchaseGacha");
				World.RunUntil(() => World.Veteran.Units.Count == units + 1 && Screen.Contains("newUnitsPopup [popup]"));
				units++;
				Assert.Equal(unit, NewestUnit);
				World.RunUntilShown("nameLabel: " + name);
				Host.Program.Run("NewUnitPopup CloseButtonTapped");
			}
			Assert.Equal(20, Coins);
			World.RunUntil(() => !Screen.Contains("gachaPopup [popup]"));
			Assert.DoesNotContain("titleLabel: Supply Drop", Screen);
			// Nor does the banner stay that featured it.
			Assert.DoesNotContain("bannerName", Screen);
		}

		[Fact]
		public void TheNewUnitPopupOffersTheSameItemAgain()
		{
			OpenStore();
			Run("tap gridElement(Clone)#2", "buyAgainButton");
			Shows("buyAgainCost: 500");
			Host.Program.Run("NewUnitPopup onBuyAgainTapped");
			World.RunUntil(() => Money == 4000);
			Assert.Equal(4, NewestUnit);
		}

		[Fact]
		public void VoltCoinPacksComeFromTheServerAndTheAppStoreTakesNoPayment()
		{
			OpenStore();
			Run("tap gridElement", "WarBondPopup [popup]");
			string packs = Screen;
			Assert.Contains("titleLabel: 120", packs);
			Assert.Contains("costLabel: $9.99", packs);
			Assert.DoesNotContain("$2.99", packs.Substring(packs.IndexOf("WarBondPopup")));
			Host.Program.Run("tap WarBondPopup/storeGrid/gridElement");
			World.RunUntil(() => !Screen.Contains("WarBondPopup [popup]"));
			// A second tap on a pack ends as the first did.
			Run("tap gridElement", "WarBondPopup [popup]");
			Host.Program.Run("tap WarBondPopup/storeGrid/gridElement");
			World.RunUntil(() => !Screen.Contains("WarBondPopup [popup]"));
			Assert.False(Managers.IAP.IsTransactionPending);
			Assert.Equal(100, Coins);
			Assert.Equal(0, (int)World.Veteran.Data["tokens_bought"]);
		}

		[Fact]
		public void ShortOfCreditsTheStoreSellsThemForVoltCoins()
		{
			OpenStore();
			// The Field Promotion costs 5050 credits, 50 more than the veteran has.
			Run("tap gridElement(Clone)#1", "buyCoinsPopup [popup]");
			Shows("coinsLabel: 50", "costLabel: 50");
			Host.Program.Run("BuyCoinsPopup onBuyTapped");
			World.RunUntil(() => Managers.Player.Gold == 5050);
			Assert.Equal(50, Coins);
			Host.Program.Run("tap gridElement(Clone)#1");
			World.RunUntil(() => Managers.Player.Gold == 0);
			Assert.Equal(2, NewestUnit);
			// 500 credits would cost 500 Volt Coins, more than the 50 left.
			Run("tap gridElement(Clone)#2", "buyCoinsPopup [popup]");
			Run("BuyCoinsPopup onBuyTapped", "WarBondPopup [popup]");
			Assert.Equal(0, Money);
			Assert.Equal(50, Coins);
		}

		[Fact]
		public void TheAlternateStoreListBuysFromItsDetailPanelAndOnlyTheServerChecks()
		{
			World.BootVeteranBase();
			World.RunUntil(() => Managers.Store.StoreItems.Count > 0);
			// Nothing in the game opens this list; here it sits on the base as a scene would hold it.
			GameObject holder = new GameObject("storeList");
			holder.SetActive(false);
			holder.transform.parent = GameObject.Find("HomeBaseController").transform;
			StorePopup list = holder.AddComponent<StorePopup>();
			holder.SetActive(true);
			list.OpenPopup();
			World.RunUntilShown("NameLabel: Recruit");
			Host.Program.Send("infoPanel", "YesTapped", null);
			World.RunUntil(() => Money == 4500);
			Assert.Equal(4, NewestUnit);
			int units = World.Veteran.Units.Count;
			// The Gunship: first too few Volt Coins, then too low a factory, both refused by the server alone.
			list.loadItem(4);
			Host.Program.Send("infoPanel", "YesTapped", null);
			World.RunUntilShown("MessagePopup [popup]");
			World.Veteran.Data["tokens"] = 200;
			Host.Program.Send("MessagePopup", "CloseButtonTapped", null);
			Host.Program.Send("infoPanel", "YesTapped", null);
			World.RunUntilShown("MessagePopup [popup]");
			// A bundle is not sold for currency.
			list.loadItem(7);
			Host.Program.Send("MessagePopup", "CloseButtonTapped", null);
			Host.Program.Send("infoPanel", "YesTapped", null);
			World.RunUntilShown("MessagePopup [popup]");
			Assert.Equal(200, Coins);
			Assert.Equal(units, World.Veteran.Units.Count);
			Assert.Contains(World.Veteran.Store, i => (int)i["id"] == 7);
		}

		[Fact]
		public void APaidPurchaseIsVerifiedByTheServerBeforeItGivesAnything()
		{
			World.BootVeteranBase();
			World.RunUntil(() => Managers.IAP.Items.Count > 0);
			Assert.Equal(new[] { "voltcoins_50", "voltcoins_120", "voltcoins_300", "bundle_starter" }, Managers.IAP.Items.Select(p => p.ProductID));
			Assert.Equal(1, Managers.IAP.Items[3].Hidden);
			// A receipt the store does not confirm gives nothing.
			Dictionary<string, string> forged = new Dictionary<string, string>
			{
				["user_id"] = "5000001", ["password"] = "veteran", ["platform"] = "google",
				["receipt_data"] = "{\"orderId\":\"order.1\",\"productId\":\"voltcoins_120\"}", ["signature"] = "signed.1"
			};
			using (HttpClient client = new HttpClient())
			{
				Assert.Contains("\"result\":false", client.PostAsync(World.Server.Url + "?message=verifyPurchase", new FormUrlEncodedContent(forged)).Result.Content.ReadAsStringAsync().Result);
			}
			Assert.Equal(100, Coins);
			AppStoreBilling.Paid = true;
			World.Server.State.StoreConfirms = (receipt, signature) => true;
			Run("HomeBaseController onTapPremiumCurrency", "WarBondPopup [popup]");
			Host.Program.Run("tap gridElement(Clone)");
			World.RunUntil(() => Coins == 220 && !Screen.Contains("WarBondPopup [popup]"));
			Assert.Equal(120, (int)World.Veteran.Data["tokens_bought"]);
			// The bundle gives its unit and Volt Coins and leaves the store.
			int units = World.Veteran.Units.Count;
			Run("HomeBaseController onTapStore", "titleLabel: Starter Bundle");
			Run("tap gridElement(Clone)#6", "PriceText: $2.99");
			Run("StoreInfoPopup YesTapped", "newUnitsPopup [popup]");
			Assert.Equal(270, Coins);
			Assert.Equal(units + 1, World.Veteran.Units.Count);
			Assert.Equal(4, NewestUnit);
			Assert.DoesNotContain(World.Veteran.Store, i => (int)i["id"] == 7);
		}
	}
}
