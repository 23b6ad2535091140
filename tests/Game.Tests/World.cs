using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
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
		static World()
		{
			Host.Scenes.Register();
		}

		/// <summary>The server stand-in of the current run; each <see cref="Boot"/> starts a new one, as the host does.</summary>
		public static GameServer.Server Server { get; private set; }

		/// <summary>
		/// Starts the program as a player with the given saved account (none: a new player) and runs it until the managers
		/// are ready. Each flag named is a saved setting (PlayerPrefs int 1) of that player, such as "skipReview".
		/// </summary>
		public static void Boot(string userId = null, string password = null, params string[] savedFlags)
		{
			Launch(userId, password, savedFlags);
			RunUntil(() => DorvaDex.AbstractManagers.IsReady);
		}

		/// <summary>
		/// Starts the program as <see cref="Boot"/> does, on a new server stand-in, and returns at once: the loading screen
		/// is up and the managers are starting, for what the player sees and does before they are ready.
		/// </summary>
		public static void Launch(string userId = null, string password = null, params string[] savedFlags)
		{
			Server?.Stop();
			Server = GameServer.Server.Start(0);
			Begin(userId, password, savedFlags);
		}

		/// <summary>Starts the program again against the same server.</summary>
		public static void Restart(string userId, string password, params string[] savedFlags)
		{
			Begin(userId, password, savedFlags);
			RunUntil(() => DorvaDex.AbstractManagers.IsReady);
		}

		static void Begin(string userId, string password, string[] savedFlags)
		{
			Engine.Reset();
			ResetStatics();
			AppInfo.ZaldatraServerUrl = Server.Url;
			if (userId != null)
			{
				PlayerPrefs.SetString("user_id", userId);
				PlayerPrefs.SetString("password", password);
			}
			foreach (string flag in savedFlags)
			{
				PlayerPrefs.SetInt(flag, 1);
			}
			Engine.LoadFirstScene("PlatformSetup");
		}

		static readonly (FieldInfo Field, object Value)[] _statics = new[] { typeof(Managers).Assembly, typeof(FingerGestures).Assembly }
			.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

		/// <summary>
		/// The state the game and its plug-ins keep for one run (messages, managers, once-a-run flags) as a new run has
		/// it: every static field that can change gets back the value it had before the first run, emptied if a collection.
		/// </summary>
		static void ResetStatics()
		{
			foreach ((FieldInfo field, object value) in _statics)
			{
				field.SetValue(null, value);
				(value as System.Collections.IDictionary)?.Clear();
				(value as System.Collections.IList)?.Clear();
			}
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

		/// <summary>Runs the action as on a device whose culture writes decimals with a comma, then restores the culture.</summary>
		public static void InCommaCulture(Action action)
		{
			CultureInfo before = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				action();
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
			}
		}

		/// <summary>Boots and runs until the given scene is loaded and started.</summary>
		public static void BootInto(string scene, string userId = null, string password = null, params string[] savedFlags)
		{
			Boot(userId, password, savedFlags);
			RunUntil(() => Engine.LoadedLevel == scene && Managers.ScreenMgr.CurrentScreen.ToString() == scene);
			Engine.RunFrame();
		}

		/// <summary>A new player in the first battle, its reply in: what the player sees before reading or playing.</summary>
		public static void BootIntoFirstBattle()
		{
			BootInto("Combat");
			RunUntil(() => Managers.Combat.LastCombatData != null);
		}

		/// <summary>The seed's player with progress, as the server holds it.</summary>
		public static GameServer.User Veteran => Server.State.Users[5000001];

		/// <summary>Runs each command as the host does, a frame after each.</summary>
		public static void Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				Host.Program.Run(command);
				Engine.RunFrame();
			}
		}

		/// <summary>Runs frames until the screen shows the text.</summary>
		public static void RunUntilShown(string text)
		{
			RunUntil(() => Host.Program.Show().Contains(text));
		}

		/// <summary>The seed's player with progress on the Base screen, the review prompt answered before.</summary>
		public static void BootVeteranBase()
		{
			BootInto("Base", "5000001", "veteran", "skipReview");
		}
	}
}
