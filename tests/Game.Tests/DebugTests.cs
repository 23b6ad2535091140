/*
 * Drives the game through the host and checks sign-in, account choice, the transition screen, the
 * debug screen, the loading bar, labels and small animations. With and Logged wrap a job to switch
 * on an environment setting or to capture console output, and both undo their change in finally.
 * OpenDebugScreen, TapDebug and ReturnToBase change scenes by sending a tap, waiting for the
 * level, then running one frame. Each test boots its own world, so no test depends on the order
 * tests run in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Sign-in (Play Games, the portal, the account choice), the forced transition screen, the device bridge, the debug
	/// screen and the rest: loading bar, labels, barrel roll, turntable, analytics and experiment variables.
	/// </summary>
	public class DebugTests
	{
		/// <summary>Runs the job in a build started with the setting on, as `GAME_DEV_MODE=1 dotnet run` is.</summary>
		static void With(string setting, Action job)
		{
			// Set before the job runs, so anything the job boots can already see the setting.
			Environment.SetEnvironmentVariable(setting, "1");
			try
			{
				job();
			}
			finally
			{
				// Cleared in finally, even when an assertion throws, so the setting cannot reach
				// later tests in the same process.
				Environment.SetEnvironmentVariable(setting, null);
			}
		}

		/// <summary>What the program logs while the job runs: the only trace of the sign-in stand-ins' panels.</summary>
		internal static string Logged(Action job)
		{
			// The real writer is kept so it can be put back, and every Console write made during
			// the job goes to the StringWriter.
			System.IO.TextWriter console = Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);
			try
			{
				job();
			}
			finally
			{
				// Restored even if the job throws, so later output reaches the real console.
				Console.SetOut(console);
			}
			return log.ToString();
		}

		/// <summary>The veteran on the debug screen, reached from the base's debug button.</summary>
		static void OpenDebugScreen()
		{
			World.BootVeteranBase();
			TapDebug();
		}

		static void TapDebug()
		{
			Host.Program.Send("HomeBaseController", "onTapDebug", null);
			// The tap only starts the scene change. The helper waits for the level, then runs one
			// more frame so the new screen has run a frame before anything reads it.
			World.RunUntil(() => Engine.LoadedLevel == "DebugScreen");
			Engine.RunFrame();
		}

		static void ReturnToBase()
		{
			Host.Program.Send("DebugController", "onTapReturn", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			Engine.RunFrame();
		}

		[Fact]
		public void PlayGamesSignInIsTriedAtLaunchOutsideTheTutorial()
		{
			World.BootVeteranBase();
			// Tried and marked before the answer; the stand-in never signs in, so it stays at 1 and is not retried.
			Assert.Equal(1, PlayerPrefs.GetInt("GPGStartup", 0));
			World.BootIntoFirstBattle();
			// Booting into the first battle takes the tutorial path, and there the key is never
			// written.
			Assert.False(PlayerPrefs.HasKey("GPGStartup"));
		}

		[Fact]
		public void PlayGamesButtonAsksToSignInAndStaysOff()
		{
			World.BootVeteranBase();
			// Single() also asserts that the button has exactly one sprite among its children.
			tk2dBaseSprite sprite = GameObject.Find("socialButton").GetComponent<SocialButton>().GetComponentsInChildren<tk2dSprite>().Single();
			Assert.Contains("GPG Got Login Response: False", Logged(() => Host.Program.Send("socialButton", "onTap", null)));
			// The deadline is worked out once, giving the reply 1.5 seconds of game time before
			// the sprite is checked.
			float until = Time.time + 1.5f;
			World.RunUntil(() => Time.time > until);
			Assert.Equal("googleplay_off", sprite.CurrentSprite.name);
		}

		[Fact]
		public void PortalButtonOpensTheSignInAndShowsInactive()
		{
			World.BootVeteranBase();
			// Only the log shows the request. The frame after it lets the button label update
			// before the dump is read.
			Assert.Contains("sign-in panel asked for", Logged(() => Host.Program.Send("HomeBaseController", "onTapKong", null)));
			Engine.RunFrame();
			// Show prints the scene as an indented tree with two spaces per depth, each label
			// followed by its text.
			Assert.Contains("  kongButton\n    activeLabel: Inactive", Host.Program.Show());
		}

		[Fact]
		public void OfferedAccountIsChosenAndKept()
		{
			// This account's sign-in makes the server offer a second account, so the profile popup
			// opens.
			World.Launch("5000002", "traveller", "skipReview");
			World.RunUntil(() => GameObject.Find("UserProfilePopup") != null);
			string screen = Host.Program.Show();
			Assert.Contains("oldProfile\n        nameLabel: Traveller\n        levelLabel: Level 2\n        creditsLabel: 1500\n        vcLabel: 60", screen);
			Assert.Contains("newProfile\n        nameLabel: Linked\n        levelLabel: Level 7\n        creditsLabel: 8000\n        vcLabel: 250", screen);
			Host.Program.Send("newProfile", "onTapProfile", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			// Picking the offered account saves its ID and password, so the next Restart signs in
			// as that account.
			Assert.Equal("5000003", PlayerPrefs.GetString("user_id"));
			Assert.Equal("linked", PlayerPrefs.GetString("password"));
			// The next start signs in with the chosen account and asks nothing.
			World.Restart("5000003", "linked", "skipReview");
			Assert.Equal("Linked", Managers.Player.PlayerName);
			// Keeping the device's own account settles the offer as well.
			World.Launch("5000002", "traveller", "skipReview");
			World.RunUntil(() => GameObject.Find("UserProfilePopup") != null);
			Host.Program.Send("oldProfile", "onTapProfile", null);
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			World.Restart("5000002", "traveller", "skipReview");
			Assert.Equal("Traveller", Managers.Player.PlayerName);
		}

		[Fact]
		public void ForcedTransitionShowsTheStepsAndOpensTheStorePage()
		{
			With("GAME_FORCE_TRANSITION", () =>
			{
				// The account that is not linked leaves step 2 disabled.
				World.BootInto("Transition", "5000001", "veteran");
				TransitionController screen = UnityEngine.Object.FindObjectOfType<TransitionController>();
				Assert.False(screen.step2Button.enabled);
				Assert.Contains("playerName: Veteran", Host.Program.Show());
				// The call count is noted before the tap, so Skip leaves only calls made by the
				// tap, and Single asserts there was exactly one.
				int calls = EtceteraAndroid.Calls.Count;
				Host.Program.Send("TransitionController", "onOpenTapped", null);
				Assert.StartsWith("showWebView https://play.google.com/store/apps/details?id=", EtceteraAndroid.Calls.Skip(calls).Single());

				// The linked account enables step 2, and step 1's text ends by saying the account
				// is linked.
				World.BootInto("Transition", "5000003", "linked");
				screen = UnityEngine.Object.FindObjectOfType<TransitionController>();
				Assert.True(screen.step2Button.enabled);
				Assert.EndsWith("account linked", screen.step1Text.text);
			});
		}

		[Fact]
		public void DebugScreenShowsTheAccountAndResetsIt()
		{
			With("GAME_DEV_MODE", () =>
			{
				OpenDebugScreen();
				string screen = Host.Program.Show();
				Assert.Contains("UserIDSlot: 5000001", screen);
				Assert.Contains("VersionSlot: 1", screen);
				Host.Program.Send("DebugController", "ResetAccountTapped", null);
				World.RunUntil(() => Engine.LoadedLevel == "ResetScreen");
				// The reset passes through its own screen before it returns to the base.
				World.RunUntil(() => Engine.LoadedLevel == "Base");
				string id = PlayerPrefs.GetString("user_id");
				Assert.NotEqual("5000001", id);
				// The new ID and password saved on the device must match what the server holds for
				// that user.
				Assert.Equal(World.Server.State.Users[int.Parse(id)].Password, PlayerPrefs.GetString("password"));
			});
		}

		[Fact]
		public void DebugCurrenciesAndDailyBonusRaiseTheTotals()
		{
			With("GAME_DEV_MODE", () =>
			{
				OpenDebugScreen();
				Host.Program.Send("DebugController", "AddGoldTapped", null);
				// Each wait lasts until the server's reply lands in the player's totals.
				World.RunUntil(() => Managers.Player.Gold == 6000);
				Host.Program.Send("DebugController", "AddWarBondsTapped", null);
				World.RunUntil(() => Managers.Player.WarBonds == 1100);
				Host.Program.Send("DebugController", "AddSalvagePointsTapped", null);
				World.RunUntil(() => Managers.Player.SalvagePoints == 1000);
				// The bonus was paid on the day the account was made; after the reset the refresh pays it again.
				Host.Program.Send("DebugController", "ResetDailyBonusTapped", null);
				// After the bonus reset, gold goes from 6000 to 6200, so the refresh pays 200.
				World.RunUntil(() => Managers.Player.Gold == 6200);
				ReturnToBase();
				string screen = Host.Program.Show();
				// Only the part before the slash is checked.
				Assert.Contains("softCurrencyLabel: 6200/", screen);
				Assert.Contains("hardCurrencyLabel: 1100", screen);
				Assert.Contains("salvageLabel: 1000", screen);
			});
		}

		[Fact]
		public void DebugFightAsksForTheFixedTestUser()
		{
			With("GAME_DEV_MODE", () =>
			{
				OpenDebugScreen();
				Host.Program.Send("DebugController", "onTapFight2", null);
				// Both conditions are needed, because the Combat scene can load before the battle
				// data arrives.
				World.RunUntil(() => Engine.LoadedLevel == "Combat" && Managers.Combat.LastCombatData != null);
				Assert.Equal("5013571", Managers.Combat.targetID);
				// The server stores the fixed user's name as the veteran's enemy, which proves the
				// fight asked for that user.
				Assert.Equal(World.Server.State.Users[5013571].Data["name"].ToString(), (string)World.Server.State.Users[5000001].Battle["enemy_name"]);
			});
		}

		[Fact]
		public void DebugQualityFlagsHideAndShowTheCloudsAndHelicopter()
		{
			With("GAME_DEV_MODE", () =>
			{
				OpenDebugScreen();
				Host.Program.Send("DebugController", "onTapClouds2", null);
				Host.Program.Send("DebugController", "onTapHeli1", null);
				ReturnToBase();
				string screen = Host.Program.Show();
				// The trailing newline makes the check match a node named exactly clouds, with no
				// label text after it, and not some longer name.
				Assert.DoesNotContain("  clouds\n", screen);
				Assert.DoesNotContain("  heliTransform\n", screen);
				TapDebug();
				Host.Program.Send("DebugController", "onTapResetQuality", null);
				ReturnToBase();
				screen = Host.Program.Show();
				// The reset brings both objects back on the next visit to the base.
				Assert.Contains("  clouds\n", screen);
				Assert.Contains("  heliTransform\n", screen);
			});
		}

		[Fact]
		public void DebugCombatModeStaysOff()
		{
			World.Launch("5000001", "veteran", "skipReview", CheatUtil.key_CombatDebugEnabled);
			// Turned on just before the base loads; the boot switches it back off.
			CheatUtil.CombatDebugEnabled = true;
			World.RunUntil(() => Engine.LoadedLevel == "Base");
			Assert.False(CheatUtil.CombatDebugEnabled);
		}

		[Fact]
		public void TutorialStepsAreRecordedAsEvents()
		{
			World.BootIntoFirstBattle();
			GameServer.User user = World.Server.State.Users[int.Parse(PlayerPrefs.GetString("user_id"))];
			// The player taps through the first step's lines; the next step is then recorded.
			string shown = null;
			World.RunUntil(() =>
			{
				string line = GameObject.Find("allyText")?.GetComponent<tk2dTextMesh>().text;
				if (!string.IsNullOrEmpty(line) && line != shown)
				{
					shown = line;
					Host.Program.Send("DialogPopup", "onTapped", null);
				}
				// The loop ends once the server has any event beginning with tutorial/1/.
				return user.Events.Any(e => e.StartsWith("tutorial/1/"));
			});
		}

		[Fact]
		public void LoadingBarFollowsTheManagersUpToFull()
		{
			World.Launch("5000001", "veteran", "skipReview");
			List<int> seen = new List<int>();
			string atReady = null;
			// Gives null while the bar is missing or inactive, since GameObject.Find skips
			// inactive objects.
			Func<string> bar = () => GameObject.Find("InitProgressBar")?.GetComponent<InitProgressBar>().progress.Label.text;
			// Records the label at the moment the managers report ready.
			Messenger.AddListener("MANAGERS_BECAME_READY", () => atReady = bar());
			// Hidden once, the bar comes back with the next progress.
			World.RunUntil(() => bar() != null);
			// The bar is hidden by hand to check that the next progress update shows it again.
			GameObject.Find("InitProgressBar").SetActive(false);
			World.RunUntil(() =>
			{
				if (bar() != null)
				{
					// The label reads as "done/100", and only the number before the slash is kept.
					seen.Add(int.Parse(bar().Split('/')[0]));
				}
				return atReady != null;
			});
			// The list equals its sorted copy, so the progress never goes down.
			Assert.Equal(seen.OrderBy(v => v), seen);
			// At least one value between 0 and 100 shows the bar moved in steps and did not jump
			// straight to full.
			Assert.Contains(seen, v => v > 0 && v < 100);
			Assert.Equal("100/100", atReady);
		}

		[Fact]
		public void VersionAndFrameRateLabels()
		{
			With("GAME_DEV_MODE", () =>
			{
				World.Launch("5000001", "veteran", "skipReview");
				// The version label is read while the BootLoader scene is still loaded.
				World.RunUntil(() => Engine.LoadedLevel == "BootLoader");
				Engine.RunFrame();
				Assert.Contains("versionLabel: v1.0", Host.Program.Show());
				World.RunUntil(() => Engine.LoadedLevel == "Base");
				// The frame-rate label fills in only after the base has run for a while, so the
				// test waits for it.
				World.RunUntil(() => Host.Program.Show().Contains("fpsLabel: FPS: 30"));
			});
			// Without the setting the label stays empty and the debug button hidden.
			World.BootVeteranBase();
			Engine.RunFrame();
			string screen = Host.Program.Show();
			// The node name followed by a newline and no text means the label is empty.
			Assert.Contains("  fpsLabel\n", screen);
			Assert.DoesNotContain("debugButton", screen);
		}

		[Fact]
		public void TappedHelicopterRollsOnceAndSettles()
		{
			World.BootVeteranBase();
			Transform heli = GameObject.Find("heliTransform").transform;
			Vector3 up = heli.up;
			// Tapping the clouds first shows that only a tap on the helicopter starts the roll.
			Host.Program.Run("tap clouds");
			Assert.Equal(up, heli.up);
			Host.Program.Run("tap heliTransform");
			float most = 0;
			// Over 45 frames the largest tilt must pass 170 degrees, almost fully upside down, and
			// the helicopter must end within half a degree of where it started.
			for (int frame = 0; frame < 45; frame++)
			{
				Engine.RunFrame();
				most = Math.Max(most, Vector3.Angle(up, heli.up));
			}
			Assert.True(most > 170);
			Assert.True(Vector3.Angle(up, heli.up) < 0.5f);
		}

		[Fact]
		public void DragOnTheCodexModelSpinsIt()
		{
			World.BootVeteranBase();
			Host.Program.Send("HomeBaseController", "onTapCodex", null);
			Host.Program.Send("CodexPopupMenu", "onUnitsTapped", null);
			Engine.RunFrame();
			Transform model = GameObject.Find("portraitTransform").transform;
			// Performs one drag, runs 30 frames, and returns how many degrees the model's forward
			// direction turned.
			Func<string, float> turned = drag =>
			{
				Vector3 forward = model.forward;
				Host.Program.Run(drag);
				for (int frame = 0; frame < 30; frame++)
				{
					Engine.RunFrame();
				}
				return Vector3.Angle(forward, model.forward);
			};
			// A drag that starts beside the model leaves it on its slow idle turn.
			float idle = turned("drag portraitTransform HitBox");
			// Over the same 30 frames a spin must pass 2 degrees and the idle turn must stay under
			// 1.
			float spun = turned("drag HitBox portraitTransform");
			Assert.True(spun > 2 && idle < 1, "spun " + spun + ", idle " + idle);
		}

		[Fact]
		public void ExperimentVariablesComeFromTheServer()
		{
			World.BootVeteranBase();
			ExperimentManager experiments = UnityEngine.Object.FindObjectOfType<ExperimentManager>();
			Assert.Equal(10, experiments.getVariableInt("scan_discount"));
			// A text variable comes back with its JSON quotes still in place.
			Assert.Equal("\"grid\"", experiments.getVariableString("store_layout"));
			// A variable the server never sent gives the default that was passed in.
			Assert.Equal(3, experiments.getVariableInt("absent", 3));
		}
	}
}
