// Stand-in for Unity's player loop (UnityEngine): the host (example/ or a test) registers scenes and prefab
// templates, feeds input and steps frames; each frame runs the scripts' lifecycle, fixed steps, coroutines,
// invokes, scene loads and destruction as Unity does. Game time advances only by the steps the host asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal int yieldedFrame;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly List<Component> toAwake = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour target, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object target, float due)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static float fixedAccumulator;
		static string pendingScene;
		static AsyncOperation pendingLoad;
		static int building;

		/// <summary>Every line the game prints, in order.</summary>
		public static readonly List<string> Lines = new List<string>();
		/// <summary>Every exception a script threw (logged as Unity does; the loop goes on).</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool Echo = true;
		public static bool QuitRequested;
		public static string PrefsPath = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt";
		public static string ActiveScene { get; private set; } = string.Empty;
		public static bool Building { get { return building > 0; } }

		public static event Action FrameUpdate;
		public static event Action Resetting;

		public static IEnumerable<GameObject> SceneObjects
		{
			get { foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.isTemplate) yield return go; }
		}
		public static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (GameObject go in SceneObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return t;
			}
		}

		public static void Log(string line)
		{
			Lines.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); scenes.Clear(); templates.Clear(); toAwake.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			Lines.Clear(); Errors.Clear();
			fixedAccumulator = 0f; pendingScene = null; pendingLoad = null; building = 0; QuitRequested = false;
			ActiveScene = string.Empty;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		// ---- scenes and templates ----
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject go in SceneObjects) if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			ActiveScene = name;
			Build(build);
		}
		internal static void RequestLoad(string name, AsyncOperation op) { pendingScene = name; pendingLoad = op; }

		/// <summary>Runs a builder with Awake and OnEnable held back until every object and field is set, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) WakePending();
		}

		/// <summary>Makes a built object a prefab template: outside the scene, never updated, found by Resources.Load.</summary>
		public static GameObject Template(GameObject go, string name = null)
		{
			foreach (GameObject g in go.transform.Hierarchy()) g.isTemplate = true;
			templates[name ?? go.name] = go;
			return go;
		}
		public static GameObject FindTemplate(string name) { return templates.TryGetValue(name, out GameObject go) ? go : null; }

		internal static void Register(GameObject go) { objects.Add(go); }

		// ---- lifecycle ----
		internal static void ComponentAdded(Component c)
		{
			foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				if (c.gameObject.GetComponent(r.type) == null) c.gameObject.AddComponent(r.type);
			if (Building) toAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Wake(c);
		}
		static void WakePending()
		{
			while (toAwake.Count > 0)
			{
				var batch = toAwake.ToArray();
				toAwake.Clear();
				foreach (Component c in batch) if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy) Awaken(c);
				foreach (Component c in batch) if (!c.destroyed && c.gameObject.activeInHierarchy) Enable(c);
			}
		}
		static void Wake(Component c) { Awaken(c); Enable(c); }
		static void Awaken(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			// Call is made with startCoroutine set, so an Awake that returns an IEnumerator runs
			// as a coroutine here. Unity does not allow Awake to be a coroutine.
			if (c is MonoBehaviour) Call(c, "Awake", null, true);
		}
		static void Enable(Component c)
		{
			if (c.enabledCalled || c.destroyed || !c.awoken || (c is Behaviour b && !b.enabled)) return;
			c.enabledCalled = true;
			Guard(c.OnEnableInternal);
			// Likewise, an OnEnable returning an IEnumerator is started as a coroutine here, where
			// Unity does not allow OnEnable to be one.
			if (c is MonoBehaviour) Call(c, "OnEnable", null, true);
		}
		static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Guard(c.OnDisableInternal);
			if (c is MonoBehaviour) Call(c, "OnDisable", null, true);
		}
		internal static void RefreshActive(GameObject root)
		{
			if (Building || root.isTemplate) return;
			foreach (GameObject go in root.transform.Hierarchy())
			{
				bool now = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (now) { Awaken(c); Enable(c); }
					else Disable(c);
				}
				if (!now) coroutines.RemoveAll(co => co.owner.gameObject == go);
			}
		}
		internal static void RefreshEnabled(Behaviour b)
		{
			if (Building || !b.awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Enable(b); else Disable(b);
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= argCount && (found == null || m.GetParameters().Length > found.GetParameters().Length)) found = m;
			methods[(type, name, argCount)] = found;
			return found;
		}

		/// <summary>Calls a method by name at any access level; an exception is logged and swallowed, as Unity does.
		/// An IEnumerator it returns is started as a coroutine when startCoroutine is set.</summary>
		public static object Call(Component target, string method, object[] args, bool startCoroutine)
		{
			args = args ?? new object[0];
			MethodInfo m = FindMethod(target.GetType(), method, args.Length);
			if (m == null) return null;
			object[] actual = new object[m.GetParameters().Length];
			Array.Copy(args, actual, actual.Length);
			object result = null;
			try { result = m.Invoke(target, actual); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			if (startCoroutine && result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, method);
			return result;
		}
		public static bool Has(Component target, string method) { return FindMethod(target.GetType(), method, 8) != null; }

		/// <summary>SendMessage with DontRequireReceiver; true when some component took it.</summary>
		public static bool Send(GameObject go, string message, object arg = null)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			object[] args = arg == null ? new object[0] : new[] { arg };
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && FindMethod(c.GetType(), message, args.Length) != null)
				{
					received = true;
					Call(c, message, args, true);
				}
			return received;
		}
		public static void SendToAll(string message, object arg = null)
		{
			foreach (GameObject go in SceneObjects) Send(go, message, arg);
		}
		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine(owner, routine, methodName);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.FindAll(c => c.owner == owner && which(c))) co.done = true;
			coroutines.RemoveAll(c => c.done);
		}
		static bool Ready(Coroutine co)
		{
			switch (co.waitingFor)
			{
				case null: return co.yieldedFrame < Time.frameCount;
				case WaitForSeconds _: return Time.time >= co.resumeAt;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return co.yieldedFrame < Time.frameCount;
			}
		}
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; break; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingFor = y;
				co.yieldedFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				break;
			}
			if (co.done) coroutines.Remove(co);
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (Ready(co)) Advance(co);
			}
		}
		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) { invokes.Add((target, method, Time.time + delay, repeat)); }
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (Time.time < inv.due || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.target.destroyed) continue;
				if (inv.repeat > 0f) invokes.Add((inv.target, inv.method, inv.due + inv.repeat, inv.repeat));
				if (inv.target.gameObject.activeInHierarchy) Call(inv.target, inv.method, null, true);
			}
		}

		// ---- destruction and cloning ----
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj == null) return;
			doomed.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
		}
		public static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy
			// a Transform component and logs an error instead.
			if (obj is Transform t) obj = t.gameObject;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>(go.transform.Hierarchy());
				foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) Disable(c);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
					{
						if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
						c.destroyed = true;
					}
				foreach (GameObject g in all) { g.destroyed = true; objects.Remove(g); }
				go.transform.SetParent(null, true);
				coroutines.RemoveAll(co => co.owner.destroyed);
				invokes.RemoveAll(i => i.target.destroyed);
			}
			else if (obj is Component c)
			{
				Disable(c);
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				coroutines.RemoveAll(co => co.owner == (object)c);
				invokes.RemoveAll(i => i.target == (object)c);
			}
			else obj.destroyed = true;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CopyAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			building++;
			try
			{
				copy = CloneHierarchy(source, null, map);
				foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				foreach (var pair in map) if (pair.Value is Component c) Guard(c.OnClone);
				copy.name = source.name + "(Clone)";
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { building--; }
			if (building == 0) WakePending();
			return map[original];
		}
		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.selfActive = source.selfActive;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPos = source.transform.localPos;
			go.transform.localRot = source.transform.localRot;
			go.transform.scale = source.transform.scale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(go);
				go.components.Add(nc);
				toAwake.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children) CloneHierarchy(child.gameObject, go.transform, map);
			return go;
		}
		static Object CopyAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(original), null));
			copy.name = original.name + "(Clone)";
			return copy;
		}
		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Unity copies what it serializes: public and [SerializeField] fields of scripts; engine components keep all their state.
					bool serialized = t.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (!serialized || !Copyable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}
		static bool Copyable(Type t)
		{
			if (t.IsArray) return Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engineAssembly;
		}
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// An instance of a [Serializable] class falls through to here and is returned as the
			// same reference, so the original and the copy share it. Unity's Instantiate gives the
			// copy its own instance.
			return value;
		}

		// ---- the frame ----
		public static void Step(float dt = 1f / 60f)
		{
			WakePending();
			Time.BeginFrame(dt);
			RunStarts();
			if (Time.timeScale > 0f)
			{
				fixedAccumulator += dt * Time.timeScale;
				// This loop runs fixed steps until the accumulator is spent, with no upper limit,
				// so one long dt runs every fixed step that fits in it. Unity caps this catch-up
				// through Time.maximumDeltaTime.
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.inFixedStep = true;
					foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (mb.started && Has(mb, "FixedUpdate")) Call(mb, "FixedUpdate", null, false);
					Guard(() => Physics.Simulate(Time.fixedDeltaTime));
					Time.inFixedStep = false;
				}
			}
			// Update is called with startCoroutine set, so an Update that returns an IEnumerator
			// starts a new coroutine every frame. Unity does not allow Update to be a coroutine.
			foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (mb.started && Has(mb, "Update")) Call(mb, "Update", null, true);
			RunInvokes();
			RunCoroutines();
			Guard(() => FrameUpdate?.Invoke());
			foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (mb.started && Has(mb, "LateUpdate")) Call(mb, "LateUpdate", null, false);
			GUI.BeginPass();
			// OnGUI runs once per frame here, with no check of started, so it can run before
			// Start. Unity calls OnGUI several times per frame, once for each GUI event such as
			// layout and repaint.
			foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (Has(mb, "OnGUI")) Call(mb, "OnGUI", null, false);
			GUI.EndPass();
			DestroyDue();
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingLoad;
				pendingScene = null; pendingLoad = null;
				LoadScene(name);
				if (op != null) op.isDone = true;
				DestroyDue();	// what destroys itself in Awake (a duplicate singleton) goes before its Start, as in Unity
			}
			Input.EndFrame();
		}
		static void DestroyDue()
		{
			foreach (var d in doomed.ToArray())
				if (d.due <= Time.time) { doomed.Remove(d); DestroyNow(d.target); }
		}
		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Active<MonoBehaviour>())
				{
					if (mb.started || !mb.awoken) continue;
					mb.started = any = true;
					Call(mb, "Start", null, true);
				}
				if (!any) break;
			}
		}

		/// <summary>Sends OnApplicationPause / OnApplicationFocus to every active object, as the player does.</summary>
		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }
		public static void Focus(bool focused) { SendToAll("OnApplicationFocus", focused); }
	}
}
