// Stand-in for the Unity engine: static services (Time, Debug, Application, PlayerPrefs, Resources, Screen, Input, Physics, Social, Android bridge, keyboard).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time;
		static readonly Stopwatch _clock = Stopwatch.StartNew();
		public static float time => (float)_time;
		/// <summary>
		/// deltaTime is not measured: each Advance sets it to the step the host passes times
		/// timeScale and adds it to time, so frames run at whatever rate the host picks rather than
		/// Unity's wall-clock frame time; only realtimeSinceStartup follows the real clock.
		/// </summary>
		public static float deltaTime { get; private set; } = 1 / 30f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
		internal static void Advance(float step) { frameCount++; deltaTime = step * timeScale; _time += deltaTime; }
		internal static void Reset(float step) { _time = 0; frameCount = 0; timeScale = 1; deltaTime = step; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// platform and isEditor are fixed values, so code that branches on them always takes the
		/// non-editor Linux player path.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static void LoadLevel(string name) => Engine._pendingLevel = name;
		public static void Quit() => Engine.QuitRequested = true;
		public static void ExternalCall(string functionName, params object[] args) => Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
	}

	public static class PlayerPrefs
	{
		internal static string _file;
		internal static Dictionary<string, object> _values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, object>();
				string saved = _file != null && File.Exists(_file) ? File.ReadAllText(_file) : "";
				if (!string.IsNullOrWhiteSpace(saved))
					foreach (KeyValuePair<string, string> p in JsonSerializer.Deserialize<Dictionary<string, string>>(saved))
						_values[p.Key] = p.Value.StartsWith("i:") ? int.Parse(p.Value.Substring(2)) : p.Value.StartsWith("f:") ? float.Parse(p.Value.Substring(2), System.Globalization.CultureInfo.InvariantCulture) : p.Value.Substring(2);
				return _values;
			}
		}

		/// <summary>
		/// Every set or delete rewrites the whole file at once, whereas Unity keeps changes in
		/// memory until Save or quit; while _file is null nothing is written at all and values last
		/// only for the process.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			if (_file == null) return;
			File.WriteAllText(_file, JsonSerializer.Serialize(Values.ToDictionary(p => p.Key, p => p.Value switch
			{
				int i => "i:" + i,
				float f => "f:" + f.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
				_ => "s:" + p.Value
			}), new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == typeof(Object) && path.StartsWith("Materials/")) type = typeof(Material);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = new[] { "", ".xml", ".txt", ".json", ".bytes" }.Select(e => Path.Combine(Engine.ResourcesPath, path + e)).FirstOrDefault(File.Exists);
				if (file != null) return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
			}
			bool asObject = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
			string key = asObject ? path : path + "|" + type.FullName;
			if (!Engine._resources.TryGetValue(key, out Object found))
			{
				if (asObject)
				{
					var g = new GameObject(name) { _placeholder = true, _prefab = true, _activeSelf = false };
					Engine._roots.Remove(g);
					foreach (var prefab in Engine._prefabs) if (path.StartsWith(prefab.Folder)) prefab.Build(g);
					found = g;
				}
				else if (type.IsAbstract || type == typeof(TextAsset)) return null;
				else (found = (Object)Activator.CreateInstance(type, true)).name = name;
				Engine._resources[key] = found;
			}
			return found is GameObject p && typeof(Component).IsAssignableFrom(type) ? p.GetComponent(type) : found;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size and dpi are fixed values here, not read from a real display.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
		public static float dpi => 96;
	}

	public enum KeyCode { None, Escape }

	/// <summary>
	/// The mouse and keys as the host moves and presses them: a press is seen in the next frame.
	/// </summary>
	public static class Input
	{
		internal static Vector3 _mouse;
		internal static bool _held;
		internal static int _downFrame, _keyFrame;
		internal static KeyCode _key;
		public static Vector3 mousePosition => _mouse;
		/// <summary>
		/// Only button 0 is tracked, so any other button always reads as not held and never as
		/// pressed.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && _held;
		public static bool GetMouseButtonDown(int button) => button == 0 && _held && _downFrame == Time.frameCount;
		public static bool GetKeyDown(KeyCode key) => key == _key && _keyFrame == Time.frameCount;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string operatingSystem => Environment.OSVersion.ToString();
	}

	/// <summary>
	/// No geometry: every ray hits what the host says is under the finger, that object's colliders and those of the
	/// objects it sits in, nearest first; with nothing under the finger nothing is hit. Each collider is a flat face
	/// toward the camera at its object's depth, so a ray hits it where it crosses that depth.
	/// </summary>
	public static class Physics
	{
		internal static GameObject _underFinger;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) => Raycast(ray, out hitInfo, distance, -1);
		/// <summary>
		/// distance and layerMask are ignored in this stub, and what is hit comes from Hits alone,
		/// while Unity limits hits by both.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance) => Hits().Select(c => new RaycastHit { collider = c, point = Point(ray, c) }).ToArray();
		internal static Vector3 Point(Ray ray, Collider c)
		{
			Vector3 p = c.transform.position;
			return ray.direction.z == 0 ? p : ray.origin + ray.direction * ((p.z - ray.origin.z) / ray.direction.z);
		}
		internal static IEnumerable<Collider> Hits()
		{
			for (Transform t = _underFinger != null ? _underFinger.transform : null; t != null; t = t.parent)
				foreach (Collider c in t.GetComponents<Collider>())
					if (c.enabled) yield return c;
		}
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard _current;
		internal static string _typed;
		int _doneFrame = int.MaxValue;
		bool _open = true;

		public static TouchScreenKeyboard Open(string text)
		{
			_current = new TouchScreenKeyboard { text = text };
			if (_typed != null) Type(_typed);
			return _current;
		}
		// The host's typed text arrives now; the keyboard stays active one frame more, then reports done.
		internal static void Type(string text)
		{
			_typed = text;
			if (_current == null || _current.done || text == null) return;
			_current.text = text;
			_current._doneFrame = Time.frameCount + 2;
			_typed = null;
		}
		public string text { get; set; }
		public bool done => Time.frameCount >= _doneFrame;
		public bool active { get => _open && !done; set => _open = value; }
		/// <summary>
		/// Cancelling is not modelled, so wasCanceled is always false and the keyboard only ever
		/// ends by reporting done.
		/// </summary>
		public bool wasCanceled => false;
	}

	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public string id => "";
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}
		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => NotReported("progress " + progress + " on " + achievementID, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => NotReported("score " + score + " on " + board, callback);
		static void NotReported(string report, Action<bool> callback)
		{
			Debug.Log("Social: " + report + " not reported; nobody is signed in");
			callback?.Invoke(false);
		}
		public static void ShowAchievementsUI() { }
	}

	/// <summary>
	/// Every Java call here does nothing, where Unity would call into Java on Android; GetStatic
	/// returns a new, inert AndroidJavaObject when asked for that type and the default value for
	/// any other type.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public FieldType GetStatic<FieldType>(string fieldName) => typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() => 0;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}
