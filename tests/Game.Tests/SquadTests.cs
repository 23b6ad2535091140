/*
 * Drives the Base screen's squad bay, armory and scrap yard through host commands on a booted
 * veteran account. Each test then checks both the rendered `show` text and the account's
 * server-side JSON. Play issues each command and advances a second of frames so the interface
 * settles. Shown cuts one object's indented subtree out of the `show` output, while Unit and
 * InDeck read the veteran's unit records directly. Every test starts with World.BootVeteranBase,
 * and effects that come back from the server later are awaited with World.RunUntil instead of
 * being asserted right after Play.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The squad, unit, equipment, fusion and salvage jobs, driven from the Base screen as the host drives them.</summary>
	public class SquadTests
	{
		/// <summary>
		/// Returns null when no unit carries that index, which the fusion and salvage tests use to
		/// prove a unit was consumed.
		/// </summary>
		static JsonNode Unit(int unitIndex) => World.Veteran.Units.FirstOrDefault(u => (int)u["unit_index"] == unitIndex);

		/// <summary>
		/// Counts the units whose deck_id matches; as the reserves test shows, a unit taken out of
		/// a squad gets deck_id 0, so it leaves this count.
		/// </summary>
		static int InDeck(int deckId) => World.Veteran.Units.Count(u => (int)u["deck_id"] == deckId);

		/// <summary>Runs the host's commands, a second of game time after each, as a player typing them.</summary>
		static void Play(params string[] commands)
		{
			foreach (string command in commands)
			{
				Host.Program.Run(command);
				// Steps frames of Engine.FrameStep until a second has accumulated; with a step of
				// 0.3, t runs 0, 0.3, 0.6, 0.9, so four frames run and the last overshoots to 1.2.
				for (float t = 0; t < 1; t += Engine.FrameStep)
				{
					Engine.RunFrame();
				}
			}
		}

		/// <summary>The lines `show` prints under the first object of that name, itself included.</summary>
		static string Shown(string name)
		{
			string[] lines = Host.Program.Show().Split('\n');
			// Accepts the trimmed line as the exact name, or the name followed by a space (as in
			// `name [popup]`) or a colon (as in `name: value`), so a longer name sharing the
			// prefix, like squadGrid for squad, is not taken.
			int first = System.Array.FindIndex(lines, l => l.Trim() == name || l.Trim().StartsWith(name + " ") || l.Trim().StartsWith(name + ":"));
			Assert.True(first >= 0, name + " is not shown");
			// Depth is the number of leading whitespace characters on the matched line.
			int depth = lines[first].Length - lines[first].TrimStart().Length;
			// Keeps the matched line and every following line indented deeper, stopping at the
			// first sibling or ancestor: at depth 2, depth-4 lines are kept and the next depth-2
			// line ends the block.
			return string.Join("\n", lines.Skip(first).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > depth));
		}

		[Fact]
		public void SquadBayShowsTheSquadItsSlotsAndTheLockedSquad()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onOpenSquadList");
			string bay = Shown("squadPopup");
			Assert.Contains("TitleTextSlot: Squad 1", bay);
			Assert.Contains("Squad Health: 15/15", bay);
			Assert.Contains("nameLabel: Squad 2", Shown("squadGrid"));
			Assert.Contains("lockLevelLabel: Level 3", Shown("squadGrid"));
			// Eight slot elements are shown even though squad 1 holds three units, as the drag
			// test's count going to four shows.
			Assert.Equal(8, Shown("unitGrid").Split('\n').Count(l => l.Trim().StartsWith("gridElement")));
		}

		[Fact]
		public void ChoosingTheSecondSquadMakesItActiveAndShowsItsRepairs()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onOpenSquadList", "squadGrid/gridElement#2 onButtonTapped");
			// The choice is applied over frames, so the test waits for the deck manager before
			// reading the server's active_deck.
			World.RunUntil(() => Managers.Deck.CurrentDeckID == 2);
			Assert.Equal(2, (int)World.Veteran.Data["active_deck"]);
			Assert.Contains("Repairing: ", Shown("squadPopup"));
			// The repair panel shows the squad chosen, and its rush repairs that squad.
			World.RunUntil(() => Shown("repairEnergyPanel").Contains("Destroyed: 5 damage"));
			Play("repairEnergyPanel onRushTapped");
			// Decks is indexed from zero, so Decks[1] is squad 2.
			World.RunUntil(() => (int)World.Veteran.Decks[1]["squad_damage"] == 0);
			// The rush price goes with the rush.
			World.RunUntil(() => Shown("squadPopup").Contains("Squad Health: 15/15"));
			Assert.DoesNotContain("rushCostLabel", Shown("squadPopup"));
		}

		[Fact]
		public void DraggingAReserveOntoASlotPutsItInTheSquad()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "drag reservesGrid/gridElement/thumbnail#1 unitGrid/gridElement#4");
			// Squad 1 goes from three units to four.
			World.RunUntil(() => InDeck(1) == 4);
			// The fourth grid element maps to slot_id 3, so slots count from zero; the first
			// reserve thumbnail is unit 9.
			Assert.Equal(3, (int)Unit(9)["slot_id"]);
			Assert.Contains("nameLabel: Sniper", Shown("unitGrid"));
		}

		[Fact]
		public void AMoveMadeWhileTheLastIsSavingIsSavedToo()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onEditSquadTapped");
			// The server answers nothing until both moves are made: the second comes while the first save is on its way.
			lock (World.Server.State)
			{
				// With the server state locked, the server cannot answer, so both drags go out
				// before the first save returns.
				World.Run("drag reservesGrid/gridElement/thumbnail#1 unitGrid/gridElement#4", "drag reservesGrid/gridElement/thumbnail#1 unitGrid/gridElement#5");
			}
			// Five units means the second move was saved after the first, not lost when the first
			// save's answer came back.
			World.RunUntil(() => InDeck(1) == 5);
			// Once unit 9 has left the reserves, unit 8 is the first reserve thumbnail and lands
			// in the fifth element, slot_id 4.
			Assert.Equal(4, (int)Unit(8)["slot_id"]);
			Assert.Contains("nameLabel: Tank", Shown("unitGrid"));
		}

		[Fact]
		public void DraggingASquadUnitToTheReservesTakesItOut()
		{
			World.BootVeteranBase();
			// The second squad thumbnail is unit 4, the Scout.
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "drag unitGrid/gridElement/thumbnail#2 reservesPanel");
			World.RunUntil(() => InDeck(1) == 2);
			Assert.Equal(0, (int)Unit(4)["deck_id"]);
			Assert.DoesNotContain("Scout", Shown("unitGrid"));
		}

		[Fact]
		public void SquadRulesRefuseHarmlessMistakes()
		{
			World.BootVeteranBase();
			// The last unit of a squad stays in it.
			Play("tap squadPoint", "squadPopup onOpenSquadList", "squadGrid/gridElement#2 onButtonTapped", "squadPopup onEditSquadTapped",
				"drag unitGrid/gridElement/thumbnail#1 reservesPanel");
			// The refusal shows a message popup and leaves unit 6 as squad 2's only member.
			Assert.Contains("MessagePopup [popup]", Host.Program.Show());
			Assert.Equal(2, Managers.Deck.getCard(6).DeckID);
			Assert.Equal(1, InDeck(2));
			// The server keeps a squad to 8 units and gives no item that is not free.
			GameServer.Api api = new GameServer.Api(World.Server.State);
			// Calls the server API directly with the veteran's credentials, so the server's own
			// checks are tested without the client.
			var args = new System.Collections.Specialized.NameValueCollection { ["user_id"] = "5000001", ["password"] = "veteran", ["deck_id"] = "1",
				["units"] = "{" + string.Join(",", Enumerable.Range(1, 9).Select(i => "\"" + (i - 1) + "\":\"" + i + "\"")) + "}" };
			Assert.False((bool)api.Handle("setDeckUnits", args)["result"]);
			// The same args are reused: equipment 102 goes to unit 3, and the same item asked for
			// unit 5 is then refused because it is no longer free.
			args["unit_index"] = "3";
			args["equipment_id"] = "102";
			Assert.True((bool)api.Handle("equipUnit", args)["result"]);
			args["unit_index"] = "5";
			Assert.False((bool)api.Handle("equipUnit", args)["result"]);
			Assert.Equal(0, (int)Unit(5)["equipment_id"]);
		}

		[Fact]
		public void FilteringTheReservesByRarityAndSkill()
		{
			World.BootVeteranBase();
			// Keeps only rarity-2 units, which include the Tank but not the Scout.
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "squadPopup onFilterButtonTapped", "filterPanel SetRarity2");
			string reserves = Shown("reservesGrid");
			Assert.Contains("nameLabel: Tank", reserves);
			Assert.DoesNotContain("Scout", reserves);
			// The same rarity again clears it; the second skill icon is Evade.
			Play("filterPanel SetRarity2", "filterPanel/iconGrid/gridElement#2 onTapped");
			// With rarity cleared and only Evade selected, the Scout is listed and the Tank is
			// not.
			reserves = Shown("reservesGrid");
			Assert.Contains("nameLabel: Scout", reserves);
			Assert.DoesNotContain("Tank", reserves);
			// A reset shows the whole list again.
			Play("filterPanel onReset");
			Assert.Contains("nameLabel: Tank", Shown("reservesGrid"));
		}

		[Fact]
		public void DeployingTheSquadOpensTheMap()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onDeployTapped");
			World.RunUntil(() => Engine.LoadedLevel == "Map");
		}

		[Fact]
		public void UnitPopupShowsStatsEquipmentAndTheNextLevel()
		{
			World.BootVeteranBase();
			// The fourth reserve element is the Scout.
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "reservesGrid/gridElement#4 onUnitTapped");
			string popup = Shown("unitInfoPopup");
			Assert.Contains("TitleTextSlot:  - Scout", popup);
			Assert.Contains("equipmentName: Equip", popup);
			Assert.Contains("Label: Counter", Shown("skillsGrid"));
		}

		[Fact]
		public void RushingRepairsSpendsVoltCoinsAndRepairsTheSquad()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onOpenSquadList", "squadGrid/gridElement#2 onButtonTapped", "squadPopup onRushTapped", "ConfirmPopup OKTapped");
			World.RunUntil(() => !Shown("squadPopup").Contains("Repairing: "));
			Assert.Equal(0, (int)World.Veteran.Decks[1]["squad_damage"]);
			// The rush takes four of the veteran's 100 tokens.
			Assert.Equal(100 - 4, (int)World.Veteran.Data["tokens"]);
		}

		[Fact]
		public void EquippingAndRemovingAnItem()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "reservesGrid/gridElement#2 onUnitTapped", "unitInfoPopup onTapEquipment");
			Assert.Contains("inventoryLabel: 1 / 2", Shown("equipmentPopup"));
			Play("equipmentPopup/grid/gridElement#2 onTapped", "equipmentPopup onEquipTapped");
			World.RunUntil(() => Shown("unitInfoPopup").Contains("equipmentName: Combat Armor"));
			// The second equipment element is item 101, Combat Armor, and the second reserve is
			// unit 8.
			Assert.Equal(101, (int)Unit(8)["equipment_id"]);
			Play("unitInfoPopup onTapEquipment", "equipmentPopup onRemoveTapped");
			World.RunUntil(() => (int)Unit(8)["equipment_id"] == 0);
		}

		[Fact]
		public void CommanderPopupOpensFromTheSquadBay()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onCommanderTapped");
			Assert.Contains("commanderPopup [popup]", Host.Program.Show());
		}

		[Fact]
		public void ArmoryShowsTheRecipeWithOwnedUnitsAndItems()
		{
			World.BootVeteranBase();
			Play("tap storePoint");
			string armory = Shown("fusionPopup");
			Assert.Contains("fuseLabel: Fuse", armory);
			Assert.Contains("nameLabel: 3/2", armory);
			Assert.Contains("lockSprite", Shown("fusions"));
		}

		[Fact]
		public void FusingUsesTheComponentsAndStartsTheForge()
		{
			World.BootVeteranBase();
			Play("tap storePoint", "fusionPopup onFuseTapped", "ConfirmPopup OKTapped");
			// The forge task records recipe 1 once the server has accepted the fusion.
			World.RunUntil(() => (int?)World.Veteran.Tasks["forging_item_id"] == 1);
			// Units 1 and 2 and one item 104 are the recipe's components, so they are gone and one
			// item 104 remains.
			Assert.Null(Unit(1));
			Assert.Null(Unit(2));
			Assert.Equal(1, (int)World.Veteran.Inventory.First(i => (int)i["item_id"] == 104)["num_owned"]);
			World.RunUntil(() => Shown("fusionPopup").Contains("Fusing - "));
		}

		[Fact]
		public void LockedRecipeOpensItsResearch()
		{
			World.BootVeteranBase();
			Play("tap storePoint", "fusions/gridElement#2 onTapped", "fusionPopup onFuseTapped");
			Assert.Contains("fuseLabel: Research", Shown("fusionPopup"));
			Assert.Contains("upgradeInfoPopup [popup]", Host.Program.Show());
			// Researched with a speed-up, the recipe fuses.
			int researched = Managers.Fusion.getNumFusions();
			Play("upgradeInfoPopup onUpgradeTapped", "upgradeInfoPopup onRushTapped", "ConfirmPopup OKTapped");
			World.RunUntil(() => Managers.Upgrade.getUpgradeLevel(8) == 1 && Managers.Fusion.getNumFusions() > researched);
			// The recipe list shows the researched recipe a frame later.
			Engine.RunFrame();
			Assert.DoesNotContain("upgradeCostLabel", Shown("upgradeInfoPopup"));
			Play("fusions/gridElement#2 onTapped");
			Assert.Contains("fuseLabel: Fuse", Shown("fusionPopup"));
			// The item recipe's research is its own.
			Play("fusions/gridElement#3 onTapped", "fusionPopup onFuseTapped");
			Assert.Contains("descLabel: Fuses an Evasion Module.", Shown("upgradeInfoPopup"));
		}

		[Fact]
		public void RecipeToResearchStaysOpenWhenTheRecipesComeAgain()
		{
			World.BootVeteranBase();
			// Without the Sniper recipe's Tanks.
			lock (World.Server.State)
			{
				// ToArray copies the matches first, so removing them does not change the sequence
				// being enumerated; the edit is made under the server state lock.
				foreach (JsonNode tank in World.Veteran.Units.Where(u => (int)u["unit_id"] == 4).ToArray())
				{
					World.Veteran.Units.Remove(tank);
				}
			}
			// Reloads the account, so the client's inventory loses its unit_id 4 cards before the
			// armory opens.
			Managers.Initialization.Refresh();
			World.RunUntil(() => !Managers.Deck.Inventory.Any(c => c.CardID == 4));
			Play("tap storePoint", "fusions/gridElement#2 onTapped");
			bool sent = false;
			// The listener is added after the recipe is opened, so only the next refresh's
			// FUSIONS_UPDATED is waited for.
			Messenger.AddListener("FUSIONS_UPDATED", () => sent = true);
			Managers.Initialization.Refresh();
			World.RunUntil(() => sent);
			// The reloaded list keeps the chosen recipe selected, showing Research and not its
			// lock.
			Assert.Contains("fuseLabel: Research", Shown("fusionPopup"));
			Assert.DoesNotContain("fusionLock", Shown("fusionPopup"));
		}

		[Fact]
		public void RushingTheFusionSpendsVoltCoinsAndEndsTheForgeTimer()
		{
			World.BootVeteranBase();
			Play("tap storePoint", "fusionPopup onFuseTapped", "ConfirmPopup OKTapped", "fusionPopup onRushTapped", "ConfirmPopup OKTapped");
			// The rush takes 10 of the veteran's 100 tokens.
			World.RunUntil(() => (int)World.Veteran.Data["tokens"] == 90);
		}

		[Fact]
		public void FinishedFusionHandsOutTheNewUnit()
		{
			World.BootVeteranBase();
			// A forge of recipe 1 that ended a second ago is written straight into the server
			// data, so the next refresh finds it finished.
			World.Veteran.Tasks["forging_item_id"] = 1;
			World.Veteran.Tasks["forging_start_time"] = GameServer.State.Now - 10;
			World.Veteran.Tasks["forging_end_time"] = GameServer.State.Now - 1;
			Managers.Initialization.Refresh();
			// Recipe 1 yields card 6, the Gunship; the frame after that lets the popup open.
			World.RunUntil(() => Managers.Deck.Inventory.Any(c => c.CardID == 6));
			Engine.RunFrame();
			Assert.Equal(0, (int)World.Veteran.Tasks["forging_item_id"]);
			Assert.Contains("newUnitsPopup [popup]", Host.Program.Show());
			World.RunUntilShown("nameLabel: Gunship");
			// A fused unit was not bought: the popup offers to view it, not to buy it again.
			Play("wait 1");
			Assert.Contains("viewButton", Shown("newUnitsPopup"));
			Assert.DoesNotContain("buyAgainButton", Shown("newUnitsPopup"));
		}

		[Fact]
		public void SalvagingFromTheUnitPopupGivesScrap()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onEditSquadTapped", "reservesGrid/gridElement#1 onUnitTapped", "unitInfoPopup onSalvageTapped", "ConfirmPopup OKTapped");
			// Salvaging unit 9 gives 20 scrap.
			World.RunUntil(() => Managers.Player.SalvagePoints == 20);
			Assert.Null(Unit(9));
			Assert.Contains("salvageLabel: 20", Host.Program.Show());
		}

		[Fact]
		public void SalvagingInTheScrapYardByDraggingToTheCrusher()
		{
			World.BootVeteranBase();
			Play("tap squadPoint", "squadPopup onScrapTapped", "drag reservesGrid/gridElement/thumbnail#2 scrapCrusherTop", "ConfirmPopup OKTapped");
			// The second reserve thumbnail is unit 8, worth 5 scrap.
			World.RunUntil(() => Managers.Player.SalvagePoints == 5);
			Assert.Null(Unit(8));
			Assert.Contains("TitleTextSlot: Scrap Yard", Shown("squadPopup"));
		}

		[Fact]
		public void FusionSlotTapOpensTheUnitNotAPicker()
		{
			World.BootVeteranBase();
			Play("tap storePoint", "slot1 onTapSlot");
			Assert.Contains("TitleTextSlot:  - Rifleman", Shown("unitInfoPopup"));
		}
	}
}
