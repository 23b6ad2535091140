/*
 * Checks the start-up paths against the in-process game server: creating an account, reusing the
 * credentials saved in PlayerPrefs, landing on Base, reconnecting after the server stops, and the
 * reset screen. Each test boots through World and then waits with World.RunUntil on scene or
 * server state, because requests finish over frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start jobs: from PlatformSetup to the first screen, reconnecting and restarting.</summary>
	public class StartTests
	{
		[Fact]
		public void NewPlayerGetsAnAccountAndStartsTheFirstMission()
		{
			World.BootInto("Combat");
			// The new account's credentials are saved in PlayerPrefs and match the server's user.
			int id = int.Parse(PlayerPrefs.GetString("user_id"));
			GameServer.User user = World.Server.State.Users[id];
			Assert.Equal(user.Password, PlayerPrefs.GetString("password"));
			// The combat screen opens while the battle's request is still on its way.
			World.RunUntil(() => user.Battle != null);
			Assert.Equal(TCombatType.Mission, Managers.Combat.CombatType);
		}

		[Fact]
		public void SecondStartReusesTheSavedAccount()
		{
			World.Boot();
			string id = PlayerPrefs.GetString("user_id"), password = PlayerPrefs.GetString("password");
			// Restarting with the saved pair must not add a user.
			int users = World.Server.State.Users.Count;
			World.Restart(id, password);
			Assert.Equal(id, Managers.Authentication.UserID);
			Assert.Equal(users, World.Server.State.Users.Count);
		}

		[Fact]
		public void PlayerWithProgressLandsOnTheBase()
		{
			World.BootInto("Base", "5000001", "veteran");
			string screen = Host.Program.Show();
			Assert.Contains("nameLabel: Veteran", screen);
			Assert.Contains("levelLabel: 5", screen);
			Assert.Contains("softCurrencyLabel: 5000/", screen);
		}

		[Fact]
		public void LostConnectionReconnectsOnceTheServerIsBack()
		{
			World.BootInto("Base", "5000001", "veteran");
			World.Server.Stop();
			try
			{
				// The refresh fails against the stopped server, which takes the game to
				// LostConnection.
				Managers.Initialization.Refresh();
				World.RunUntil(() => Engine.LoadedLevel == "LostConnection");
				World.RunUntilShown("ReconnectCountDown: Reconnecting in 3 seconds...");
				// The try fails while the server is down, and the count starts again.
				World.RunUntilShown("ReconnectCountDown: Reconnecting in 5 seconds...");
			}
			finally
			{
				// Reopened in finally, so the server is back even when a wait above fails.
				World.Server.Open();
			}
			// After the server returns, the reconnect goes through ResetScreen before reaching
			// Base.
			World.RunUntil(() => Engine.LoadedLevel == "ResetScreen");
			World.RunUntil(() => Engine.LoadedLevel == "Base");
		}

		[Fact]
		public void ResetScreenRestartsTheManagers()
		{
			World.BootInto("Base", "5000001", "veteran");
			bool shutdown = false;
			Messenger.AddListener("MANAGERS_SHUTDOWN", () => shutdown = true);
			Application.LoadLevel("ResetScreen");
			// Waits for the shutdown event, the managers being ready again and the Base scene.
			World.RunUntil(() => shutdown && DorvaDex.AbstractManagers.IsReady && Engine.LoadedLevel == "Base");
		}
	}
}
