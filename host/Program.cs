using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: plays the engine's part (scenes, frames, typed input, a text screen) and no more.
	/// </summary>
	public static class Program
	{
		static readonly ConcurrentQueue<string> _commands = new ConcurrentQueue<string>();

		public static int Main(string[] args)
		{
			GameServer.Server server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			{
				server = GameServer.Server.Start(0);
				AppInfo.ZaldatraServerUrl = server.Url;
				Console.WriteLine("server stand-in on " + server.Url);
			}
			Engine.PlayerPrefsFile = Environment.GetEnvironmentVariable("GAME_PROFILE") ?? "profile.json";
			Scenes.Register();
			Engine.LoadFirstScene("PlatformSetup");

			new Thread(ReadInput) { IsBackground = true }.Start();
			bool running = true;
			while (running && !Engine.QuitRequested)
			{
				string line;
				while (running && _commands.TryDequeue(out line))
				{
					running = Run(line.Trim());
				}
				Frames(Engine.FrameStep);
			}
			if (server != null)
			{
				server.Stop();
			}
			return 0;
		}

		static void ReadInput()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				_commands.Enqueue(line);
			}
			_commands.Enqueue("quit");
		}

		/// <summary>Runs frames for the given game seconds, paced in real time.</summary>
		static void Frames(float seconds)
		{
			for (float t = 0; t < seconds; t += Engine.FrameStep)
			{
				Stopwatch watch = Stopwatch.StartNew();
				Engine.RunFrame();
				int rest = (int)(Engine.FrameStep * 1000 - watch.ElapsedMilliseconds);
				if (rest > 0)
				{
					Thread.Sleep(rest);
				}
			}
		}

		public static bool Run(string line)
		{
			if (line.Length == 0)
			{
				return true;
			}
			string[] words = Words(line);
			switch (words[0])
			{
				case "quit":
					return false;
				case "show":
					Console.Write(Show());
					return true;
				case "wait":
					float? seconds = Amount(words, 1);
					if (seconds != null)
					{
						Frames(seconds.Value);
					}
					return true;
				case "type":
					Engine.KeyboardText = line.Length > 5 ? line.Substring(5) : "";
					return true;
				case "pinch":
					float? amount = Amount(words, 100);
					if (amount != null)
					{
						FingerGestures.RaisePinch(new Vector2(Screen.width / 2, Screen.height / 2), amount.Value);
						Engine.RunFrame();
					}
					return true;
				case "back":
					Engine.PressKey(KeyCode.Escape);
					Engine.RunFrame();
					return true;
				case "tap":
				case "drag":
					Console.WriteLine(Touch(words));
					return true;
			}
			if (words.Length < 2)
			{
				Console.WriteLine("usage: <object> <method> [argument] | tap <object> | drag <object> <target> | pinch <amount> | back | wait <seconds> | type <text> | show | quit");
				return true;
			}
			Console.WriteLine(Send(words[0], words[1], words.Length > 2 ? words[2] : null));
			return true;
		}

		/// <summary>
		/// The command's number, or the given one when the line has none; null, reported as a bad argument is, when it is no number.
		/// </summary>
		static float? Amount(string[] words, float otherwise)
		{
			if (words.Length < 2)
			{
				return otherwise;
			}
			if (float.TryParse(words[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out float amount))
			{
				return amount;
			}
			Console.WriteLine(words[0] + " takes Single, not " + words[1]);
			return null;
		}

		/// <summary>
		/// The command, the object and the rest of the line; a name with spaces is given in quotes ("Card 101").
		/// </summary>
		static string[] Words(string line)
		{
			System.Collections.Generic.List<string> words = new System.Collections.Generic.List<string>();
			line = line.Trim();
			while (line.Length > 0 && words.Count < 2)
			{
				int end = line[0] == '"' ? line.IndexOf('"', 1) : line.IndexOf(' ');
				if (end < 0)
				{
					end = line.Length;
				}
				words.Add(line.Substring(line[0] == '"' ? 1 : 0, end - (line[0] == '"' ? 1 : 0)));
				line = line.Substring(Math.Min(end + 1, line.Length)).Trim();
			}
			if (line.Length > 0)
			{
				words.Add(line.Length > 1 && line[0] == '"' && line[line.Length - 1] == '"' ? line.Substring(1, line.Length - 2) : line);
			}
			return words.ToArray();
		}

		/// <summary>Sends a message to the first active object matching a name, path or component type: a tap on a button wired to it.</summary>
		public static string Send(string target, string method, string argument)
		{
			GameObject obj = Find(target);
			if (obj == null)
			{
				return "no active object " + target;
			}
			MethodInfo info = obj.GetComponents<MonoBehaviour>()
				.SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(m => m.Name == method)
				.OrderBy(m => m.GetParameters().Length == (argument == null ? 0 : 1) ? 0 : 1)
				.FirstOrDefault();
			if (info == null)
			{
				return target + " has no method " + method;
			}
			ParameterInfo[] parameters = info.GetParameters();
			if (parameters.Length == 1)
			{
				object value = argument;
				Type type = parameters[0].ParameterType;
				try
				{
					if (argument == null && parameters[0].HasDefaultValue)
					{
						value = parameters[0].DefaultValue;
					}
					else if (type.IsEnum)
					{
						value = Enum.Parse(type, argument);
					}
					else if (type != typeof(string) && typeof(IConvertible).IsAssignableFrom(type))
					{
						value = Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
				{
					return method + " takes " + type.Name + (argument == null ? "" : ", not " + argument);
				}
				obj.SendMessage(method, value);
			}
			else
			{
				obj.SendMessage(method);
			}
			return "sent " + method + " to " + obj.name;
		}

		/// <summary>
		/// The finger: `tap object` puts it down and lifts it on the object; `drag object target` puts it down on the
		/// object, moves it over the target (100 pixels on when both are at one point) and lifts it there, a frame a step.
		/// </summary>
		static string Touch(string[] words)
		{
			GameObject obj = words.Length > 1 ? Find(words[1]) : null;
			string targetName = words.Length > 2 ? words[2] : "";
			if (obj == null || (words[0] == "drag" && targetName.Length == 0))
			{
				return "no active object " + (obj == null ? (words.Length > 1 ? words[1] : "") : targetName);
			}
			Vector2 from = ScreenPoint(obj);
			Engine.UnderFinger = obj;
			if (words[0] == "tap")
			{
				FingerGestures.RaiseTap(from);
				Engine.RunFrame();
				Engine.UnderFinger = null;
				return "tapped " + obj.name;
			}
			Engine.SetMouse(from, true);
			FingerGestures.RaiseDragBegin(from);
			Engine.RunFrame();
			// A target the drag itself shows (a drop slot) is found once the drag has begun.
			GameObject target = Find(targetName);
			Vector2 to = target != null ? ScreenPoint(target) : from;
			if (to == from)
			{
				to += new Vector2(100, 0);
			}
			Engine.UnderFinger = target;
			Engine.SetMouse(to, true);
			FingerGestures.RaiseDragMove(to, to - from);
			Engine.RunFrame();
			Engine.SetMouse(to, false);
			FingerGestures.RaiseDragEnd(to);
			Engine.RunFrame();
			Engine.UnderFinger = null;
			return target == null ? "no active object " + targetName : "dragged " + obj.name + " to " + target.name;
		}

		static Vector2 ScreenPoint(GameObject obj)
		{
			Camera camera = Camera.main;
			Vector3 point = camera != null ? camera.WorldToScreenPoint(obj.transform.position) : Vector3.zero;
			return new Vector2(point.x, point.y);
		}

		static GameObject Find(string target)
		{
			// "name#3": the third active object of that name or path (a copy's "(Clone)" left out), in the order show
			// lists them.
			string[] nth = target.Split('#');
			if (nth.Length == 2 && int.TryParse(nth[1], out int n))
			{
				return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>()
					.Where(g => Named(g.transform, nth[0].Split('/'))).Skip(n - 1).FirstOrDefault();
			}
			GameObject found = GameObject.Find(target);
			if (found != null)
			{
				return found;
			}
			return UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
				.Where(c => c.GetType().Name == target).Select(c => c.gameObject).FirstOrDefault();
		}

		static bool Named(Transform t, string[] path)
		{
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null || (t.name != path[i] && t.name != path[i] + "(Clone)"))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The screen as text: the scene's active objects with their labels' text, and the open popups.</summary>
		public static string Show()
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder("scene " + Engine.LoadedLevel + "\n");
			foreach (GameObject root in Engine.RootObjects.ToList())
			{
				Show(root, 0, text);
			}
			return text.ToString();
		}

		static void Show(GameObject obj, int depth, System.Text.StringBuilder text)
		{
			if (!obj.activeSelf)
			{
				return;
			}
			// Read without GetComponent, which gives a placeholder what is asked of it.
			tk2dTextMesh label = obj.GetComponents<Component>().OfType<tk2dTextMesh>().FirstOrDefault();
			Popup popup = obj.GetComponents<Component>().OfType<Popup>().FirstOrDefault();
			string line = new string(' ', depth * 2) + obj.name;
			if (popup != null)
			{
				line += " [popup]";
			}
			tk2dButton button = obj.GetComponents<Component>().OfType<tk2dButton>().FirstOrDefault();
			if (button != null && !button.enabled)
			{
				line += " [disabled]";
			}
			if (label != null && !string.IsNullOrEmpty(label.text))
			{
				line += ": " + label.text.Replace("\n", " ");
			}
			text.AppendLine(line);
			foreach (Transform child in obj.transform)
			{
				Show(child.gameObject, depth + 1, text);
			}
		}
	}
}
