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
			string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "quit":
					return false;
				case "show":
					Console.Write(Show());
					return true;
				case "wait":
					Frames(words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 1);
					return true;
				case "type":
					Engine.KeyboardText = line.Length > 5 ? line.Substring(5) : "";
					return true;
			}
			if (words.Length < 2)
			{
				Console.WriteLine("usage: <object> <method> [argument] | wait <seconds> | type <text> | show | quit");
				return true;
			}
			Console.WriteLine(Send(words[0], words[1], words.Length > 2 ? words[2] : null));
			return true;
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
				.Select(c => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.FirstOrDefault(m => m != null);
			if (info == null)
			{
				return target + " has no method " + method;
			}
			ParameterInfo[] parameters = info.GetParameters();
			if (parameters.Length == 1)
			{
				object value = argument;
				Type type = parameters[0].ParameterType;
				if (type.IsEnum)
				{
					value = Enum.Parse(type, argument);
				}
				else if (type != typeof(string) && typeof(IConvertible).IsAssignableFrom(type))
				{
					value = Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
				}
				obj.SendMessage(method, value);
			}
			else
			{
				obj.SendMessage(method);
			}
			return "sent " + method + " to " + obj.name;
		}

		static GameObject Find(string target)
		{
			GameObject found = GameObject.Find(target);
			if (found != null)
			{
				return found;
			}
			return UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
				.Where(c => c.GetType().Name == target).Select(c => c.gameObject).FirstOrDefault();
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
			tk2dTextMesh label = obj.GetComponent<tk2dTextMesh>();
			Popup popup = obj.GetComponent<Popup>();
			string line = new string(' ', depth * 2) + obj.name;
			if (popup != null)
			{
				line += " [popup]";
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
