using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The program as the host joins it: the server stand-in on a loopback port, the real scenes from PlatformSetup.
	/// Each test starts from a fresh world.
	/// </summary>
	public static class World
	{
		static GameServer.Server _server;

		public static GameServer.Server Server
		{
			get
			{
				if (_server == null)
				{
					_server = GameServer.Server.Start(0);
					Host.Scenes.Register();
				}
				return _server;
			}
		}

		/// <summary>Starts the program as a player with the given saved account (none: a new player) and runs it until the managers are ready.</summary>
		public static void Boot(string userId = null, string password = null)
		{
			AppInfo.ZaldatraServerUrl = Server.Url;
			Engine.Reset();
			((System.Collections.IDictionary)typeof(Messenger).GetField("_listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
			if (userId != null)
			{
				PlayerPrefs.SetString("user_id", userId);
				PlayerPrefs.SetString("password", password);
			}
			bool ready = false;
			Messenger.AddListener("MANAGERS_BECAME_READY", () => ready = true);
			Engine.LoadFirstScene("PlatformSetup");
			RunUntil(() => ready);
		}

		/// <summary>Runs frames until the condition holds; fails after 20 seconds of real time.</summary>
		public static void RunUntil(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
				Engine.RunFrame();
				Thread.Sleep(1);
			}
		}

		/// <summary>Boots and runs until the given scene is loaded and started.</summary>
		public static void BootInto(string scene, string userId = null, string password = null)
		{
			Boot(userId, password);
			RunUntil(() => Engine.LoadedLevel == scene && Managers.ScreenMgr.CurrentScreen.ToString() == scene);
			Engine.RunFrame();
		}
	}
}
