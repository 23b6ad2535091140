// Stand-in for the Unity engine: the player loop (frames, scenes, lifecycle messages, coroutines, destroy, cloning, field filling).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The stand-in's own entry points for whoever hosts it (the host program and the tests).
	/// </summary>
	public static class Engine
	{
		internal sealed class Invocation { public MonoBehaviour Owner; public string Method; public double At; public float Repeat; }

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<(Type Owner, string Field, Type Concrete)> _fieldMaps = new List<(Type, string, Type)>();
		static readonly List<Type> _aboveOnly = new List<Type>();
		static readonly List<(Type Owner, string Field, int Count)> _arraySizes = new List<(Type, string, int)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> _calls = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> _roots = new List<GameObject>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> _invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
		internal static readonly List<(string Folder, Action<GameObject> Build)> _prefabs = new List<(string, Action<GameObject>)>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<(Object Obj, double At)> _delayed = new List<(Object, double)>();
		internal static string _pendingLevel;
		static bool _inEndOfFrame;

		public static float FrameStep { get; set; } = 1 / 30f;
		public static string LoadedLevel { get; private set; }
		public static IEnumerable<GameObject> RootObjects => _roots.Where(g => !g._destroyed).ToArray();
		public static string PlayerPrefsFile { get => PlayerPrefs._file; set { PlayerPrefs._file = value; PlayerPrefs._values = null; } }
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string KeyboardText { get => TouchScreenKeyboard._typed; set => TouchScreenKeyboard.Type(value); }
		public static bool QuitRequested { get; set; }

		/// <summary>What raycasts hit; an object without a collider is given one, as the scene gave anything that is touched.</summary>
		public static GameObject UnderFinger
		{
			get => Physics._underFinger;
			set
			{
				if (value != null && value.GetComponent<Collider>() == null) value.AddComponent<BoxCollider>();
				Physics._underFinger = value;
			}
		}

		/// <summary>Moves the mouse, pressed or not; a new press is seen by the next frame.</summary>
		public static void SetMouse(Vector3 position, bool held)
		{
			if (held && !Input._held) Input._downFrame = Time.frameCount + 1;
			Input._mouse = position;
			Input._held = held;
		}

		/// <summary>Presses a key; the next frame sees it.</summary>
		public static void PressKey(KeyCode key)
		{
			Input._key = key;
			Input._keyFrame = Time.frameCount + 1;
		}

		public static void RegisterScene(string name, Action build) => _scenes[name] = build;
		/// <summary>The concrete type a component field holds; the field may be named by the end of its path ("SkillPanel/Grid/gridElement").</summary>
		public static void MapField(Type owner, string fieldName, Type concrete) => _fieldMaps.Add((owner, fieldName, concrete));
		/// <summary>An array of objects or components that the scenes held filled: filling makes that many, one child each.</summary>
		public static void ArraySize(Type owner, string fieldName, int count) => _arraySizes.Add((owner, fieldName, count));
		/// <summary>A component field that the scenes and prefabs left empty: filling passes it by.</summary>
		public static void LeaveEmpty(Type owner, string fieldName) => _fieldMaps.Add((owner, fieldName, null));
		/// <summary>
		/// A component of that type fills a field only when found above it (a screen's controller): the prefabs of other
		/// screens left such a field empty.
		/// </summary>
		public static void FoundAboveOnly(Type type) => _aboveOnly.Add(type);
		/// <summary>What the prefabs of a Resources folder held that the game's logic rests on: each placeholder loaded from there is built with it.</summary>
		public static void Prefab(string folder, Action<GameObject> build) => _prefabs.Add((folder, build));
		public static void LoadFirstScene(string name) => BuildScene(name);

		public static void RunFrame()
		{
			// A level asked for between frames (by the host's input) was asked for at the end of the last frame.
			LoadPendingLevel();
			// Every frame moves the clock by the same FrameStep, unlike Unity, where the length of
			// a frame is measured, and this frame sends no FixedUpdate.
			Time.Advance(FrameStep);
			MonoBehaviour[] live = RunStarts();
			foreach (MonoBehaviour b in live) if (b._started && b.isActiveAndEnabled && !b._destroyed) Call(b, "Update");
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour b in live) if (b._started && b.isActiveAndEnabled && !b._destroyed) Call(b, "LateUpdate");
			ResumeCoroutines(true);
			for (int i = _delayed.Count - 1; i >= 0; i--)
				if (_delayed[i].At <= Time._time) { Destroy(_delayed[i].Obj, 0); _delayed.RemoveAt(i); }
			while (_destroyQueue.Count > 0)
			{
				Object o = _destroyQueue[0];
				_destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			LoadPendingLevel();
		}

		static void LoadPendingLevel()
		{
			if (_pendingLevel == null) return;
			string level = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject g in _roots.ToArray()) if (!g._keep) DestroyNow(g);
			BuildScene(level);
		}

		public static void Reset()
		{
			foreach (GameObject g in AllObjects(true).Concat(_resources.Values.OfType<GameObject>().SelectMany(Subtree)))
			{
				g._destroyed = true;
				foreach (Component c in g._components) c._destroyed = true;
			}
			_roots.Clear(); _coroutines.Clear(); _invokes.Clear(); _resources.Clear(); _destroyQueue.Clear(); _delayed.Clear();
			_pendingLevel = null;
			LoadedLevel = null;
			QuitRequested = false;
			Physics._underFinger = null;
			// Requests of the world before are no longer waited for.
			WWW._last = Task.CompletedTask;
			Input._held = false;
			Input._keyFrame = 0;
			PlayerPrefs._values = null;
			TouchScreenKeyboard._current = null;
			TouchScreenKeyboard._typed = null;
			Time.Reset(FrameStep);
		}

		static void BuildScene(string name)
		{
			if (!_scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadedLevel = name;
			Debug.Log("Loading level " + name);
			build();
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g) { list.Add(g); foreach (Transform c in g.transform._children) Walk(c._go); }
			Walk(root);
			return list;
		}

		internal static List<GameObject> AllObjects(bool includeInactive)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g)
			{
				if (g._destroyed || !(includeInactive || g._activeSelf)) return;
				list.Add(g);
				foreach (Transform c in g.transform._children) Walk(c._go);
			}
			foreach (GameObject r in _roots) Walk(r);
			return list;
		}

		static MonoBehaviour[] Behaviours() => AllObjects(false).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToArray();

		// Starts every behaviour due to start (also those that earlier Starts create); returns the live behaviours.
		static MonoBehaviour[] RunStarts()
		{
			while (true)
			{
				MonoBehaviour[] live = Behaviours();
				MonoBehaviour[] todo = live.Where(b => !b._started && b.enabled && b._awoken).ToArray();
				if (todo.Length == 0) return live;
				foreach (MonoBehaviour b in todo)
					if (!b._started && b.isActiveAndEnabled && !b._destroyed) { b._started = true; Call(b, "Start"); }
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in _invokes.ToArray())
			{
				if (inv.At > Time._time || !_invokes.Contains(inv)) continue;
				if (inv.Owner._destroyed) { _invokes.Remove(inv); continue; }
				if (inv.Repeat > 0) inv.At += inv.Repeat; else _invokes.Remove(inv);
				Call(inv.Owner, inv.Method);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
			_invokes.Add(new Invocation { Owner = owner, Method = method, At = Time._time + time, Repeat = repeat });

		// Methods named `name` declared on t or its script base classes, any access.
		static MethodInfo[] Methods(Type t, string name)
		{
			if (_methods.TryGetValue((t, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type b = t; b != null && b.Assembly != typeof(Engine).Assembly; b = b.BaseType)
				list.AddRange(b.GetMethods(Members).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
			return _methods[(t, name)] = list.ToArray();
		}

		internal static MethodInfo FindMethod(Type t, string name, int argCount, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(t, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none ??= m;
				else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one ??= m;
			}
			return argCount == 0 ? none : one ?? none;
		}

		internal static void Call(Object target, string method)
		{
			if (!_calls.TryGetValue((target.GetType(), method), out MethodInfo m)) _calls[(target.GetType(), method)] = m = FindMethod(target.GetType(), method, 0, null);
			if (m == null) return;
			object r = null;
			try { r = m.Invoke(target, null); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			// Any message that returns an enumerator starts a coroutine here, Update included,
			// whereas Unity logs an error for an Update written as a coroutine.
			if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, method);
		}

		internal static bool Send(GameObject g, string method, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g._components.ToArray())
			{
				if (!(c is MonoBehaviour) || c._destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), method, 1, value);
				if (m == null) continue;
				any = true;
				try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			return any;
		}

		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> all = Subtree(go);
			bool[] before = all.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < all.Count; i++)
			{
				bool now = all[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (MonoBehaviour mb in all[i]._components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb._destroyed || all[i].activeInHierarchy != now) continue;
					if (now) Activate(mb);
					else
					{
						if (mb._awoken && mb.enabled) Call(mb, "OnDisable");
						StopCoroutines(c => c._owner == mb);
					}
				}
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = go;
			go._components.Add(c);
			// Unlike Unity, which leaves the object references of a script added at run time null,
			// this fills its empty serialized reference fields with found or newly made objects.
			FillFields(c);
			if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
			return c;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (Type b = t; b != null && b.Assembly != typeof(Engine).Assembly; b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Members))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsSerialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		static void FillFields(Component c)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = FillArray(c, f);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (ft == typeof(GameObject)) v = FillComponent(c, f)?.gameObject;
				else if (typeof(Component).IsAssignableFrom(ft)) v = FillComponent(c, f);
				if (v != null) f.SetValue(c, v);
			}
		}

		static Array FillArray(Component owner, FieldInfo f)
		{
			Type et = f.FieldType.GetElementType();
			int count = _arraySizes.LastOrDefault(m => m.Field == f.Name && m.Owner.IsInstanceOfType(owner)).Count;
			Array a = Array.CreateInstance(et, typeof(Component).IsAssignableFrom(et) || et == typeof(GameObject) ? count : 0);
			for (int i = 0; i < a.Length; i++)
			{
				GameObject child = NewChild(owner, f.Name + i);
				a.SetValue(et == typeof(GameObject) ? child : et == typeof(Transform) ? child.transform : (object)AddComponent(child, et), i);
			}
			return a;
		}

		static GameObject NewChild(Component owner, string name)
		{
			var g = new GameObject(name);
			g.transform.SetParent(owner.transform, false);
			return g;
		}

		static Component FillComponent(Component owner, FieldInfo f)
		{
			string path = "/" + f.Name;
			for (Transform t = owner.transform; t != null; t = t._parent) path = "/" + t.name + path;
			var map = _fieldMaps.LastOrDefault(m => (m.Field == f.Name || path.EndsWith("/" + m.Field)) && m.Owner.IsInstanceOfType(owner));
			if (map.Owner != null && map.Concrete == null) return null;
			Type concrete = map.Concrete ?? f.FieldType;
			// A GameObject field gets a blank child, holding the mapped component if one is named.
			if (f.FieldType == typeof(GameObject)) return concrete == typeof(GameObject) ? NewChild(owner, f.Name).transform : AddComponent(NewChild(owner, f.Name), concrete);
			if (concrete.IsAbstract || concrete == typeof(Component) || concrete == typeof(Behaviour) || concrete == typeof(MonoBehaviour)) return null;
			if (concrete != typeof(Transform))
				for (Transform t = owner.transform; t != null; t = t._parent)
				{
					// Before a child is made, the field takes the first matching component on the
					// owner or any of its ancestors, a lookup Unity does not do.
					Component found = t._go._components.FirstOrDefault(concrete.IsInstanceOfType);
					if (found != null) return found;
				}
			if (_aboveOnly.Contains(concrete)) return null;
			// Otherwise a new child named after the field is made to hold it, so filling a field
			// can add objects under the owner.
			GameObject child = NewChild(owner, f.Name);
			return concrete == typeof(Transform) ? child.transform : AddComponent(child, concrete);
		}

		internal static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root._placeholder = src._placeholder;
			// A source marked as a prefab always gives an active clone here, whereas a Unity clone
			// keeps the activeSelf of its original.
			if (src._prefab) root._activeSelf = true;
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)p.Value, map);
			foreach (GameObject g in Subtree(root))
				foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
					if (g.activeInHierarchy && !mb._awoken) Activate(mb);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { layer = s.layer, _activeSelf = s._activeSelf };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			if (parent != null)
			{
				_roots.Remove(g);
				g.transform._parent = parent;
				parent._children.Add(g.transform);
			}
			foreach (Component c in s._components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._go = g;
				g._components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in s.transform._children) CloneTree(ch._go, g.transform, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type b = src.GetType(); b != typeof(Object); b = b.BaseType)
			{
				if (b == typeof(Component) || b == typeof(MonoBehaviour)) continue;
				// For classes of this assembly or of the assembly named here, every writable field
				// is copied, not only the serialized fields that a Unity clone copies.
				bool all = b.Assembly == typeof(Engine).Assembly || b.Assembly.GetName().Name == "Plugins";
				foreach (FieldInfo f in b.GetFields(Members))
					if (all ? !f.IsInitOnly : IsSerialized(f) && Serialized(f.FieldType))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)
			|| (t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) : t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			object Map(object o) => o is Object && map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i)), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Map(e));
				return n;
			}
			// Instances of serializable classes, and such instances in arrays and lists, are
			// shared by reference between the original and the clone, whereas Unity gives the
			// clone its own copies.
			return v == null ? null : Map(v);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0) _delayed.Add((obj, Time._time + t));
			else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (obj is GameObject go)
			{
				List<GameObject> all = Subtree(go);
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
						if (mb._awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
						if (mb._awoken) Call(mb, "OnDestroy");
				Transform tr = go.transform;
				if (tr._parent != null) tr._parent._children.Remove(tr); else _roots.Remove(go);
				foreach (GameObject g in all)
				{
					g._destroyed = true;
					foreach (Component c in g._components) c._destroyed = true;
				}
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb._awoken)
				{
					if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c._go._components.Remove(c);
				c._destroyed = true;
			}
			else obj._destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _root = routine, _methodName = methodName };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _coroutines) if (match(c)) c._done = true;
		}

		static void Step(Coroutine co)
		{
			while (co._stack.Count > 0 && !co._done)
			{
				IEnumerator e = co._stack.Peek();
				try
				{
					if (!e.MoveNext()) { co._stack.Pop(); continue; }
				}
				catch (Exception ex) { Debug.LogException(ex); break; }
				if (co._done) return;
				object y = e.Current;
				if (y is IEnumerator inner) { co._stack.Push(inner); continue; }
				co._wait = y;
				co._yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co._resumeAt = Time._time + w._seconds;
				if (y is WaitForEndOfFrame) co._eofFrame = Time.frameCount + (_inEndOfFrame ? 1 : 0);
				return;
			}
			co._done = true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			_inEndOfFrame = endOfFrame;
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { co._done = true; continue; }
				bool eof = co._wait is WaitForEndOfFrame;
				if (eof != endOfFrame) continue;
				bool ready = eof ? Time.frameCount >= co._eofFrame : Time.frameCount > co._yieldFrame && co._wait switch
				{
					WaitForSeconds _ => Time._time >= co._resumeAt - 1e-5,
					WWW w => w.isDone,
					Coroutine c => c._done,
					_ => true
				};
				if (ready) Step(co);
			}
			_coroutines.RemoveAll(c => c._done);
			_inEndOfFrame = false;
		}
	}
}
