/*
 * Drives the game client against the test server through World, Host.Program and Managers. Each
 * test boots the veteran's base, acts by sending the taps and messages the UI would send, then
 * checks both the client's managers and the server's user record. Server data is read or changed
 * only through the Server helpers. A change made there reaches the client only when it next
 * fetches its data, so tests call Managers.Initialization.Refresh or restart and then wait with
 * World.RunUntil. Helpers like StartBankResearch and StartUnitUpgrade return only once the client
 * reports the job running, so later steps can rely on it.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The home base's jobs: status, buildings, the bank, the camera, research and unit upgrades with their timers
	/// and speed-ups, settings and notices. The seed's veteran has 5000 credits, 100 Volt Coins, no scrap and 300
	/// credits banked; research of the next Bank level costs 500 credits and 60 seconds, a Scout's next level 10 scrap
	/// and 60 seconds (unit 4 is at level 1, unit 2 at level 2).
	/// </summary>
	public class BaseTests
	{
		/// <summary>
		/// Looked up again on every access, so it is null while the base scene is not loaded; waits
		/// after a restart or navigation therefore check Base != null before touching its fields.
		/// </summary>
		static HomeBaseController Base => (HomeBaseController)Object.FindObjectOfType(typeof(HomeBaseController));

		/// <summary>Reads (or changes) the server's state under its lock, as a request would.</summary>
		static int Server(System.Func<GameServer.User, JsonNode> read)
		{
			lock (World.Server.State)
			{
				JsonNode value = read(World.Veteran);
				// A missing key reads as 0, so asserting 0 covers both "cleared" and "never set".
				// Any value that is not a plain integer makes int.Parse throw, which is why
				// boolean flags are mapped to 1 or 0 inside the lambda.
				return value == null ? 0 : int.Parse(value.ToString());
			}
		}

		static void Server(System.Action<GameServer.User> change)
		{
			lock (World.Server.State)
			{
				change(World.Veteran);
			}
		}

		static void Frames(float seconds)
		{
			// Converts seconds to a frame count, truncated toward zero.
			int frames = (int)(seconds / Engine.FrameStep);
			// The predicate counts down once per check, so the run lasts roughly that many frames,
			// not a wall-clock time.
			World.RunUntil(() => frames-- <= 0);
		}

		/// <summary>The confirmation asks that question and OK is tapped.</summary>
		static void Confirm(string question)
		{
			// The text is asserted before OK is sent, so a wrong question fails the test before
			// anything gets confirmed.
			Assert.Equal(question, Managers.ScreenMgr.ConfirmPopup.textLabel.text);
			Host.Program.Send("ConfirmPopup", "OKTapped", null);
		}

		/// <summary>The server runs the Bank's research and took its 500 credits.</summary>
		static void AssertBankResearchPaid()
		{
			// 2 is the Bank's upgrade id here, and 5000 - 500 = 4500. Both values staying put
			// after a second attempt shows that attempt was never charged.
			Assert.Equal(2, Server(u => u.Tasks["upgrading_id"]));
			Assert.Equal(4500, Server(u => u.Data["money"]));
		}

		/// <summary>The research of the Bank's next level, from its box in the list (the second, after the Factory).</summary>
		static void StartBankResearch()
		{
			Host.Program.Run("tap engineeringPoint");
			// One frame lets the list build its boxes before one of them is tapped.
			Engine.RunFrame();
			Host.Program.Send("gridElement(Clone)", "OnTappedButton", null);
			Host.Program.Send("upgradeInfoPopup", "onUpgradeTapped", null);
			World.RunUntil(() => Managers.Upgrade.isUpgrading());
		}

		/// <summary>The player has earned that much scrap: the server's count, read again by the client.</summary>
		static void Scrap(int amount)
		{
			Server(u => { u.Data["salvage"] = amount; });
			// Without the refresh the client would keep its old count and the wait below would
			// never end.
			Managers.Initialization.Refresh();
			World.RunUntil(() => Managers.Player.SalvagePoints == amount);
		}

		static void StartUnitUpgrade(int unitIndex)
		{
			Host.Program.Send("HomeBaseController", "openUnitPopup", unitIndex.ToString());
			Host.Program.Send("unitInfoPopup", "onUpgradeTapped", null);
			// Waiting for the client's own upgrading state means the server accepted the request,
			// not just that the tap was sent.
			World.RunUntil(() => Managers.Card.isUpgrading());
		}

		[Fact]
		public void StatusAndBankGaugeShowOnTheBase()
		{
			World.BootVeteranBase();
			// The gauge fills only after the base has its bank data, so its scale is read once it
			// is above zero.
			World.RunUntil(() => Base.bankPoint.getTooltip().gauge.Gauge.scale.x > 0);
			string screen = Host.Program.Show();
			Assert.Contains("softCurrencyLabel: 5000/10000", screen);
			Assert.Contains("hardCurrencyLabel: 100", screen);
			Assert.Contains("salvageLabel: 0", screen);
			Assert.Contains("nameLabel: Veteran", screen);
			Assert.Contains("levelLabel: 5", screen);
			Assert.Contains("Label: 50/200", screen);
			Assert.False(Base.dominanceLabel.gameObject.activeSelf);
			// 300 of the bank's 500 credits.
			Assert.Equal(0.6f, Base.bankPoint.getTooltip().gauge.Gauge.scale.x, 2);
		}

		[Fact]
		public void ArrivalWithUpgradeParametersOpensResearch()
		{
			World.BootVeteranBase();
			Managers.ScreenMgr.NavigateTo(TScreen.Base);
			// Added after navigating but before the base scene reads its parameters; "-1" opens
			// the research list without any one research's info popup.
			Managers.ScreenMgr.ScreenParams.Add("heliupgrade", "-1");
			World.RunUntil(() => Base != null && Base.heliPopup.gameObject.activeSelf);
			Assert.False(Base.upgradeInfoPopup.gameObject.activeSelf);
			// The base consumes the parameter, so a later visit would not reopen the list.
			Assert.Empty(Managers.ScreenMgr.ScreenParams);
		}

		[Fact]
		public void TappedBuildingOpensItsScreenUnlessLocked()
		{
			World.BootVeteranBase();
			Host.Program.Run("tap guildPoint");
			// The guild building is locked for this player, so its tap opens nothing.
			Assert.False(Managers.ScreenMgr.IsPopupOpen);
			Host.Program.Run("tap engineeringPoint");
			Assert.True(Base.heliPopup.gameObject.activeSelf);
			// Closed so the store tap below is not blocked by the open list.
			Host.Program.Send("heliPopup", "ClosePopup", null);
			Host.Program.Run("tap storePoint");
			Assert.True(Base.fusionPopup.gameObject.activeSelf);
		}

		[Fact]
		public void GeneratorPaysOutItsBank()
		{
			World.BootVeteranBase();
			Host.Program.Run("tap bankPoint");
			// The floating text shows the whole 300 banked credits paid out.
			Assert.Equal("300", Base.moneyFloatText.TextSlot.text);
			World.RunUntil(() => Server(u => u.Data["money"]) == 5300 && Managers.Player.Gold == 5300);
			// The server emptied the bank: 5000 + 300 = 5300.
			Assert.Equal(0, Server(u => u.Tasks["money_amount"]));
			// The bank is empty now: a tap after the building's one-second pause sends nothing.
			long collected = Managers.Player.taskData.LastCollectTime;
			Frames(1.5f);
			Host.Program.Run("tap bankPoint");
			Frames(0.5f);
			Assert.Equal(collected, Managers.Player.taskData.LastCollectTime);
			Assert.Equal(5300, Server(u => u.Data["money"]));
			// 150 earned since the last collect, 100 of them fit under the credit cap: the gauge shows the 50 left.
			Server(u =>
			{
				// 5400 seconds is 1.5 hours; at 100 an hour that is 150 banked since the collect.
				u.Tasks["money_collect_time"] = GameServer.State.Now - 5400;
				u.Data["money"] = 9900;
			});
			// Restarted so the client reads the new collect time and money at boot instead of
			// through a refresh.
			World.Restart("5000001", "veteran", "skipReview");
			World.RunUntil(() => Base != null);
			Frames(1.5f);
			Host.Program.Run("tap bankPoint");
			// 9900 + 100 reaches the 10000 cap, leaving 50 of the bank's 500, so the scale is 50 /
			// 500 = 0.1.
			Assert.Equal(0.1f, Base.bankPoint.getTooltip().gauge.Gauge.scale.x, 2);
		}

		[Fact]
		public void BankFillsAtItsRateUpToItsCapAndPaysWhatFitsUnderTheCreditCap()
		{
			World.BootVeteranBase();
			Server(u =>
			{
				u.Tasks["money_collect_time"] = GameServer.State.Now - 5400;
				u.Data["money"] = 9900;
			});
			Managers.Initialization.Refresh();
			// 300 banked + 1.5 hours at 100 an hour.
			World.RunUntil(() => Managers.Player.taskData.BankAmount == 450 && Managers.Player.Gold == 9900);
			Assert.Equal(450, Managers.Upgrade.getCurrentBankAmount());
			Host.Program.Run("tap bankPoint");
			World.RunUntil(() => Managers.Player.Gold == 10000);
			// Only 100 fit under the 10000 cap, so 450 - 100 = 350 stays in the bank.
			Assert.Equal(350, Server(u => u.Tasks["money_amount"]));
			// Ten hours at 100 an hour would be 1000, but the bank holds at most 500, so it reads
			// full (1.0).
			Server(u => { u.Tasks["money_collect_time"] = GameServer.State.Now - 36000; });
			Managers.Initialization.Refresh();
			World.RunUntil(() => Managers.Player.taskData.BankAmount == 500);
			Assert.Equal(1f, Managers.Upgrade.getBankPercentFull());
		}

		[Fact]
		public void DragTurnsAndPinchMovesTheBaseCamera()
		{
			World.BootVeteranBase();
			Transform orbit = Base.cameraOrbit.transform;
			// Positions are Vector3 values, so these are copies taken before the drag.
			Vector3 angles = orbit.eulerAngles, position = orbit.position, heli = Base.heliCamera.transform.position;
			Host.Program.Run("drag heliRoot laser");
			Assert.NotEqual(angles.y, orbit.eulerAngles.y);
			Assert.NotEqual(heli, Base.heliCamera.transform.position);
			// Taken again after the drag, so only the pinch's movement is measured.
			position = orbit.position;
			Host.Program.Run("pinch 100");
			Assert.NotEqual(position, orbit.position);
			// Let go, the dragged view snaps back to where it rests.
			World.RunUntil(() => Base.heliCamera.transform.position == heli);
		}

		[Fact]
		public void MapButtonGoesToTheMap()
		{
			World.BootVeteranBase();
			Host.Program.Send("HomeBaseController", "onTapMap", null);
			World.RunUntil(() => Engine.LoadedLevel == "Map");
		}

		[Fact]
		public void CommandBuildingGoesToTheGuildScreen()
		{
			World.BootVeteranBase();
			Host.Program.Run("tap commandPoint");
			World.RunUntil(() => Engine.LoadedLevel == "Guild");
		}

		[Fact]
		public void ReviewPromptOpensTheStorePageAndIsNotAskedAgain()
		{
			World.BootInto("Base", "5000001", "veteran");
			// This boot omits the skipReview argument that the other restarts pass, and the player
			// is above level four, so the prompt appears.
			Assert.True(Base.reviewPopup.gameObject.activeSelf);
			Assert.Contains("TitleTextSlot: Do you like this game?", Host.Program.Show());
			Assert.Contains("DetailTextSlot: Please review the game if you do!", Host.Program.Show());
			EtceteraAndroid.Calls.Clear();
			Host.Program.Send("reviewPopup", "onReviewTapped", null);
			// Only the web-view call's prefix is checked, not the store page's full address.
			Assert.Contains(EtceteraAndroid.Calls, c => c.StartsWith("showWebView https://play.google.com/store/apps/details?id="));
			Assert.False(Base.reviewPopup.gameObject.activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt("skipReview"));
		}

		[Fact]
		public void ReviewIsAskedOnlyAboveLevelFourAndLaterIsNotRemembered()
		{
			World.BootInto("Base", "5000001", "veteran");
			Host.Program.Send("reviewPopup", "onLaterTapped", null);
			// "Later" stores nothing, so only the level keeps the prompt away on the next boot.
			Assert.False(PlayerPrefs.HasKey("skipReview"));
			// Level 4 is not above four, so after the restart (again without skipReview) no prompt
			// opens.
			Server(u => { u.Data["level"] = 4; });
			World.Restart("5000001", "veteran");
			World.RunUntil(() => Base != null);
			// One extra frame gives the base its chance to open the prompt before the check.
			Engine.RunFrame();
			Assert.False(Base.reviewPopup.gameObject.activeSelf);
		}

		[Fact]
		public void UnitUpgradeTakesScrapAndRunsItsTimer()
		{
			World.BootVeteranBase();
			// 25 scrap leaves 15 after the upgrade's 10, showing exactly the price was taken.
			Scrap(25);
			StartUnitUpgrade(4);
			Assert.Equal(15, Managers.Player.SalvagePoints);
			// The server records the upgrading unit by its index.
			Assert.Equal(4, Server(u => u.Tasks["unit_upgrade_index"]));
			World.RunUntil(() => Base.unitInfoPopup.speedUpPanel.activeSelf);
			Assert.Contains("Upgrading - ", Base.unitInfoPopup.upgradeProgressBar.Label.text);
		}

		[Fact]
		public void UnitUpgradeSpeedUpFinishesItForVoltCoins()
		{
			World.BootVeteranBase();
			// Exactly the price: the upgrade must be affordable with nothing to spare.
			Scrap(10);
			StartUnitUpgrade(4);
			// The speed-up price appears only once the timer is running; 1 Volt Coin for the
			// 60-second job.
			World.RunUntil(() => Base.unitInfoPopup.rushCostLabel.text == "1");
			Host.Program.Send("unitInfoPopup", "onRushTapped", null);
			Confirm("Speed up Upgrade for 1 Volt Coins?");
			World.RunUntil(() => Managers.Deck.getCard(4).Level == 2);
			Assert.False(Managers.Card.isUpgrading());
			// 100 - 1 = 99 on the client and on the server alike.
			Assert.Equal(99, Managers.Player.WarBonds);
			Assert.Equal(99, Server(u => u.Data["tokens"]));
			World.RunUntil(() => !Base.unitInfoPopup.speedUpPanel.activeSelf);
			Assert.DoesNotContain("Upgrading - ", Host.Program.Show());
		}

		[Fact]
		public void ResearchListShowsCategoriesAndHidesCompletedResearch()
		{
			World.BootVeteranBase();
			Host.Program.Run("tap engineeringPoint");
			Engine.RunFrame();
			// Six research boxes in the default category.
			Assert.Equal(6, Base.heliPopup.upgradeList.getCount());
			Assert.Contains("nameLabel: Engineering", Host.Program.Show());
			// The Gunship's fusion is researched already and hidden until completed research is shown.
			Host.Program.Send("fusionCategory", "onTapped", null);
			Engine.RunFrame();
			Assert.Equal(1, Base.heliPopup.upgradeList.getCount());
			Assert.Contains("nameLabel: Sniper", Host.Program.Show());
			Assert.DoesNotContain("nameLabel: Gunship", Host.Program.Show());
			// The checkbox adds completed research back, so the fusion list grows from 1 to 2.
			Host.Program.Send("upgradeList", "onToggleCheckBox", null);
			Engine.RunFrame();
			Assert.Equal(2, Base.heliPopup.upgradeList.getCount());
			Assert.Contains("nameLabel: Gunship", Host.Program.Show());
		}

		[Fact]
		public void ResearchTakesItsCreditsAndRunsItsTimer()
		{
			World.BootVeteranBase();
			StartBankResearch();
			World.RunUntil(() => Base.upgradeInfoPopup.rushWidget.activeSelf && Managers.Player.Gold == 4500);
			string screen = Host.Program.Show();
			Assert.Contains("softCurrencyLabel: 4500/10000", screen);
			Assert.Contains("rushCostLabel: 1", screen);
			Assert.EndsWith("left", Base.upgradeInfoPopup.timerProgress.Label.text);
			AssertBankResearchPaid();
		}

		[Fact]
		public void ResearchInfoReadsTheServersLevelsOnACommaDecimalDevice()
		{
			World.BootVeteranBase();
			// The Repair Bay's next level repairs a quarter faster; Engineering has no levels. The device writes decimals with a comma.
			lock (World.Server.State)
			{
				// Index 2 of upgrades_data is research id 3, and stats[1] is its level 2, as the
				// later reads assume; the value is a string with a period.
				World.Server.State.Seed["upgrades_data"][2]["stats"][1]["repair_boost"] = "0.25";
				// Index 5 is id 6, whose level list is emptied.
				World.Server.State.Seed["upgrades_data"][5]["stats"] = new JsonArray();
			}
			World.InCommaCulture(() =>
			{
				Managers.Initialization.Refresh();
				// Waits inside the comma culture until the client has parsed the changed data; a
				// max level of 0 for id 6 shows the new list was read.
				World.RunUntil(() => Managers.Upgrade.getUpgradeMaxLevel(6) == 0);
			});
			// Passes only if the string was read independently of the comma culture: 0.25, not 25
			// or 0.
			Assert.Equal(0.25f, Managers.Upgrade.getDefinition(3).getLevel(2).RepairBoost);
			// A research with no level for now or next shows its info all the same.
			Host.Program.Send("HomeBaseController", "openUpgradeInfo", "6");
			// Id 6 now has no current or next level, yet its popup still renders.
			Assert.Contains("Label: Level", Host.Program.Show());
		}

		[Fact]
		public void ResearchRunsOneAtATime()
		{
			World.BootVeteranBase();
			StartBankResearch();
			Host.Program.Send("upgradeInfoPopup", "ClosePopup", null);
			Host.Program.Send("HomeBaseController", "openUpgradeInfo", "3");
			Host.Program.Send("upgradeInfoPopup", "onUpgradeTapped", null);
			// The info popup checks for running research itself and, on OK, switches to the
			// running one (id 2).
			Confirm("You are already researching something.  View active research?");
			Assert.Equal(2, Base.upgradeInfoPopup.getUpgradeID());
			// The list popup's own button has no such check; the server refuses and the refusal is shown.
			Host.Program.Send("HomeBaseController", "onTapUpgradeHeli", "3");
			Host.Program.Send("heliPopup", "onUpgradeTapped", null);
			World.RunUntil(() => Host.Program.Show().Contains("DetailTextSlot: You are already researching something."));
			// The refused request charged nothing: the Bank is still the running job and only its
			// 500 credits are gone.
			AssertBankResearchPaid();
		}

		[Fact]
		public void ResearchSpeedUpRaisesTheLevelForVoltCoins()
		{
			World.BootVeteranBase();
			StartBankResearch();
			World.RunUntil(() => Base.upgradeInfoPopup.rushCostLabel.text == "1");
			// The research list asks the same price.
			Host.Program.Send("HomeBaseController", "onTapUpgradeHeli", "2");
			Host.Program.Send("heliPopup", "onRushTapped", null);
			// The list's rush is not confirmed here; the following rush opens the same question
			// again and that one is confirmed.
			Assert.Equal("Speed up Research for 1 Volt Coins?", Managers.ScreenMgr.ConfirmPopup.textLabel.text);
			Host.Program.Send("upgradeInfoPopup", "onRushTapped", null);
			Confirm("Speed up Research for 1 Volt Coins?");
			World.RunUntil(() => Managers.Upgrade.getUpgradeLevel(2) == 2);
			Assert.False(Managers.Upgrade.isUpgrading());
			Assert.Equal(99, Managers.Player.WarBonds);
			// The info popup now shows level 2 and no remaining time.
			Assert.Contains("ValueLabel: 2", Host.Program.Show());
			Assert.DoesNotContain(" left", Host.Program.Show());
		}

		[Fact]
		public void EndedTimersRaiseTheResearchAndUnitLevels()
		{
			World.BootVeteranBase();
			StartBankResearch();
			Scrap(10);
			StartUnitUpgrade(4);
			// A minute passes on the server's clock and the game's.
			Server(u =>
			{
				// One second in the past makes both timers already over on the server.
				u.Tasks["upgrade_end_time"] = GameServer.State.Now - 1;
				u.Tasks["unit_upgrade_end_time"] = GameServer.State.Now - 1;
			});
			bool refreshed = false;
			// Added after the change: nothing here calls Refresh, so the flag shows the client
			// refetched on its own once its timers ended.
			Messenger.AddListener("INITIAL_DATA_UPDATED", () => refreshed = true);
			World.RunUntil(() => refreshed && Managers.Upgrade.getUpgradeLevel(2) == 2 && Managers.Deck.getCard(4).Level == 2);
			// Index 0 means no research or unit upgrade is running.
			Assert.Equal(0, Managers.Player.taskData.BaseUpgradeIndex);
			Assert.Equal(0, Managers.Player.taskData.UnitUpgradeIndex);
		}

		[Fact]
		public void SensorsPromptOpensTheSensorsResearchOnTheBase()
		{
			World.BootVeteranBase();
			GameObject prompt = new GameObject("SensorUpgradePopup");
			// A bare object with only the popup component, tapped directly as if the prompt came
			// from another screen.
			prompt.AddComponent<SensorUpgradePopup>().OnUpgradeTapped();
			World.RunUntil(() => Base != null && Base.upgradeInfoPopup.gameObject.activeSelf);
			Assert.Equal(UpgradeManager.SENSOR_UPGRADE, Base.upgradeInfoPopup.getUpgradeID());
			Assert.Contains("descLabel: Finds more rivals.", Host.Program.Show());
		}

		[Fact]
		public void SpeedUpDialogRushesTheUnitUpgradeAskedAbout()
		{
			World.BootVeteranBase();
			Scrap(20);
			// Unit 2's upgrade runs first, so the tap on unit 4 below opens the speed-up dialog
			// instead of a second upgrade.
			StartUnitUpgrade(2);
			Host.Program.Send("HomeBaseController", "openUnitPopup", "4");
			Host.Program.Send("unitInfoPopup", "onUpgradeTapped", null);
			SpeedUpPopup dialog = Managers.ScreenMgr.SpeedUpPopup;
			Assert.True(dialog.gameObject.activeSelf);
			Assert.Equal("You are currently upgrading Scout.  Speed this up?", dialog.descLabel.text);
			Assert.Equal("1", dialog.costLabel.text);
			Host.Program.Send("SpeedUpPopup", "onRushTapped", null);
			Confirm("Speed up Upgrade for 1 Volt Coins?");
			// The rushed upgrade is unit 2's (level 2 to 3), not unit 4's that was tapped.
			World.RunUntil(() => Managers.Deck.getCard(2).Level == 3);
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Equal(99, Server(u => u.Data["tokens"]));
		}

		[Fact]
		public void SpeedUpDialogNamesEachTimerAndAsksForTheMissingVoltCoins()
		{
			World.BootVeteranBase();
			StartBankResearch();
			SpeedUpPopup dialog = Managers.ScreenMgr.SpeedUpPopup;
			long start = Managers.Upgrade.getUpgradeStartTime(), end = Managers.Upgrade.getUpgradeEndTime();
			// Each timer type gets its own word in the question; Research (type 2) comes last so
			// its confirmation is the one accepted after the loop.
			foreach ((int type, string name) in new[] { (1, "Repairs"), (3, "Fusion"), (4, "Upgrade"), (5, "Scanner"), (2, "Research") })
			{
				// Each rush leaves a confirmation open, so the previous one is closed before
				// reusing the dialog.
				Managers.ScreenMgr.Close(Managers.ScreenMgr.ConfirmPopup);
				// The same start and end times each time, so every type prices at 1 coin.
				dialog.setInfo(type, "", "", start, end);
				Assert.Equal("1", dialog.costLabel.text);
				Host.Program.Send("SpeedUpPopup", "onRushTapped", null);
				Assert.Equal("Speed up " + name + " for 1 Volt Coins?", Managers.ScreenMgr.ConfirmPopup.textLabel.text);
			}
			Host.Program.Send("ConfirmPopup", "OKTapped", null);
			World.RunUntil(() => Managers.Upgrade.getUpgradeLevel(2) == 2);
			// With no Volt Coins left, the one a unit upgrade's speed-up costs is asked for.
			Server(u => { u.Data["tokens"] = 0; });
			Scrap(10);
			StartUnitUpgrade(4);
			World.RunUntil(() => Managers.Player.WarBonds == 0);
			int requested = 0;
			Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", n => requested = n);
			dialog.setInfo(SpeedUpPopup.SPEED_UP_UNIT_UPGRADE, "", "", Managers.Card.getUpgradeStartTime(), Managers.Card.getUpgradeEndTime());
			Host.Program.Send("SpeedUpPopup", "onRushTapped", null);
			// The request names the missing amount: a price of 1 with 0 held asks for 1.
			Assert.Equal(1, requested);
			// The failed rush leaves the upgrade running.
			Assert.True(Managers.Card.isUpgrading());
		}

		/// <summary>A settings button tapped on the base: the notice and the button's sprite change.</summary>
		static void Toggle(string method, string notice, System.Func<HomeBaseController, tk2dSprite> button, string sprite)
		{
			// Each toggle test boots its own base, so the flags start from the seed's values.
			World.BootVeteranBase();
			Host.Program.Send("HomeBaseController", method, null);
			Assert.Contains("MessageSlot: " + notice, Host.Program.Show());
			Assert.Equal(sprite, button(Base).CurrentSprite.name);
		}

		[Fact]
		public void SoundToggleIsSavedOnTheServerAndShown()
		{
			Toggle("onTapSound", "Sound Disabled", b => b.soundButton, "button_sound_off");
			// Sound and music flags are stored as booleans on the server.
			World.RunUntil(() => Server(u => u.Data["flags"]["sound"].GetValue<bool>() ? 1 : 0) == 0);
		}

		[Fact]
		public void MusicToggleIsSavedOnTheServerAndShown()
		{
			Toggle("onTapMusic", "Music Disabled", b => b.musicButton, "button_music_off");
			World.RunUntil(() => Server(u => u.Data["flags"]["music"].GetValue<bool>() ? 1 : 0) == 0);
		}

		[Fact]
		public void NotificationsToggleIsSavedOnTheDevice()
		{
			Toggle("onTapNotif", "Notifications Disabled", b => b.notifButton, "notifications_button_off");
			// Notifications stay on the device only, as a PlayerPrefs integer.
			Assert.Equal(0, PlayerPrefs.GetInt("notifications"));
		}

		[Fact]
		public void RunningResearchAndUpgradeScheduleNotificationsUnlessTheyAreOff()
		{
			World.BootVeteranBase();
			EtceteraAndroid.Calls.Clear();
			StartBankResearch();
			Assert.Contains(EtceteraAndroid.Calls, c => c.StartsWith("scheduleNotification ") && c.EndsWith(" Your Bank research has completed."));
			// The research notification's id, kept in PlayerPrefs so it can be cancelled later.
			int research = PlayerPrefs.GetInt("notification.research");
			Host.Program.Send("HomeBaseController", "onTapNotif", null);
			EtceteraAndroid.Calls.Clear();
			Scrap(10);
			StartUnitUpgrade(4);
			// Off, the research's notification is cancelled and none is scheduled.
			Assert.Equal(new[] { "cancelNotification " + research }, EtceteraAndroid.Calls);
			Assert.False(PlayerPrefs.HasKey("notification.research"));
		}

		[Fact]
		public void InGameNoticeWaitsForTheBaseToBeClearAndRunsItsCallbackOnTap()
		{
			World.BootVeteranBase();
			Host.Program.Run("tap engineeringPoint");
			bool tapped = false;
			GameNotifications.Send("Current Objective", "Win a battle", null, null, () => tapped = true);
			// Half a second with the list popup still open: the notice must not show yet.
			Frames(0.5f);
			Assert.DoesNotContain("message: Win a battle", Host.Program.Show());
			Host.Program.Send("heliPopup", "ClosePopup", null);
			World.RunUntil(() => Host.Program.Show().Contains("message: Win a battle"));
			Assert.Contains("title: Current Objective", Host.Program.Show());
			Host.Program.Send("NotificationPopup", "OnTapNotification", null);
			Assert.True(tapped);
		}

		[Fact]
		public void NoticesAndMessagesShowTheirText()
		{
			World.BootVeteranBase();
			Host.Program.Send("HomeBaseController", "onTapMusic", null);
			Assert.Contains("MessageSlot: Music Disabled", Host.Program.Show());
			Host.Program.Send("HomeBaseController", "openUnitPopup", "4");
			Host.Program.Send("unitInfoPopup", "onUpgradeTapped", null);
			Assert.Contains("DetailTextSlot: You do not have enough Scrap for that.  Earn more scrap from missions or by salvaging units.", Host.Program.Show());
			// With no scrap the client refuses before sending, so the server never starts the
			// upgrade.
			Assert.Equal(0, Server(u => u.Tasks["unit_upgrade_index"]));
		}
	}
}
