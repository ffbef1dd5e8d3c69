// Stand-in for the Unity engine: components, behaviours, scripts and their coroutines.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => gameObject.GetComponentInChildren<T> (includeInactive);
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) => gameObject.GetComponentsInChildren<T> (includeInactive);
	}

	public class Behaviour : Component {
		bool en = true;
		// awoken: Awake called; on: OnEnable called and no OnDisable since; ready: the frame of that OnEnable.
		internal bool awoken, on, started;
		internal int ready;
		public bool enabled {
			get => en;
			set {
				if (en == value) return;
				en = value;
				if (!awoken || Host.building || gameObject is null || !Host.Live (gameObject)) return;
				if (value) Host.WakeOne (this);
				else if (on) {
					on = false;
					Host.Call (this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) => Host.Start (this, routine);
		public void StopAllCoroutines () {
			foreach (Coroutine c in Host.routines)
				if (ReferenceEquals (c.owner, this)) c.done = true;
		}
	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal object wait;       // what it yielded last
		internal Coroutine waiter;  // the coroutine that yielded this one
		internal bool done;
		internal int frame;         // the frame it last ran in
		internal float until;       // for WaitForSeconds
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float t;
		public WaitForSeconds (float seconds) { t = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}
}
