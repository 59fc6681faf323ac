// Stand-in for the Unity engine: the player loop a host drives frame by frame (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>The host's side of the engine: frames, taps, pause, prefabs.</summary>
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly this long, and Frame runs FixedUpdate once per frame with that
		/// same step, whereas Unity measures real frame time and runs FixedUpdate on its own fixed
		/// timestep, zero or more times per frame.
		/// </summary>
		public const float deltaTime = 1f / 30f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		public static readonly List<string> openedURLs = new List<string>();
		public static readonly List<AndroidJavaObject> startedIntents = new List<AndroidJavaObject>();
		internal static float time, realTime, timeScale = 1;
		internal static bool mouseDown;
		static bool tapped;
		static int frame;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public Coroutine handle; public int frame; public float until; }

		/// <summary>Input.GetMouseButtonDown(0) is true during the next frame.</summary>
		public static void Tap() { tapped = true; }

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (var t in prefab.transform.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
			prefabs[path] = prefab;
		}

		public static T Find<T>() where T : class
		{
			return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public static void Pause(bool paused)
		{
			foreach (var b in Live()) Send(b, "OnApplicationPause", paused);
		}

		/// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, invokes, destroys.</summary>
		public static void Frame()
		{
			frame++;
			mouseDown = tapped;
			tapped = false;
			time += deltaTime * timeScale;
			realTime += deltaTime;
			// Start goes to disabled behaviours as well, while Unity holds Start back until a
			// behaviour is enabled.
			foreach (var b in Live().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			if (timeScale > 0)
			{
				foreach (var b in Running()) Send(b, "FixedUpdate");
				Physics2D.Step(deltaTime * timeScale);
			}
			foreach (var b in Running()) Send(b, "Update");
			foreach (var r in routines.ToList())
			{
				if (r.owner.destroyed) routines.Remove(r);
				else if (routines.Contains(r) && r.frame < frame && Ready(r)) Step(r);
			}
			foreach (var i in invokes.Where(i => i.at <= time).ToList())
			{
				invokes.Remove(i);
				if (!i.owner.destroyed) Send(i.owner, i.method);
			}
			mouseDown = false;
			var doomed = toDestroy.ToList();
			toDestroy.Clear();
			foreach (var o in doomed) Remove(o);
		}

		/// <summary>Destroys every object and clears the engine's state.</summary>
		public static void Reset()
		{
			foreach (var o in objects) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); toDestroy.Clear(); invokes.Clear(); routines.Clear(); prefabs.Clear();
			openedURLs.Clear(); startedIntents.Clear();
			time = realTime = 0; timeScale = 1; tapped = mouseDown = false;
			PlayerPrefs.Reload();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.SetResolution(640, 960, false);
		}

		internal static IEnumerable<MonoBehaviour> Live()
		{
			return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.destroyed && b.awoken).ToList();
		}

		static IEnumerable<MonoBehaviour> Running() { return Live().Where(b => b.started && b.enabled); }

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			foreach (var b in go.transform.GetComponentsInChildren<MonoBehaviour>()) Awake(b);
		}

		static void Remove(Object o)
		{
			var go = o as GameObject ?? ((Component)o).gameObject;
			if (go.destroyed) return;
			foreach (var t in go.transform.GetComponentsInChildren<Transform>(true).Reverse())
			{
				foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
				foreach (var c in t.gameObject.components) c.destroyed = true;
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		/// <summary>Calls a message by reflection, private ones too; an IEnumerator result runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			var key = b.GetType().FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				var e = m.Invoke(b, args) as IEnumerator;
				if (e != null) StartCoroutine(b, e);
			}
			catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException); }
		}

		/// <summary>Runs the routine to its first yield, as Unity does.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static bool Ready(Routine r)
		{
			var y = r.body.Current;
			if (y is WaitForSeconds) return time >= r.until;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is Coroutine) return ((Coroutine)y).done;
			return true;
		}

		static void Step(Routine r)
		{
			try
			{
				while (r.body.MoveNext())
				{
					if (r.body.Current is Coroutine && ((Coroutine)r.body.Current).done) continue;
					var wait = r.body.Current as WaitForSeconds;
					if (wait != null) r.until = time + wait.seconds;
					r.frame = frame;
					return;
				}
			}
			catch (Exception ex) { Debug.LogError(ex); }
			r.handle.done = true;
			routines.Remove(r);
			// A routine waiting on this one resumes in the same frame.
			foreach (var w in routines.Where(w => w.body.Current == r.handle && !w.owner.destroyed).ToList()) Step(w);
		}
	}
}
