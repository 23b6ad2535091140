using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

namespace DorvaDex
{
	/// <summary>
	/// Starts the game managers one after another, hands them every server reply and keeps the
	/// server-synchronised clock.
	/// </summary>
	public class AbstractManagers : MonoBehaviour
	{
		/// <summary>
		/// Server time in unix seconds: the last "time" a reply carried plus the game time since.
		/// </summary>
		public static class GameTime
		{
			private static long _serverTime;
			private static float _syncTime;

			public static long seconds
			{
				get { return _serverTime + (long)(Time.time - _syncTime); }
			}

			public static void Sync(long serverTime)
			{
				_serverTime = serverTime;
				_syncTime = Time.time;
			}
		}

		public static bool IsReady { get; protected set; }

		public static AssetBundleManager AssetBundles { get; protected set; }

		private static AbstractManagers _instance;

		/// <summary>
		/// Every manager in start order; only those whose Startup ran are shut down.
		/// </summary>
		protected static List<GameManager> _managers = new List<GameManager>();
		private static int _startedCount;

		protected virtual void Awake()
		{
			_instance = this;
			IsReady = false;
		}

		public static void DispatchAPIResponse(JSONObject json)
		{
			if (json.HasField("time"))
			{
				GameTime.Sync(json.ToJSONLong("time"));
			}
			foreach (GameManager manager in _managers.ToArray())
			{
				manager.OnAPIResponse(json);
			}
		}

		public static void ForceStartup()
		{
			_instance.StopAllCoroutines();
			_instance.StartCoroutine(_instance.StartManagers());
		}

		public static void ForceShutdown()
		{
			_instance.StopAllCoroutines();
			for (int i = 0; i < _startedCount; i++)
			{
				_managers[i].Shutdown();
			}
			_startedCount = 0;
			IsReady = false;
			Messenger.Broadcast("MANAGERS_SHUTDOWN");
		}

		/// <summary>
		/// Each manager starts only once the one before it reports Started, so every manager finds
		/// what it reads at start-up (credentials, the init reply, upgrade definitions, card data).
		/// </summary>
		private IEnumerator StartManagers()
		{
			IsReady = false;
			_startedCount = 0;
			Messenger<int>.Broadcast("INIT_PROGRESS", 0);
			foreach (GameManager manager in _managers)
			{
				_startedCount++;
				manager.Startup();
				while (manager.Status != TManagerStatus.Started)
				{
					yield return null;
				}
				Messenger<int>.Broadcast("INIT_PROGRESS", _startedCount * 100 / _managers.Count);
			}
			IsReady = true;
			Messenger.Broadcast("MANAGERS_BECAME_READY");
		}
	}
}
