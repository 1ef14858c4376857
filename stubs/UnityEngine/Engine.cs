// Stand-in for the Unity engine's player loop and scene loading (not the engine). The start (host/)
// registers a builder for each scene, loads the first one and calls Frame once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending { public MonoBehaviour target; public string method; public float at; public long order; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static long invokeOrder;
		internal static bool building;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string sceneToLoad;

		/// <summary>Called each frame after the moves and before Update: the physics stand-in's step.</summary>
		public static event Action PhysicsStep;
		/// <summary>Called each frame after the coroutines: the animator stand-in's step.</summary>
		public static event Action AnimationStep;

		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get; private set; } = "";

		internal static void Register(GameObject go) { objects.Add(go); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Marks a GameObject tree as a prefab asset: never in the scene, only copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants()) { t.gameObject.isPrefab = true; t.gameObject.keep = true; }
			return go;
		}

		/// <summary>Loads the first scene at once; OnLevelWasLoaded goes only to later loads, as in the engine.</summary>
		public static void Load(string name) { Load(name, false); }

		static void Load(string name, bool sendLoaded)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.transform.root.gameObject.keep && go.transform.parent == null) DestroyNow(go);
			destroyQueue.Clear();
			ActiveScene = name;
			int first = objects.Count;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			List<GameObject> built = objects.Skip(first).ToList();
			foreach (GameObject go in built) if (go.activeInHierarchy) foreach (Component c in go.components.ToList()) Wake(c);
			if (sendLoaded) foreach (GameObject go in objects.ToList())
				if (go.activeInHierarchy) foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) if (mb.enabledFlag) Send(mb, "OnLevelWasLoaded", new object[] { SceneIndex(name) });
		}

		/// <summary>
		/// OnLevelWasLoaded receives this index, which is the scene's position in registration
		/// order. Unity passes the scene's build settings index instead.
		/// </summary>
		internal static int SceneIndex(string name) { return scenes.Keys.ToList().IndexOf(name); }
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }
		internal static void RequestLoad(string name) { sceneToLoad = name; }

		/// <summary>Runs one frame of dt real seconds.</summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			RunStarts();
			// Physics advances exactly once per frame through this event, and no FixedUpdate
			// message is ever sent. Unity steps physics and FixedUpdate on a fixed timestep, which
			// can run zero or several times in one frame.
			PhysicsStep?.Invoke();
			// Behaviours update in the order their objects were registered. Unity's script
			// execution order settings have no effect here.
			foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "Update");
			RunInvokes();
			RunCoroutines();
			AnimationStep?.Invoke();
			foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "LateUpdate");
			FlushDestroy();
			if (sceneToLoad != null)
			{
				string name = sceneToLoad;
				sceneToLoad = null;
				Load(name, true);
			}
			Input.EndFrame();
		}

		static List<MonoBehaviour> Live()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabledFlag && !m.destroyed).ToList();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.destroyed) continue;
				mb.started = true;
				Send(mb, "Start");
			}
		}

		static void RunInvokes()
		{
			while (true)
			{
				Pending next = invokes.Where(p => p.at <= Time.time).OrderBy(p => p.at).ThenBy(p => p.order).FirstOrDefault();
				if (next == null) return;
				invokes.Remove(next);
				if (next.target.destroyed) continue;
				MethodInfo m = FindMethod(next.target.GetType(), next.method);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + next.target.GetType().Name + "." + next.method + " couldn't be called."); continue; }
				Call(next.target, m, null);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.resumeAt <= Time.time) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e.InnerException ?? e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			// Only WaitForSeconds delays a routine. Any other yielded value resumes it on the next
			// frame, including a nested coroutine or WaitForEndOfFrame. Unity instead waits for
			// the nested routine to finish, or for the end of the frame.
			c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : Time.time + 1e-6f;
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabledFlag && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
		}

		/// <summary>Sends OnEnable (with Awake the first time) or OnDisable through a tree whose active state changed.</summary>
		internal static void ActivationChanged(GameObject root, bool active)
		{
			foreach (Transform t in root.transform.SelfAndDescendants().ToList())
			{
				if (!ActiveBelow(t, root.transform)) continue;
				foreach (Component c in t.gameObject.components.ToList())
				{
					if (active) Wake(c);
					else if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
				}
				if (!active) foreach (Coroutine co in coroutines.Where(co => co.owner.gameObject == t.gameObject)) co.done = true;
			}
		}

		/// <summary>Whether every object from t up to (not including) the root is active itself.</summary>
		static bool ActiveBelow(Transform t, Transform root)
		{
			for (; t != root; t = t.parentT) if (!t.gameObject.activeSelfFlag) return false;
			return true;
		}

		static void FlushDestroy()
		{
			foreach (Object o in destroyQueue.ToList())
			{
				if (o.destroyed) continue;
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c)
				{
					if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
					if (c is MonoBehaviour mb2 && mb2.awoken) Send(mb2, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else o.destroyed = true;
			}
			destroyQueue.Clear();
		}

		static void DestroyNow(GameObject root)
		{
			List<Transform> all = root.transform.SelfAndDescendants().ToList();
			foreach (Transform t in all)
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
			foreach (Transform t in all)
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken) Send(mb, "OnDestroy");
			root.transform.SetParentRaw(null);
			foreach (Transform t in all)
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
				objects.Remove(t.gameObject);
			}
			invokes.RemoveAll(p => p.target.destroyed);
			foreach (Coroutine c in coroutines) if (c.owner.destroyed) c.done = true;
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo m = null;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// <summary>Sends a message method, private ones too; an exception is printed and the frame goes on.</summary>
		internal static void Send(MonoBehaviour mb, string message, object[] args = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null) return;
			Call(mb, m, args);
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			int n = m.GetParameters().Length;
			object[] a = n == 0 ? null : (args != null && args.Length == n ? args : new object[n]);
			try
			{
				object r = m.Invoke(mb, a);
				if (r is IEnumerator e && m.Name == "Start") mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>All live objects of a scene, for the start's `show` and for tests.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed && !g.isPrefab); } }
	}
}
