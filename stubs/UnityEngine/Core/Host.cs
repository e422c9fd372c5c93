// Stands in for the Unity engine's player loop: lifecycle calls, frames, destroy, clone, placeholders (stand-in-only API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameDelta = 1 / 30f;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static List<Exception> Exceptions = new List<Exception>();
		public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		public static Func<string, Object> ResourceResolver;
		public static event Action Resetting; // raised at the start of Reset (stand-ins clear their kept state)
		public static event Action Frame;     // raised once per Step, before Update

		internal const string KeptScene = "DontDestroyOnLoad";
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static List<Action> endOfFrame = new List<Action>();
		static List<Object> doomed = new List<Object>();
		static List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static bool inFrame;
		internal static string loadingScene;
		static int building, fixedSteps;
		static readonly Assembly engine = typeof(Object).Assembly;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal class Invocation { public MonoBehaviour owner; public string method; public double time; public float rate; }

		public static void Reset(string persistentDataPath = null)
		{
			Resetting?.Invoke();
			PlayerPrefs.Save();
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			foreach (var l in new IList[] { objects, live, coroutines, invokes, operations, endOfFrame, doomed, delayed, pendingAwake, OpenedUrls, Exceptions }) l.Clear();
			SceneBuilders.Clear(); ResourceResolver = null;
			QuitRequested = inFrame = false; building = fixedSteps = 0; loadingScene = null; FrameDelta = 1 / 30f;
			Time.Reset(); SceneManager.Reset(); Application.systemLanguage = SystemLanguage.English;
			Application.persistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Load();
			System.Threading.SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
		}

		// The engine's main-thread context: work posted to it (a task continuation scheduled with
		// FromCurrentSynchronizationContext) runs at the start of the next frame.
		sealed class MainThreadContext : System.Threading.SynchronizationContext
		{
			public override void Post(System.Threading.SendOrPostCallback d, object state) => PluginHost.Post(() => d(state));
		}

		public static GameObject CreatePrefab(string name, Transform parent = null)
		{
			var g = new GameObject(name);
			MakeAsset(g);
			if (parent != null) g.transform.SetParent(parent, false);
			return g;
		}

		// Runs build while holding back Awake/OnEnable, then calls them for what was built (as a scene load does).
		public static void Build(Action build)
		{
			building++;
			try { build?.Invoke(); }
			finally { if (--building == 0) Flush(); }
		}

		static void Flush()
		{
			for (int i = 0; i < pendingAwake.Count; i++) Activate(pendingAwake[i]);
			pendingAwake.Clear();
		}

		public static void Pause(bool paused) { foreach (var b in LiveBehaviours()) Call(b, "OnApplicationPause", paused); }

		// ---- frame loop ----
		public static void Step()
		{
			inFrame = true;
			try
			{
				// Each frame advances time by exactly FrameDelta, scaled by timeScale for
				// deltaTime and time, however much real time has passed; Unity measures the real
				// time between frames instead.
				Time.frames++; Time.delta = FrameDelta * Time.timeScale; Time.time_ += Time.delta; Time.unscaled += FrameDelta;
				RunStarts();
				Frame?.Invoke();
				while (Time.fixedDeltaTime > 0 && Time.fixedTime_ + Time.fixedDeltaTime <= Time.time_ + 1e-5f)
				{
					Time.fixedTime_ += Time.fixedDeltaTime; Time.inFixed = true;
					try { Each("FixedUpdate"); Physics.Simulate(Time.fixedDeltaTime); fixedSteps++; RunCoroutines(1); }
					finally { Time.inFixed = false; }
				}
				RunStarts();
				Each("Update");
				foreach (var i in invokes.ToArray())
				{
					if (!invokes.Contains(i) || Time.time_ < i.time) continue;
					if (i.rate > 0) i.time += i.rate; else invokes.Remove(i);
					// When the type has no parameterless method of that name, FindMethod falls
					// back to a one-parameter overload, and Invoke then calls it with a default
					// argument; Unity's Invoke calls only parameterless methods and reports the
					// others as not callable.
					var m = FindMethod(i.owner.GetType(), i.method, null);
					if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					else Invoke(i.owner, m, null);
				}
				RunCoroutines(0);
				foreach (var op in operations.ToArray()) { op.Tick(); if (op.isDone) operations.Remove(op); }
				RunStarts(); // objects made during this frame start before its end, as in Unity
				Each("LateUpdate");
				RunCoroutines(2);
				foreach (var d in delayed.ToArray()) if (d.Value <= Time.time_) { delayed.Remove(d); Destroy(d.Key, 0); }
				while (doomed.Count > 0 || endOfFrame.Count > 0)
				{
					var o = doomed.ToArray(); doomed.Clear(); foreach (var x in o) DestroyNow(x);
					var a = endOfFrame.ToArray(); endOfFrame.Clear(); foreach (var x in a) x();
				}
				live.RemoveAll(b => b.destroyed);
				RunStarts();
				PlayerPrefs.Save();
			}
			finally { inFrame = false; }
			// Let outside work (HTTP requests a coroutine waits for) progress between frames.
			if (coroutines.Any(c => c.waitsOutside)) System.Threading.Thread.Sleep(1);
		}
		// The loops end early once Application.Quit was called.
		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }
		public static bool RunUntil(Func<bool> cond, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !QuitRequested; i++) { if (cond()) return true; Step(); }
			return cond();
		}
		public static void RunSeconds(float s) => RunFrames((int)Math.Ceiling(s / FrameDelta - 1e-4));

		static void RunStarts()
		{
			foreach (var b in live.ToArray())
				if (!b.started && b.enabledCalled && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
				}
		}
		static void Each(string message) { foreach (var b in live.ToArray()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message); }
		internal static IEnumerable<MonoBehaviour> LiveBehaviours() => live.Where(b => !b.destroyed && b.isActiveAndEnabled).ToArray();

		// ---- reflection on the scripts' own (often private) methods ----
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Method(Type type, string name, int n)
		{
			var key = (type, name, n);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
			return cache[key] = m;
		}
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			var one = Method(type, name, 1);
			if (value != null && one != null && !one.GetParameters()[0].ParameterType.IsInstanceOfType(value))   // the overload that takes the value
				one = type.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value)) ?? one;
			if (value != null && one != null && one.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return one;
			return Method(type, name, 0) ?? one;
		}
		internal static object Invoke(object target, MethodInfo m, object value)
		{
			if (m == null) return null;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
			catch (ArgumentException e) { Report(e); return null; }
		}
		internal static object Call(MonoBehaviour b, string name, params object[] args) => Invoke(b, Method(b.GetType(), name, args.Length), args.Length > 0 ? args[0] : null);
		internal static void Report(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

		internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var g in targets)
				if (g.activeInHierarchy)
					foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray())
					{
						var m = FindMethod(b.GetType(), name, value);
						if (m == null) continue;
						found = true;
						if (Invoke(b, m, value) is IEnumerator e) StartCoroutine(b, e);
					}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- lifecycle ----
		internal static void Register(GameObject g) { g.scene = loadingScene ?? SceneManager.active; objects.Add(g); }
		internal static void MakeAsset(GameObject g)
		{
			g.asset = true; objects.Remove(g); live.RemoveAll(b => b.go == g);
			foreach (var c in g.transform.children) MakeAsset(c.go);
		}
		static void Activate(Component c)
		{
			if (!(c is MonoBehaviour b) || b.go.asset) return;
			if (building > 0) { pendingAwake.Add(b); return; }
			if (b.destroyed || !b.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; live.Add(b); Call(b, "Awake"); }
			if (!b.destroyed && b.enabled_ && !b.enabledCalled && b.go.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
		}
		static void Deactivate(Component c)
		{
			if (c is MonoBehaviour b && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
		}
		internal static void Refresh(Behaviour b) { if (b.enabled_) Activate(b); else Deactivate(b); }
		internal static void Refresh(GameObject g)
		{
			if (g.asset) return;
			bool on = g.activeInHierarchy;
			foreach (var c in g.comps.ToArray())
				if (on) Activate(c);
				else { Deactivate(c); StopCoroutines(x => x.owner == c); }
			foreach (var t in g.transform.children.ToArray()) if (t.go.active) Refresh(t.go);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform)) return g.transform;
			if (type == typeof(RectTransform)) return g.transform as RectTransform ?? ToRect(g);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && g.GetComponent(t) == null) AddComponent(g, t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g; g.comps.Add(c);
			if (g.activeInHierarchy) Activate(c);
			return c;
		}
		static RectTransform ToRect(GameObject g)
		{
			var old = g.transform;
			var rt = new RectTransform { go = g, lp = old.lp, lr = old.lr, ls = old.ls, parent_ = old.parent_, children = old.children };
			if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
			foreach (var c in rt.children) c.parent_ = rt;
			g.comps[0] = rt; old.destroyed = true;
			return rt;
		}

		// ---- destroy ----
		internal static void Destroy(Object o, float t)
		{
			if (!o) return;
			if (t > 0) delayed.Add(new KeyValuePair<Object, double>(o, Time.time_ + t));
			else if (!doomed.Contains(o)) doomed.Add(o);
		}
		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				var p = g.transform.parent_;
				DestroyTree(g);
				p?.children.Remove(g.transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) { Kill(c); c.go.comps.Remove(c); }
			else o.destroyed = true;
		}
		// As Unity: OnDisable children first, then OnDestroy parents first.
		static void DestroyTree(GameObject g)
		{
			var tree = g.Tree(true).ToArray();
			foreach (var x in tree.Reverse()) foreach (var c in x.comps.ToArray()) Deactivate(c);
			foreach (var x in tree) { foreach (var c in x.comps.ToArray()) Kill(c); x.destroyed = true; objects.Remove(x); }
		}
		static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				Deactivate(b);
				StopCoroutines(x => x.owner == b); invokes.RemoveAll(i => i.owner == b);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}
		internal static void KeepOnLoad(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.go;
			if (!g) return;
			if (g.transform.parent_ != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else g.scene = KeptScene;
		}

		// ---- Instantiate: clone the tree, copy serialized fields, re-point references into the clone ----
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null) { var a = original.ShallowCopy(); a.name = original.name + "(Clone)"; return a; }
			var map = new Dictionary<Object, Object>();
			building++;
			try
			{
				var root = CloneTree(src, parent, map);
				root.name = src.name + "(Clone)";
				Transform t = root.transform, st = src.transform;
				if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
				else if (parent == null || worldStays) { t.position = st.position; t.rotation = st.rotation; }
				foreach (var kv in map) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
				foreach (var v in map.Values) if (v is Component c) Activate(c);
			}
			finally { if (--building == 0) Flush(); }
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.active = src.active;
			if (src.transform is RectTransform) ToRect(g);
			Transform t = g.transform, st = src.transform;
			map[src] = g; map[st] = t;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
			foreach (var c in src.comps.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n;
			}
			foreach (var ch in st.children) CloneTree(ch.go, t, map);
			return g;
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
				foreach (var f in t.GetFields(All))
					if (!f.IsStatic && (t.Assembly == engine || Serialized(f))) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
			}
		}
		static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);
		static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			|| Plain(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
		// A value Unity serializes by copying: [Serializable] classes and the engine's own (UnityEvent, AnimationCurve, ...).
		static bool Plain(Type t) => t.IsSerializable && !t.IsGenericType || t.Assembly == engine && t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && !t.IsInterface;
		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (var x in d.GetInvocationList())
					r = Delegate.Combine(r, x.Target is Object xt && map.TryGetValue(xt, out var mt) ? Delegate.CreateDelegate(t, mt, x.Method) : x);
				return r;
			}
			if (depth > 8) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) nd[e.Key] = Copy(e.Value, map, depth + 1);
				return nd;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) l.Add(Copy(x, map, depth + 1));
				return l;
			}
			if (!Plain(t)) return v;
			var c = FormatterServices.GetUninitializedObject(t);
			for (var b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (var f in b.GetFields(All)) if (!f.IsStatic) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
			return c;
		}

		// ---- placeholders for serialized references a scene or prefab would hold ----
		public static void FillPlaceholders(GameObject go) => Build(() => Fill(go, 0));
		static void Fill(GameObject go, int depth)
		{
			foreach (var g in go.Tree(true).ToArray())
				foreach (var c in g.comps.ToArray())
					for (var t = c.GetType(); t.Assembly != engine; t = t.BaseType)
						foreach (var f in t.GetFields(All))
						{
							if (f.IsStatic || !Serialized(f)) continue;
							Type ft = f.FieldType; object v = f.GetValue(c);
							if (typeof(Object).IsAssignableFrom(ft)) { if (!(Object)v) f.SetValue(c, Placeholder(ft, f.Name, g, depth)); }
							else if (ft.IsArray)
							{
								var a = (Array)v ?? Array.CreateInstance(ft.GetElementType(), 0);
								if (typeof(Object).IsAssignableFrom(ft.GetElementType()))
									for (int i = 0; i < a.Length; i++) if (!(Object)a.GetValue(i)) a.SetValue(Placeholder(ft.GetElementType(), f.Name + i, g, depth), i);
								f.SetValue(c, a);
							}
							else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							{
								var l = (IList)v ?? (IList)Activator.CreateInstance(ft);
								Type et = ft.GetGenericArguments()[0];
								if (typeof(Object).IsAssignableFrom(et))
									for (int i = 0; i < l.Count; i++) if (!(Object)l[i]) l[i] = Placeholder(et, f.Name + i, g, depth);
								f.SetValue(c, l);
							}
							else if (v == null && ft == typeof(string)) f.SetValue(c, "");
							else if (v == null && ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
						}
		}
		static Object Placeholder(Type t, string name, GameObject owner, int depth)
		{
			if (IsArt(t)) return Blank(t, name);
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return null;
			// A scene script referenced by type is the one already in the scene, when there is one.
			if (!owner.asset && typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != engine)
			{
				var found = objects.SelectMany(x => x.comps).FirstOrDefault(t.IsInstanceOfType);
				if (found) return found;
			}
			if (t.IsAbstract && t != typeof(Component)) return null;
			var ch = new GameObject(name);
			if (owner.transform is RectTransform) ToRect(ch); // a UI object's children are UI objects
			ch.transform.SetParent(owner.transform, false);
			if (t == typeof(GameObject)) return ch;
			var comp = t == typeof(Component) ? ch.transform : ch.AddComponent(t);
			if (depth < 2) Fill(ch, depth + 1);
			return comp;
		}
		internal static bool IsArt(Type t) =>
			typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject) && t != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
		internal static Object Blank(Type t, string name)
		{
			var o = (Object)(t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t));
			o.name = name; return o;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
		{
			if (e == null) return null;
			if (!b.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = b, root = e };
			c.stack.Push(e);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(Func<Coroutine, bool> which) { foreach (var c in coroutines.Where(which).ToArray()) { c.done = true; coroutines.Remove(c); } }
		static void RunCoroutines(int phase)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.phase == phase && c.ready()) Advance(c);
			coroutines.RemoveAll(c => c.done);
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; break; }
				if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
				object y = top.Current;
				int f = Time.frames; c.phase = 0; c.waitsOutside = false;
				switch (y)
				{
					case IEnumerator inner when !(y is CustomYieldInstruction): c.stack.Push(inner); continue;
					case WaitForSeconds w: double until = Time.time_ + w.seconds; c.ready = () => Time.frames > f && Time.time_ >= until; break;
					case WaitForFixedUpdate _: int s = fixedSteps; c.phase = 1; c.ready = () => fixedSteps > s; break;
					case WaitForEndOfFrame _: c.phase = 2; c.ready = () => true; break;
					case CustomYieldInstruction cy: c.waitsOutside = true; c.ready = () => Time.frames > f && !cy.keepWaiting; break;
					case AsyncOperation op: c.ready = () => Time.frames > f && op.isDone; break;
					case Coroutine other: c.ready = () => Time.frames > f && other.done; break;
					default: c.ready = () => Time.frames > f; break;
				}
				return;
			}
		}
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate) =>
			invokes.Add(new Invocation { owner = b, method = method, time = Time.time_ + time, rate = rate });
	}
}
