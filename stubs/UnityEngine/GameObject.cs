// Stand-in for the Unity engine: game objects, their components and the scene look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component> ();
		// prefab: a root kept out of the scene; keep: DontDestroyOnLoad; dying: inside its destruction.
		internal bool active = true, prefab, keep, dying;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject (string name = "New Game Object") {
			this.name = name;
			transform = new Transform { gameObject = this };
			comps.Add (transform);
			Host.all.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.par is null || transform.par.gameObject.activeInHierarchy);
		public void SetActive (bool value) {
			if (active != value) Host.Change (this, () => active = value);
		}

		public T GetComponent<T> () {
			foreach (Component c in comps)
				if (c is T t) return t;
			return default;
		}
		public Component GetComponent (Type type) => comps.Find (type.IsInstanceOfType);
		public T[] GetComponents<T> () => comps.OfType<T> ().ToArray ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => GetComponentsInChildren<T> (includeInactive).FirstOrDefault ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			var l = new List<T> ();
			if (includeInactive || activeInHierarchy) Gather (l, includeInactive);
			return l.ToArray ();
		}
		void Gather<T> (List<T> l, bool all) {
			l.AddRange (comps.OfType<T> ());
			foreach (Transform k in transform.kids)
				if (all || k.gameObject.active) k.gameObject.Gather (l, all);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				foreach (Type t in r.types)
					if (!GetComponent (t)) AddComponent (t);
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			comps.Add (c);
			if (c is Behaviour b && !Host.building && Host.Live (this)) Host.WakeOne (b);
			return c;
		}

		public static GameObject Find (string name) => Host.SceneObjects ().FirstOrDefault (g => g.name == name);
		/// <summary>
		/// A tag that no one defined gives an empty array in this stub, unlike Unity, which throws
		/// for a tag missing from its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) => Host.SceneObjects ().Where (g => g.tag == tag).ToArray ();

		// Calls the method, private too, on every MonoBehaviour of the object.
		public void SendMessage (string methodName, object value = null) {
			// A method name that no behaviour declares is passed over silently here, whereas
			// Unity's default RequireReceiver option logs an error.
			foreach (Component c in comps.ToArray ())
				if (c is MonoBehaviour m && !m.dead) Host.Call (m, methodName, value);
		}
	}
}
