// Stand-in for the Unity engine: the host that builds the scenes, runs the frames and calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 1f / 30f;
		const float Eps = 1e-4f;
		public static Action<string> Output = Console.WriteLine;
		public static bool Quit { get; internal set; }
		public static string Scene { get; private set; }

		internal static readonly List<GameObject> all = new List<GameObject> ();  // in creation order
		internal static readonly List<Coroutine> routines = new List<Coroutine> ();
		internal static readonly List<AsyncOperation> ops = new List<AsyncOperation> ();
		internal static readonly List<(Object o, float t)> dying = new List<(Object, float)> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static string pending;
		// building: inside a scene's build action (Awake deferred); busy: inside a frame or a load (loads wait).
		internal static bool building;
		static bool busy;
		static int frame;

		public static void Reset (string saveDir) {
			busy = true;
			foreach (GameObject g in all.ToArray ())
				if (g.transform.par is null) Kill (g);
			all.Clear ();
			routines.Clear ();
			ops.Clear ();
			dying.Clear ();
			scenes.Clear ();
			Resources.assets.Clear ();
			Input.down.Clear ();
			Input.held.Clear ();
			Input.clicks.Clear ();
			pending = Scene = null;
			building = busy = Quit = false;
			frame = 0;
			Time.time = 0;
			Time.deltaTime = FrameTime;
			Directory.CreateDirectory (saveDir);
			Application.persistentDataPath = saveDir;
			PlayerPrefs.Forget ();
		}

		public static void AddScene (string name, Action build) => scenes[name] = build;
		public static void AddResource (string path, Object asset) => Resources.assets[path] = asset;
		public static GameObject Prefab (string name) => new GameObject (name) { prefab = true };

		public static void LoadScene (string name) {
			Check (name);
			Load (name);
		}
		internal static void Check (string name) {
			if (!scenes.ContainsKey (name)) throw new ArgumentException ("scene " + name + " is not registered");
		}
		internal static void Request (string name) {
			Check (name);
			if (busy) pending = name;
			else Load (name);
		}
		static void Load (string name) {
			Output ("load " + name);
			Scene = name;
			bool b = busy;
			busy = true;
			try {
				foreach (GameObject g in all.ToArray ())
					if (g.transform.par is null && !g.keep && !g.prefab) Kill (g);
				building = true;
				scenes[name] ();
				building = false;
				foreach (GameObject g in all.ToArray ())
					if (Live (g))
						foreach (Component c in g.comps.ToArray ())
							if (c is Behaviour x) WakeOne (x);
			} finally {
				building = false;
				busy = b;
			}
		}

		/// <summary>
		/// Unity runs FixedUpdate and its physics step, with the OnCollisionEnter calls, before
		/// Update. This frame never calls FixedUpdate and simulates physics only after LateUpdate.
		/// </summary>
		public static void Frame () {
			frame++;
			Time.deltaTime = FrameTime;
			// Time moves by exactly 1/30 s each frame, however long the frame took, whereas Unity
			// measures each frame's real duration.
			Time.time = frame / 30f;
			busy = true;
			try {
				foreach (Behaviour b in Snap ())
					if (Ready (b) && !b.started) {
						b.started = true;
						if (Call (b, "Start") is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine (e);
					}
				foreach (Behaviour b in Snap ())
					if (Ready (b) && b.started) Call (b, "Update");
				foreach (Coroutine c in routines.ToArray ())
					if (!c.done && (c.wait is WaitForSeconds ? c.frame < frame && Time.time + Eps >= c.until
						: c.wait is AsyncOperation op ? op.isDone
						: !(c.wait is WaitForEndOfFrame || c.wait is Coroutine) && c.frame < frame)) Step (c);
				foreach (Behaviour b in Snap ())
					if (Ready (b) && b.started) Call (b, "LateUpdate");
				Physics.Simulate ();
				foreach (Coroutine c in routines.ToArray ())
					if (!c.done && c.wait is WaitForEndOfFrame) Step (c);
				// Destroyed objects are removed only after the WaitForEndOfFrame coroutines have
				// run. Unity removes them after the Update loop and before rendering, so before
				// those coroutines resume.
				for (int i = 0; i < dying.Count; i++)
					if (dying[i].t <= Time.time + Eps) {
						Object o = dying[i].o;
						dying.RemoveAt (i--);
						Object.DestroyImmediate (o);
					}
				string p = pending;
				pending = null;
				AsyncOperation a = p == null ? ops.Find (o => o.allowSceneActivation) : null;
				if (a != null) {
					ops.Remove (a);
					a.isDone = true;
					p = a.scene;
				}
				if (p != null) Load (p);
				routines.RemoveAll (c => c.done);
			} finally {
				busy = false;
				Input.down.Clear ();
				Input.clicks.Clear ();
			}
		}

		public static void Run (float seconds) {
			for (int n = Mathf.RoundToInt (seconds * 30); n > 0 && !Quit; n--) Frame ();
		}
		public static void Press (KeyCode key) => Input.down.Add (key);
		public static void Hold (KeyCode key, float seconds) {
			Input.down.Add (key);
			Input.held.Add (key);
			Run (seconds);
			Input.held.Remove (key);
		}
		public static void Click (int button) => Input.clicks.Add (button);

		public static IEnumerable<GameObject> SceneObjects () {
			var l = new List<GameObject> ();
			foreach (GameObject g in all)
				if (g.transform.par is null && !g.prefab && g.active) Walk (g, l);
			return l;
		}
		static void Walk (GameObject g, List<GameObject> l) {
			l.Add (g);
			foreach (Transform t in g.transform.kids)
				if (t.gameObject.active) Walk (t.gameObject, l);
		}
		public static string PathOf (GameObject go) => go.transform.par is null ? go.name : PathOf (go.transform.par.gameObject) + "/" + go.name;

		static List<Behaviour> Snap () => SceneObjects ().SelectMany (g => g.comps.OfType<Behaviour> ()).ToList ();
		static bool Ready (Behaviour b) => b.on && b.ready < frame;
		internal static bool Live (GameObject g) => !g.dead && !g.dying && g.activeInHierarchy && !g.transform.root.gameObject.prefab;

		// Calls the named method (public or private, declared on the class or a base) and prints what it throws.
		internal static object Call (Behaviour b, string name, object arg = null) {
			Type t = b.GetType ();
			if (!methods.TryGetValue ((t, name), out MethodInfo m)) {
				for (Type k = t; k != null && m == null; k = k.BaseType)
					m = k.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length < 2);
				methods[(t, name)] = m;
			}
			if (m == null) return null;
			try {
				return m.Invoke (b, m.GetParameters ().Length == 1 ? new[] { arg } : null);
			} catch (Exception e) {
				Print (t.Name + "." + name, e);
				return null;
			}
		}
		static void Print (string where, Exception e) {
			if (e is TargetInvocationException { InnerException: Exception i }) e = i;
			Output ("exception: " + where + ": " + e.GetType ().Name + ": " + e.Message);
		}

		// Something changes g's state; calls Awake/OnEnable or OnDisable when that makes it enter or leave the scene.
		internal static void Change (GameObject g, Action act) {
			bool was = Live (g);
			act ();
			if (building || was == Live (g)) return;
			if (was) Sleep (g);
			else Wake (g);
		}
		internal static void Wake (GameObject g) {
			foreach (Component c in g.comps.ToArray ())
				if (c is Behaviour b) WakeOne (b);
			foreach (Transform t in g.transform.kids.ToArray ())
				if (t.gameObject.active) Wake (t.gameObject);
		}
		internal static void WakeOne (Behaviour b) {
			if (b.dead || !Live (b.gameObject)) return;
			if (!b.awoken) {
				b.awoken = true;
				Call (b, "Awake");
			}
			if (b.enabled && !b.on && !b.dead && Live (b.gameObject)) {
				b.on = true;
				b.ready = frame;
				Call (b, "OnEnable");
			}
		}
		static void Sleep (GameObject g) {
			foreach (Component c in g.comps.ToArray ())
				if (c is Behaviour b) {
					if (b is MonoBehaviour m) StopAll (m);
					if (b.on) {
						b.on = false;
						Call (b, "OnDisable");
					}
				}
			foreach (Transform t in g.transform.kids.ToArray ())
				if (t.gameObject.active) Sleep (t.gameObject);
		}

		internal static void Kill (GameObject g) {
			if (g.dead || g.dying) return;
			bool was = Live (g);
			var sub = new List<GameObject> ();
			Collect (g, sub);
			foreach (GameObject x in sub) x.dying = true;
			if (was) Sleep (g);
			foreach (GameObject x in sub)
				foreach (Component c in x.comps.ToArray ())
					if (c is Behaviour b && b.awoken) Call (b, "OnDestroy");
			g.transform.par?.kids.Remove (g.transform);
			g.transform.par = null;
			foreach (GameObject x in sub) {
				x.dead = true;
				foreach (Component c in x.comps) {
					c.dead = true;
					if (c is MonoBehaviour m) StopAll (m);
				}
			}
			all.RemoveAll (x => x.dead);
		}
		static void Collect (GameObject g, List<GameObject> l) {
			l.Add (g);
			foreach (Transform t in g.transform.kids) Collect (t.gameObject, l);
		}
		internal static void Kill (Component c) {
			if (c is Transform) return;
			if (c is Behaviour b) {
				if (b.on) {
					b.on = false;
					Call (b, "OnDisable");
				}
				if (b.awoken) Call (b, "OnDestroy");
				if (b is MonoBehaviour m) StopAll (m);
			}
			c.gameObject.comps.Remove (c);
			c.dead = true;
		}

		internal static Coroutine Start (MonoBehaviour m, IEnumerator e) {
			var c = new Coroutine { owner = m, e = e };
			routines.Add (c);
			Step (c);
			return c;
		}
		internal static void StopAll (MonoBehaviour m) {
			foreach (Coroutine c in routines)
				if (ReferenceEquals (c.owner, m)) c.done = true;
		}
		// Runs c to its next yield; a finished coroutine resumes the one waiting for it.
		static void Step (Coroutine c) {
			if (!c.owner || !Live (c.owner.gameObject)) {
				c.done = true;
				return;
			}
			c.frame = frame;
			try {
				if (!c.e.MoveNext ()) {
					c.done = true;
					if (c.waiter is { done: false } w) Step (w);
					return;
				}
			} catch (Exception e) {
				string n = c.e.GetType ().Name;
				int i = n.IndexOf ('<'), j = n.IndexOf ('>');
				Print (c.owner.GetType ().Name + "." + (j > i + 1 && i >= 0 ? n.Substring (i + 1, j - i - 1) : n), e);
				c.done = true;
				return;
			}
			object y = c.e.Current;
			if (y is Coroutine n2) {
				if (n2.done) y = null;
				else n2.waiter = c;
			}
			if (y is WaitForSeconds s) c.until = Time.time + s.t;
			c.wait = y;
		}
	}
}
