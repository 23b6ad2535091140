/*
 * Plays campaign battles through the client's combat scene against the test server. Each test
 * enters a battle with EnterCampaign, acts by dragging cards or sending UI messages, and lets the
 * game run with PlayOn or World.RunUntil. It then checks the screen, the combat entities and the
 * server's battle record in World.Veteran.Battle. Card names follow the server's unit ids: the
 * player's active-deck units count up from 101 and the enemy's from 201. Turns the client has not
 * played yet already exist on the server, which is why tests wait on server turn entries.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The combat jobs: a campaign battle entered and replayed, cards played, autoplay, speed, inspecting a unit,
	/// forfeiting, leaving and resuming, the outcome and a server error.
	/// </summary>
	public class CombatTests
	{
		/// <summary>
		/// The veteran on the base starts a campaign's battle as the map does, reads the campaign's story lines and waits
		/// for the first hand.
		/// </summary>
		static void EnterCampaign(int campaign)
		{
			World.BootVeteranBase();
			Host.Program.Send("Mission", "startCampaign", campaign.ToString());
			Host.Program.Send("Combat", "StartMission", null);
			World.RunUntil(() =>
			{
				// Story lines can open at any point while the battle loads, so every check taps
				// one away until the first hand card exists.
				if (Managers.ScreenMgr.DialogPopup.isOpen())
				{
					Host.Program.Send("DialogPopup", "onTapped", null);
				}
				return GameObject.Find("Card 101") != null;
			});
		}

		/// <summary>Runs until the player holds cards to play again, or the outcome shows.</summary>
		static void PlayOn()
		{
			// Either the next hand or the end of the battle ends the wait, so a battle that ends
			// early does not hang.
			World.RunUntil(() => GameObject.Find("HandPanel") != null || GameObject.Find("OutcomePopup") != null);
		}

		static CombatEntity Unit(int uid)
		{
			return (CombatEntity)Managers.Entity.getEntity("card." + uid);
		}

		[Fact]
		public void EnteringABattleShowsBothSidesAndItsTurnsWaitForAnOpenDialog()
		{
			EnterCampaign(2);
			string screen = Host.Program.Show();
			Assert.Contains("map2(Clone)", screen);
			Assert.Contains("nameLabel: Sandstorm", screen);
			Assert.Contains("Label: 20/20", screen);
			Assert.Contains("TurnLabel: 1", screen);
			Assert.Equal(3, GameObject.Find("HandPanel").GetComponent<CombatHandPanel>().getNumCards());

			// A story line opens while the enemy's turn comes in: the turn plays only once the line is read.
			Managers.ScreenMgr.DialogPopup.loadLines(new List<MissionSpeechLine> { new MissionSpeechLine { CommanderID = "advisor", Speech = "Hold the line.", CameraPosition = -1, PlayAnimation = -1 } });
			Host.Program.Run("drag \"Card 101\" slot0");
			// The server already has the enemy's turn at this point; the client has not shown it.
			World.RunUntil(() => World.Veteran.Battle["turn"]["3"] != null);
			// 300 frames with the line unread: the enemy's first unit must still be absent.
			for (int i = 0; i < 300; i++)
			{
				Engine.RunFrame();
			}
			Assert.False(Managers.Entity.hasEntity("card.201"));
			Host.Program.Send("DialogPopup", "onTapped", null);
			PlayOn();
			// Once the line is read, the enemy's sniper hits the rifleman: 4 - 3 = 1.
			Assert.Equal(1, Unit(101).getHealth());
			Assert.Contains("TurnLabel: 3", Host.Program.Show());
		}

		[Fact]
		public void DraggingACardOntoASlotPlaysItAndTheTurnsAfterIt()
		{
			EnterCampaign(2);
			Host.Program.Run("drag \"Card 101\" slot0");
			PlayOn();
			JsonNode play = World.Veteran.Battle["turn"]["1"]["plays"][0];
			Assert.Equal(101, (int)play["card_uid"]);
			Assert.Equal(0, (int)play["field_order"]);
			Assert.Equal(0, Unit(101).fieldOrder);
			// The enemy's sniper came down in the rifleman's lane and hit it: 4 - 3.
			Assert.Equal(1, Unit(101).getHealth());
			Assert.Null(GameObject.Find("Card 101"));
			Assert.Null(GameObject.Find("slot0"));
			Assert.NotNull(GameObject.Find("Card 102"));

			// A two-second shake, once the drops' shakes are over, lasts two seconds and puts the camera back.
			BattleCamera camera = Object.FindObjectOfType<BattleCamera>();
			float end = Time.time + 2f;
			// The drops' own shakes last until here, so the rest position is taken with the camera
			// still.
			World.RunUntil(() => Time.time >= end);
			Vector3 rest = camera.transform.position;
			camera.shake(5f, 2f);
			// Half a second past the two-second shake, so the check does not hang on its last
			// frame.
			end = Time.time + 2.5f;
			World.RunUntil(() => Time.time >= end);
			Assert.True(camera.transform.position == rest);

			// An attack on two targets shoots where the turret turned, at the second; one whose shooter is gone still hits.
			CombatPlayer player = Object.FindObjectOfType<CombatPlayer>();
			player.DoSkill(new ServiceCombatActionData(new DorvaDex.Data.JSONObject("{\"card_uid\": 101, \"targets\": [201, -2], \"value\": 1}")));
			// Either target's health dropping ends the wait, so a hit on the wrong target stops it
			// too and then fails the next assertion: 18 - 1 = 17.
			World.RunUntil(() => Unit(-2).getHealth() < 18 || Unit(201).getHealth() < 2);
			Assert.Equal(17, Unit(-2).getHealth());
			player.DoSkill(new ServiceCombatActionData(new DorvaDex.Data.JSONObject("{\"card_uid\": 999, \"targets\": [201], \"value\": 1}")));
			// Asserted at once without waiting: a shooter that is not on the field still hits,
			// with the damage applied right away (2 - 1 = 1).
			Assert.Equal(1, Unit(201).getHealth());
		}

		[Fact]
		public void PlayingACardFromItsInfoPopupPutsItOnAFreeSlot()
		{
			EnterCampaign(2);
			Host.Program.Send("Card 102", "onCombatUnitTapped", null);
			Assert.NotNull(GameObject.Find("infoPopup/playButton"));
			Host.Program.Send("infoPopup", "onPlayTapped", null);
			PlayOn();
			JsonNode play = World.Veteran.Battle["turn"]["1"]["plays"][0];
			Assert.Equal(102, (int)play["card_uid"]);
			// The server records whichever free slot the popup chose, and the client placed the
			// unit there.
			Assert.Equal(Unit(102).fieldOrder, (int)play["field_order"]);
			Assert.Null(GameObject.Find("Card 102"));
		}

		[Fact]
		public void AutoplayPlaysThePlayersNextCardsItself()
		{
			EnterCampaign(2);
			Host.Program.Send("CombatPlayer", "AutoPilotTapped", null);
			// The toggle is saved to the server's flags before the battle goes on.
			World.RunUntil(() => (bool)World.Veteran.Data["flags"]["autopilot"]);
			Host.Program.Run("drag \"Card 101\" slot0");
			// Turn 3 getting plays with no further drags shows the autopilot played for the
			// player.
			World.RunUntil(() => World.Veteran.Battle["turn"]["3"]?["plays"] != null);
			Host.Program.Send("CombatPlayer", "AutoPilotTapped", null);
			World.RunUntil(() => !(bool)World.Veteran.Data["flags"]["autopilot"]);
		}

		[Fact]
		public void SpeedCyclesOneTwoFourOneAndSetsTheTurnInterval()
		{
			EnterCampaign(2);
			LocalTimer timer = GameObject.Find("player").GetComponent<LocalTimer>();
			foreach (int speed in new[] { 2, 4, 1 })
			{
				Host.Program.Send("CombatController", "onPlayerSpeedTapped", null);
				Assert.Contains("speedLabel: Speed: " + speed + "x", Host.Program.Show());
				// The interval is 1.5 seconds divided by the speed: 0.75, 0.375, then 1.5 again.
				World.RunUntil(() => timer.Interval == 1.5f / speed);
				Assert.Equal(speed, (int)World.Veteran.Data["flags"]["speed"]);
			}
		}

		[Fact]
		public void TappingAUnitShowsItsDetailsAndItsInfo()
		{
			EnterCampaign(2);
			Host.Program.Run("drag \"Card 102\" slot2");
			PlayOn();
			Host.Program.Run("tap CombatEntity-scout/scout(Clone)");
			string screen = Host.Program.Show();
			Assert.Contains("attackLabel: 1", screen);
			Assert.Contains("defenseLabel: 3", screen);
			// The selection reticle is attached to the tapped unit.
			Assert.Equal(Unit(102).getTransform(), GameObject.Find("reticle").transform.parent);
			Assert.NotNull(GameObject.Find("targetPointer"));
			Host.Program.Send("CombatController", "onTapInfo", null);
			Assert.Contains("TitleTextSlot:  - Scout", Host.Program.Show());
			// A unit already on the field shows its info without a play button.
			Assert.Null(GameObject.Find("infoPopup/playButton"));
		}

		[Fact]
		public void ForfeitingAsksFirstAndThenEndsTheBattleAsADefeat()
		{
			EnterCampaign(2);
			bool canceled = false;
			Messenger.AddListener("COMBAT_SURRENDER_CANCELED", () => canceled = true);
			Host.Program.Send("CombatPlayer", "SurrenderTapped", null);
			// The popup states the squad damage a forfeit would cost.
			Assert.Contains("damageLabel: 1 Damage", Host.Program.Show());
			Host.Program.Send("SurrenderPopup", "CancelButtonTapped", null);
			Assert.True(canceled);
			Assert.Null(GameObject.Find("SurrenderPopup"));
			Assert.False(World.Veteran.Battle.ContainsKey("winner"));

			// The back command opens the forfeit question again.
			Host.Program.Run("back");
			Host.Program.Send("SurrenderPopup", "OKButtonTapped", null);
			World.RunUntil(() => GameObject.Find("OutcomePopup") != null);
			Assert.Contains("TitleTextSlot: Defeat", Host.Program.Show());
			Assert.False((bool)World.Veteran.Battle["winner"]);
			// A defeat still counts one step of campaign 2's progress (Campaigns[1]).
			Assert.Equal(1, (int)World.Veteran.Campaigns[1]["progress"]);

			// The squad took the damage the popup told of, and repairs it.
			Host.Program.Send("OutcomePopup", "OKButtonTapped", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base" && Managers.ScreenMgr.CurrentScreen == TScreen.Base);
			Engine.RunFrame();
			World.Run("tap squadPoint", "squadPopup onOpenSquadList");
			string bay = Host.Program.Show();
			// The 1 damage from the popup, taken off the squad's 15.
			Assert.Contains("Squad Health: 14/15", bay);
			Assert.Contains("Repairing: ", bay);
		}

		[Fact]
		public void LeavingABattleKeepsItAndTheNextStartResumesItWithTheInitIds()
		{
			EnterCampaign(2);
			Host.Program.Run("drag \"Card 101\" slot0");
			PlayOn();
			Host.Program.Send("CombatController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			Assert.False(World.Veteran.Battle.ContainsKey("winner"));
			// The battle's side panels stopped listening for its units when its scene went.
			var listeners = (Dictionary<string, List<System.Delegate>>)typeof(Messenger).GetField("_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.DoesNotContain(listeners["COMBAT_ENTITY_REMOVED"], d => d.Target is PlayerInfoPanel);

			World.Restart("5000001", "veteran", "skipReview");
			// The resume went out before any battle reply came: its ids are the init reply's.
			Assert.Equal(TCombatType.Resume, Managers.Combat.CombatType);
			Assert.Equal(5000001, Managers.Combat.HostID);
			Assert.Equal((long)World.Veteran.Battle["battle_id"], Managers.Combat.BattleID);
			World.RunUntil(() => GameObject.Find("Card 102") != null);
			// The resumed battle continues at turn 3, where it was left.
			Assert.Contains("TurnLabel: 3", Host.Program.Show());
		}

		[Fact]
		public void WinningTheBossPaysTheRewardsLevelsUpAndReturnsToBase()
		{
			EnterCampaign(3);
			// Two taps set 4x speed to shorten the boss battle.
			Host.Program.Send("CombatController", "onPlayerSpeedTapped", null);
			Host.Program.Send("CombatController", "onPlayerSpeedTapped", null);
			foreach (string drag in new[] { "drag \"Card 101\" slot0", "drag \"Card 102\" slot1", "drag \"Card 103\" slot2" })
			{
				Host.Program.Run(drag);
				PlayOn();
			}
			World.RunUntil(() => GameObject.Find("OutcomePopup") != null);
			Assert.Contains("TitleTextSlot: Victory!", Host.Program.Show());
			Host.Program.Send("OutcomePopup", "OKButtonTapped", null);
			Assert.NotNull(GameObject.Find("LevelPopup"));
			Host.Program.Send("LevelPopup", "OKButtonTapped", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base" && Managers.ScreenMgr.CurrentScreen == TScreen.Base);
			Engine.RunFrame();
			Assert.Contains("levelLabel: 6", Host.Program.Show());
			// The win's rewards: 5000 + 300 credits and 600 xp, raising the level to 6 and
			// counting progress on campaign 3 (Campaigns[2]).
			Assert.Equal(5300, (int)World.Veteran.Data["money"]);
			Assert.Equal(600, (int)World.Veteran.Data["xp"]);
			Assert.Equal(1, (int)World.Veteran.Campaigns[2]["progress"]);
		}

		[Fact]
		public void ACardTheServerNoLongerHoldsShowsAnErrorAndReturnsToBase()
		{
			EnterCampaign(2);
			// The player's other device plays the scout first.
			Dictionary<string, string> form = new Dictionary<string, string>
			{
				["user_id"] = "5000001", ["password"] = "veteran", ["host_id"] = "5000001",
				["battle_id"] = World.Veteran.Battle["battle_id"].ToString(), ["card_uid"] = "102", ["skip"] = "0", ["field_order"] = "1"
			};
			using (HttpClient client = new HttpClient())
			{
				// Plays card 102 directly on the server with the same credentials. Result blocks
				// until the reply, so the card is gone before the client tries it.
				client.PostAsync(World.Server.Url + "?message=playCard", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
			}
			Host.Program.Run("drag \"Card 102\" slot1");
			World.RunUntil(() => GameObject.Find("ScreenMgr/MessagePopup") != null);
			string screen = Host.Program.Show();
			Assert.Contains("TitleTextSlot: Error", screen);
			// The server's refusal is shown as is, and closing it leaves the battle for the base.
			Assert.Contains("DetailTextSlot: That card is not in your hand.", screen);
			Host.Program.Send("ScreenMgr/MessagePopup", "CloseButtonTapped", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
		}
	}
}
