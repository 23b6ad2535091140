using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map jobs: the targets and the selection, scans, and the battles launched from the map. The veteran's map
	/// holds campaigns 4 and 5, the raid's two nodes and three rivals, other users of the server.
	/// </summary>
	public class MapTests
	{
		static User Player => World.Veteran;

		/// <summary>The name of the player's rival at that place of the server's list.</summary>
		static string Rival(int index) => (string)Player.Targets[index]["name"];

		/// <summary>The markers shown on the map, each for one target.</summary>
		static BattleButton[] Markers()
		{
			return Object.FindObjectsOfType(typeof(BattleButton)).Cast<BattleButton>().Where(b => b.marker != null).ToArray();
		}

		/// <summary>Taps the base's map button and runs until the seven targets are on the map.</summary>
		static MapController OpenMap()
		{
			Host.Program.Send("HomeBaseController", "onTapMap", null);
			World.RunUntil(() => Engine.LoadedLevel == "Map" && Markers().Length == 7);
			return Object.FindObjectOfType<MapController>();
		}

		/// <summary>Taps through the campaign's intro speech, then runs until the info panel shows the title.</summary>
		static void ReadIntro(string title)
		{
			World.RunUntil(() => Managers.ScreenMgr.DialogPopup.isOpen());
			while (Managers.ScreenMgr.DialogPopup.isOpen())
			{
				Host.Program.Send("DialogPopup", "onTapped", null);
				for (int i = 0; i < 10; i++)
				{
					Engine.RunFrame();
				}
			}
			ShowsTarget(title);
		}

		/// <summary>The veteran on the map, the first campaign's intro read.</summary>
		static MapController BootOnMap()
		{
			World.BootVeteranBase();
			MapController map = OpenMap();
			ReadIntro("Green Hell");
			return map;
		}

		/// <summary>Taps the launch button and runs until the Combat screen holds the battle from the reply.</summary>
		static void Launch()
		{
			Host.Program.Send("MapController", "onBattleTapped", null);
			World.RunUntil(() => Engine.LoadedLevel == "Combat" && Managers.Combat.LastCombatData != null);
		}

		static void ShowsTarget(string title)
		{
			World.RunUntil(() => Host.Program.Show().Contains("titleLabel: " + title));
		}

		static Material Region(MapController map, int id)
		{
			return map.mapObject.transform.Find("r" + id).GetComponent<MeshRenderer>().material;
		}

		[Fact]
		public void MapShowsTheTargetsAndSelectsTheFirstUnfinishedMission()
		{
			// On a device that writes a decimal comma, the server's difficulty 0.4 still reads 0.4.
			MapController map = null;
			World.InCommaCulture(() => map = BootOnMap());
			Assert.Equal(0.4f, Markers().Single(b => b.marker.battle_id == "4").marker.PowerLevelRating);
			string screen = Host.Program.Show();
			Assert.Contains("subtitleLabel: Jungle", screen);
			Assert.Contains("squadPowerValue: 4", screen);
			Assert.Equal(2, map.mapInfoPanel.GetComponentsInChildren<tk2dSprite>().Count(s => s.name.StartsWith("skillIcon")));
			Assert.Same(map.dangerMaterial, Region(map, 4));
			Assert.Same(map.dangerMaterial, Region(map, 1));
			Assert.NotSame(map.dangerMaterial, Region(map, 44));
		}

		[Fact]
		public void ScreenParamsPreselectACampaignAndALaterVisitShowsTheRivalsTheServerHoldsThen()
		{
			World.BootVeteranBase();
			Host.Program.Send("HomeBaseController", "onTapMap", null);
			Managers.ScreenMgr.ScreenParams.Add("campaign_id", "5");
			ShowsTarget("Frostbite");
			Assert.Contains("subtitleLabel: Tundra", Host.Program.Show());
			// The first visit's rivals are in before the player leaves.
			World.RunUntil(() => Markers().Length == 7);
			Host.Program.Send("MapController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			// Meanwhile the rivals' time ran out on the server, which finds them again for 500 seconds.
			World.Server.State.Seed["rival_time"] = 500;
			foreach (JsonNode target in Player.Targets)
			{
				target["end_time"] = State.Now;
			}
			OpenMap();
			Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
			ShowsTarget(Rival(0));
			Engine.RunFrame();
			Assert.Contains("timerValue: 00:08:", Host.Program.Show());

			// A map opened for a rival selects the first rival once the rivals are in.
			Host.Program.Send("MapController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			Host.Program.Send("HomeBaseController", "onTapMap", null);
			Managers.ScreenMgr.ScreenParams.Add("pvp", "1");
			ShowsTarget(Rival(0));
		}

		[Fact]
		public void LeftAndRightCycleThroughTheTargets()
		{
			BootOnMap();
			Host.Program.Send("MapController", "onTapRight", null);
			ShowsTarget("Frostbite");
			Host.Program.Send("MapController", "onTapRight", null);
			ShowsTarget("Outer Wall");
			Assert.Contains("subtitleLabel: Mountains", Host.Program.Show());
			Host.Program.Send("MapController", "onTapLeft", null);
			Host.Program.Send("MapController", "onTapLeft", null);
			ShowsTarget("Green Hell");
			// The campaign's intro is not told again.
			Assert.False(Managers.ScreenMgr.DialogPopup.isOpen());
			// Left of the first target is the last, the third rival.
			Host.Program.Send("MapController", "onTapLeft", null);
			ShowsTarget(Rival(2));
			World.RunUntil(() => Host.Program.Show().Contains("timerValue: 00:5"));
		}

		[Fact]
		public void MoreInfoTellsTheTargetAndTheRatingTipExplainsDominance()
		{
			BootOnMap();
			Host.Program.Run("tap MoreInfo");
			Assert.Contains("Clear the jungle.", Host.Program.Show());
			Host.Program.Send("MapController", "onTapBattleRating", null);
			Assert.Contains("label: Increase Dominance by defeating other players.", Host.Program.Show());
		}

		[Fact]
		public void DragPansAndPinchZoomsWithinItsLimits()
		{
			MapController map = BootOnMap();
			Vector3 before = map.camera.transform.position;
			Host.Program.Run("drag r4 r5");
			// The finger moved right, so the camera moves left and the map follows the finger.
			Assert.True(map.camera.transform.position.x < before.x);
			Host.Program.Run("pinch 100");
			Assert.Equal(-1100f, map.camera.transform.position.z, 1);
			// A drag while the pinch still holds moves nothing, and leaves no fling.
			World.Run("drag r4 r5");
			Assert.Equal(-1100f, map.camera.transform.position.z, 1);
			Host.Program.Run("pinch -400");
			Assert.Equal(-2400f, map.camera.transform.position.z, 1);
		}

		[Fact]
		public void ScanningSpendsStaminaAndFocusesTheNewRival()
		{
			BootOnMap();
			string oldest = (string)Player.Targets[0]["user_id"];
			Host.Program.Send("MapScanner", "onTapScan", null);
			World.RunUntil(() => (string)Player.Targets[0]["user_id"] != oldest);
			ShowsTarget(Rival(2));
			Assert.Equal(4, (int)Player.Data["stamina"]);
			// The list holds three: the oldest rival made room.
			World.RunUntil(() => Markers().Length == 7);
			Assert.DoesNotContain(Markers(), b => b.marker.battle_id == oldest);
		}

		[Fact]
		public void WithNoScansLeftTheScannerOffersARechargeForVoltCoins()
		{
			BootOnMap();
			int replies = 0;
			Messenger<APIResponse>.AddListener("HUNTING_RIVALS_UPDATED", r => replies++);
			for (int scan = 1; scan <= 5; scan++)
			{
				Host.Program.Send("MapScanner", "onTapScan", null);
				World.RunUntil(() => replies == scan);
			}
			Host.Program.Send("MapScanner", "onTapScan", null);
			Assert.Equal(5, replies);
			Assert.Contains("descLabel: Recharge 5 scans?", Host.Program.Show());
			Host.Program.Send("SpeedUpPopup", "onRushTapped", null);
			Assert.Contains("Speed up Scanner for 5 Volt Coins?", Host.Program.Show());
			Host.Program.Send("ConfirmPopup", "OKTapped", null);
			World.RunUntil(() => Managers.Player.WarBonds == 95);
			Assert.Equal(95, (int)Player.Data["tokens"]);
			Assert.True(Managers.Player.Stamina >= 5);
		}

		[Fact]
		public void ARechargeCostingMoreThanThePlayerHasAsksForCoinsInstead()
		{
			World.BootVeteranBase();
			Player.Data["stamina"] = 0;
			Player.Data["last_stam_update_time"] = State.Now;
			Player.Data["tokens"] = 2;
			World.Restart("5000001", "veteran", "skipReview");
			OpenMap();
			ReadIntro("Green Hell");
			int asked = 0;
			Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", shortfall => asked = shortfall);
			Host.Program.Send("MapScanner", "onTapScan", null);
			Host.Program.Send("SpeedUpPopup", "onRushTapped", null);
			Assert.Equal(3, asked);
			Assert.DoesNotContain("ConfirmPopup [popup]", Host.Program.Show());
			Assert.Equal(2, (int)Player.Data["tokens"]);
		}

		[Fact]
		public void LaunchingTheSelectedMissionOpensItsBattle()
		{
			BootOnMap();
			Launch();
			Assert.Equal(4, (int)Player.Battle["mission_id"]);
			Assert.Equal((long)Player.Battle["battle_id"], Managers.Combat.BattleID);
			Assert.Equal(TCombatType.Mission, Managers.Combat.CombatType);
		}

		[Fact]
		public void AHuntThatEndsLeavesItsReportWithTheRival()
		{
			BootOnMap();
			Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
			ShowsTarget(Rival(0));
			User rival = World.Server.State.Users[int.Parse((string)Player.Targets[0]["user_id"])];
			int reports = World.Server.State.Social.Reports(rival).Count;
			Launch();
			Host.Program.Send("CombatPlayer", "SurrenderTapped", null);
			Host.Program.Send("SurrenderPopup", "OKButtonTapped", null);
			World.RunUntil(() => GameObject.Find("OutcomePopup") != null);
			Assert.Equal(reports + 1, World.Server.State.Social.Reports(rival).Count);
			Assert.Contains("\"victory\":true", (string)World.Server.State.Social.Reports(rival)[0]["data"]);
		}

		[Fact]
		public void LaunchingARivalAfterLeavingAMissionUnfinishedOpensOneHuntAgainstThatRival()
		{
			BootOnMap();
			Launch();
			Host.Program.Send("CombatController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			OpenMap();
			ShowsTarget("Green Hell");
			Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
			ShowsTarget(Rival(0));
			Launch();
			// The rival's battle alone is drawn: its enemy, one commander a side.
			World.RunUntil(() => GameObject.Find("Card 101") != null);
			string screen = Host.Program.Show();
			Assert.Contains("nameLabel: " + Rival(0), screen);
			Assert.DoesNotContain("Green Hell", screen);
			Assert.Equal(2, screen.Split('\n').Count(l => l.Trim() == "commander(Clone)"));
			Assert.Equal(Rival(0), (string)Player.Battle["enemy_name"]);
			Assert.Equal(Managers.Combat.BattleID, (long)Player.Battle["battle_id"]);
			// No campaign battle follows the hunt.
			for (int i = 0; i < 30; i++)
			{
				Engine.RunFrame();
			}
			Assert.Equal(Managers.Combat.BattleID + 1, World.Server.State.NextBattleId);
		}

		[Fact]
		public void LaunchingARaidNodeOpensThatRaidBattle()
		{
			BootOnMap();
			Host.Program.Run("tap Nodes/battleMarkerPrefab(Clone)");
			ShowsTarget("Outer Wall");
			Host.Program.Send("MapController", "onTapRight", null);
			ShowsTarget("Keep");
			Launch();
			Assert.Equal("Warden", (string)Player.Battle["enemy_name"]);
			Assert.Equal(TCombatType.Raid, Managers.Combat.CombatType);
		}

		[Fact]
		public void ADamagedSquadLaunchesNoBattle()
		{
			World.BootVeteranBase();
			Player.Decks[0]["squad_damage"] = 20;
			Player.Decks[0]["repair_start_time"] = State.Now;
			World.Restart("5000001", "veteran", "skipReview");
			OpenMap();
			ReadIntro("Green Hell");
			Host.Program.Send("MapController", "onBattleTapped", null);
			World.RunUntil(() => Host.Program.Show().Contains("Your Squad is damaged, so you cannot launch."));
			Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
			Host.Program.Send("MapController", "onBattleTapped", null);
			for (int i = 0; i < 30; i++)
			{
				Engine.RunFrame();
			}
			Assert.Equal("Map", Engine.LoadedLevel);
			Assert.Null(Player.Battle);
		}

		[Fact]
		public void RivalsVanishBeforeTheirTimeRunsOut()
		{
			World.BootVeteranBase();
			World.Server.State.Seed["rival_time"] = 6;
			MapController map = OpenMap();
			ReadIntro("Green Hell");
			Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
			ShowsTarget(Rival(0));
			Assert.Same(map.dangerMaterial, Region(map, 1));
			World.RunUntil(() => Markers().Length == 4);
			// The selection goes back to the first unfinished mission, and the rivals' region is safe again.
			ShowsTarget("Green Hell");
			Assert.Same(map.safeMaterial, Region(map, 1));

			// With nothing selected, or nothing left to select, the rivals still vanish cleanly.
			Host.Program.Send("MapController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			string log = DebugTests.Logged(() =>
			{
				// Opened for a campaign no longer on the map, it selects nothing.
				Host.Program.Send("HomeBaseController", "onTapMap", null);
				Managers.ScreenMgr.ScreenParams.Add("campaign_id", "1");
				World.RunUntil(() => Engine.LoadedLevel == "Map" && Markers().Length == 7);
				World.RunUntil(() => Markers().Length == 4);
				// Every campaign won: the raid's nodes alone are left, which the selection passes over.
				foreach (JsonNode campaign in Player.Campaigns)
				{
					campaign["level"] = 1;
				}
				World.Restart("5000001", "veteran", "skipReview");
				Host.Program.Send("HomeBaseController", "onTapMap", null);
				World.RunUntil(() => Engine.LoadedLevel == "Map" && Markers().Length == 5);
				Host.Program.Run("tap r1/battleMarkerPrefab(Clone)");
				ShowsTarget(Rival(0));
				World.RunUntil(() => Markers().Length == 2);
			});
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void ReturnGoesBackToTheBase()
		{
			World.BootVeteranBase();
			OpenMap();
			Host.Program.Send("MapController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base" && Object.FindObjectOfType<HomeBaseController>() != null);
			Assert.Contains("nameLabel: Veteran", Host.Program.Show());
		}
	}
}
