// Stand-in for Unity 4's player loop (the engine is not available here): the scene, the life cycle, the frame
// order, deferred Destroy and level loads, and the host-facing hooks (Engine is not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly List<(Collider a, Collider b)> inside = new List<(Collider, Collider)>();
		static int hold;
		static int? pendingLevel;
		static AsyncOperation pendingOp;
		static double fixedAccum;
		public static bool quitRequested;
		public static int loads; // levels loaded so far (for the host)

		public static void RegisterLevel(int index, Action build) => levels[index] = build;
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			foreach (var t in prefab.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.inScene = false;
				objects.Remove(t.gameObject);
				foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
			}
			prefab.transform.SetParentRaw(null);
			prefabs[name] = prefab;
		}
		public static IEnumerable<GameObject> Roots() => objects.Where(g => g.transform.parent == null).ToArray();

		internal static void Add(GameObject go) { go.inScene = true; objects.Add(go); }
		sealed class Holder : IDisposable { public void Dispose() => hold--; }
		internal static IDisposable Hold() { hold++; return new Holder(); }
		public static void Build(Action build)
		{
			using (Hold()) build();
			if (hold == 0) foreach (var go in Roots()) Reconcile(go);
		}

		// Awake once when active in the hierarchy, OnEnable/OnDisable as the behaviour goes live or not
		internal static void Reconcile(GameObject go, Component only = null)
		{
			if (hold > 0 || !go.inScene || go.destroyed) return;
			foreach (var c in only != null ? new[] { only } : go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || mb.go != go) continue;
				if (!mb.awoken && go.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
				bool live = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
				if (live && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
				else if (!live && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
			}
			if (only == null) foreach (var ch in go.transform.children.ToArray()) Reconcile(ch.gameObject);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters));
			return methods[(type, name)] = list.ToArray();
		}
		internal static MethodInfo Method(Type type, string name) => Methods(type, name).FirstOrDefault();

		// calls a script method by name (private too) with one optional argument; false when there is none
		internal static bool Call(MonoBehaviour mb, string name, object arg = null) => Call(mb, name, arg, out _);
		internal static bool Call(MonoBehaviour mb, string name, object arg, out object result)
		{
			result = null;
			var ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
			var ps = m.GetParameters();
			if (arg == null && ps.Length == 1)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ". Calling function " + name + " with no parameters but the function requires 1.");
				return true;
			}
			object[] args = null;
			if (ps.Length == 1)
			{
				var pt = ps[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible)
					try { arg = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture); } catch (Exception) { }
				args = new[] { arg };
			}
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));
		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go: DestroyTrees(new[] { go }); break;
				case Transform _: Debug.LogError("Destroying the transform component is not permitted."); break;
				case Component c:
					if (c.destroyed) return;
					if (c is MonoBehaviour mb) { Disable(mb); Gone(mb); }
					c.destroyed = true;
					c.go.components.Remove(c);
					break;
				default: obj.destroyed = true; break;
			}
		}
		// OnDisable for all, then OnDestroy for all (everything is still there meanwhile), then gone
		static void DestroyTrees(IEnumerable<GameObject> roots)
		{
			var gos = roots.Where(g => !g.destroyed).SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).Distinct().ToArray();
			var mbs = gos.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (var mb in mbs) Disable(mb);
			foreach (var mb in mbs) Gone(mb);
			foreach (var go in gos)
			{
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			foreach (var go in roots) go.transform.SetParentRaw(null);
		}
		static void Disable(MonoBehaviour mb) { if (mb.live) { mb.live = false; Call(mb, "OnDisable"); } }
		static void Gone(MonoBehaviour mb)
		{
			if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			behaviours.Remove(mb);
			mb.coroutines.Clear();
		}

		public static void LoadLevel(int index)
		{
			if (!levels.TryGetValue(index, out var build)) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			DestroyTrees(Roots().Where(go => !go.dontDestroy).ToArray());
			inside.Clear();
			Application.loadedLevel = index;
			Build(build);
		}
		public static float asyncLoadTime; // real seconds a LoadLevelAsync takes (0: done at the end of that frame)
		static double loadAt;
		internal static void RequestLoad(int index, AsyncOperation op)
		{
			pendingLevel = index; pendingOp = op;
			loadAt = op != null ? Time.realtimeSinceStartup + asyncLoadTime : 0;
		}

		static void Each(string method, Func<MonoBehaviour, bool> when)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.Running && when(mb))
				{
					if (!mb.started) StartScript(mb);
					if (mb.Running) Call(mb, method);
				}
		}
		static void StartScript(MonoBehaviour mb)
		{
			mb.started = true;
			if (Call(mb, "Start", null, out var r) && r is IEnumerator e) mb.StartCoroutine(e);
		}

		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			Input.NextFrame();
			foreach (var mb in behaviours.ToArray()) if (mb.Running && !mb.started) StartScript(mb);
			fixedAccum += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.FixedStep(Time.fixedDeltaTime);
				Time.inFixed = true;
				Each("FixedUpdate", mb => mb.started);
				foreach (var rb in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)rb).Step(Time.fixedDeltaTime);
				inside.RemoveAll(p => !Touchable(p.a) || !Touchable(p.b));
				foreach (var (a, b) in inside.ToArray()) { Deliver(a, "OnTriggerStay", b); Deliver(b, "OnTriggerStay", a); }
				Time.inFixed = false;
			}
			Each("Update", mb => true);
			for (bool again = true; again;) // a coroutine waiting on one that just ended goes on in the same frame
			{
				again = false;
				foreach (var mb in behaviours.ToArray())
					foreach (var c in mb.coroutines.ToArray())
						if (mb.Running && !c.done && c.steppedFrame != Time.frameCount && c.Ready) { c.Step(); again = true; }
			}
			// scripts enabled during Update start before their first LateUpdate, as in Unity
			foreach (var mb in behaviours.ToArray()) if (mb.Running && !mb.started) StartScript(mb);
			Each("LateUpdate", mb => mb.started);
			Each("OnGUI", mb => mb.started);
			var due = pendingDestroy.Where(p => p.at <= Time.time + 1e-5f).ToArray();
			pendingDestroy.RemoveAll(p => p.at <= Time.time + 1e-5f);
			foreach (var (obj, _) in due) if (obj) DestroyNow(obj);
			if (pendingLevel.HasValue && Time.realtimeSinceStartup >= loadAt - 1e-4)
			{
				int level = pendingLevel.Value; var op = pendingOp;
				pendingLevel = null; pendingOp = null;
				LoadLevel(level);
				if (op != null) op.isDone = true;
				loads++;
			}
		}

		static bool Touchable(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.inScene;
		static void Deliver(Collider c, string method, object arg)
		{
			var rb = c.attachedRigidbody;
			foreach (var go in rb && rb.gameObject != c.gameObject ? new[] { c.gameObject, rb.gameObject } : new[] { c.gameObject })
				if (go && go.activeInHierarchy)
					foreach (var comp in go.components.ToArray())
						if (comp is MonoBehaviour mb && !mb.destroyed && mb.awoken) Call(mb, method, arg);
		}
		/// <summary>
		/// Unlike Unity, where physics finds contacts itself, trigger enter and exit happen only
		/// when the host calls this. A second enter for a pair already recorded still sends
		/// OnTriggerEnter, and an exit without an enter still sends OnTriggerExit.
		/// </summary>
		public static void Trigger(Collider a, Collider b, bool enter)
		{
			if (enter) { if (!inside.Contains((a, b)) && !inside.Contains((b, a))) inside.Add((a, b)); }
			else inside.RemoveAll(p => (p.a == a && p.b == b) || (p.a == b && p.b == a));
			string m = enter ? "OnTriggerEnter" : "OnTriggerExit";
			Deliver(a, m, b);
			Deliver(b, m, a);
		}
		/// <summary>
		/// Only OnCollisionEnter is sent here, to both sides with opposite relative velocities.
		/// Unity also sends OnCollisionStay and OnCollisionExit, and this method neither sends
		/// those nor records the pair the way Trigger does.
		/// </summary>
		public static void Collide(Collider a, Collider b, Vector3 relativeVelocity)
		{
			Deliver(a, "OnCollisionEnter", new Collision(b, relativeVelocity));
			Deliver(b, "OnCollisionEnter", new Collision(a, -relativeVelocity));
		}

		public static void Reset()
		{
			foreach (var go in objects.Concat(prefabs.Values.SelectMany(p => p.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))).ToArray())
			{
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); prefabs.Clear(); levels.Clear(); pendingDestroy.Clear(); inside.Clear();
			pendingLevel = null; pendingOp = null; fixedAccum = 0; hold = 0; quitRequested = false; asyncLoadTime = 0;
			Application.loadedLevel = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset();
			AudioListener.volume = 1; QualitySettings.SetQualityLevel(QualitySettings.defaultLevel);
			RenderSettings.skybox = null; RenderSettings.fog = false;
			Physics.gravity = new Vector3(0, -9.81f, 0);
		}
	}
}
