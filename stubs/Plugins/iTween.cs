// Stand-in for iTween: each tween puts its object at the end values at once and sends its oncomplete on the next frame.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeInOutCubic, easeInBounce }

	private Hashtable _args;
	private string _kind;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Transform t = target.transform;
		Vector3 position = EndValue(args, "position", local ? t.localPosition : t.position);
		if (local)
		{
			t.localPosition = position;
		}
		else
		{
			t.position = position;
		}
		Launch(target, args);
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		// The from position is dropped and the object never moves. iTween would place it there and
		// tween it back, ending where it already is, so only the end state matches.
		Launch(target, Hash("time", time));
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args));
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		target.transform.Translate(EndValue(args, "amount", Vector3.zero));
		Launch(target, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		target.transform.localScale = EndValue(args, "scale", target.transform.localScale);
		Launch(target, args);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		// The from scale is likewise dropped.
		Launch(target, Hash("time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		if (args.Contains("islocal") && (bool)args["islocal"])
		{
			t.localEulerAngles = EndValue(args, "rotation", t.localEulerAngles);
		}
		else
		{
			t.eulerAngles = EndValue(args, "rotation", t.eulerAngles);
		}
		Launch(target, args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		target.transform.localEulerAngles += EndValue(args, "amount", Vector3.zero) * 360f;
		Launch(target, args);
	}

	public static void LookTo(GameObject target, Vector3 looktarget, float time)
	{
		LookTo(target, Hash("looktarget", looktarget, "time", time));
	}

	public static void LookTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		target.transform.LookAt((Vector3)args["looktarget"]);
		Launch(target, args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (args.Contains("onupdate"))
		{
			GameObject receiver = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
			// Sends one onupdate with the "to" value, where iTween sends one per frame with values
			// between from and to.
			receiver.SendMessage((string)args["onupdate"], args["to"], SendMessageOptions.DontRequireReceiver);
		}
		Launch(target, args);
	}

	public static int Count(GameObject target)
	{
		int count = 0;
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.enabled)
			{
				count++;
			}
		}
		return count;
	}

	public static void Stop(GameObject target)
	{
		StopByName(target, null);
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (name == null || name.Equals(tween._args["name"]))
			{
				tween.enabled = false;
				Destroy(tween);
			}
		}
	}

	private static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			object value = entry.Value is int || entry.Value is double ? Convert.ToSingle(entry.Value) : entry.Value;
			clean[entry.Key.ToString().ToLower()] = value;
		}
		return clean;
	}

	/// <summary>
	/// The end vector named by key, or start with its "x"/"y"/"z" entries replaced.
	/// </summary>
	private static Vector3 EndValue(Hashtable args, string key, Vector3 start)
	{
		if (args.Contains(key))
		{
			return (Vector3)args[key];
		}
		if (args.Contains("x")) start.x = (float)args["x"];
		if (args.Contains("y")) start.y = (float)args["y"];
		if (args.Contains("z")) start.z = (float)args["z"];
		return start;
	}

	/// <summary>
	/// As iTween's conflict check: a tween replaces the one of its kind (move, scale, rotate, look) still running on
	/// the object, whose oncomplete then never comes.
	/// </summary>
	private static void Launch(GameObject target, Hashtable args, [CallerMemberName] string method = null)
	{
		string kind = method.Replace("To", "").Replace("From", "").Replace("By", "");
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (kind != "Value" && tween._kind == kind)
			{
				tween.enabled = false;
				Destroy(tween);
			}
		}
		iTween launched = target.AddComponent<iTween>();
		launched._args = args;
		launched._kind = kind;
	}

	private void Update()
	{
		enabled = false;
		Destroy(this);
		object oncomplete = _args["oncomplete"];
		if (oncomplete is Action)
		{
			((Action)oncomplete)();
		}
		else if (oncomplete != null)
		{
			GameObject receiver = _args.Contains("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
			receiver.SendMessage((string)oncomplete, _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
