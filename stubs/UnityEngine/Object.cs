// Stand-in for the Unity engine: the base object, its copies (Instantiate) and its destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int ids;
		int id = ++ids;
		internal bool dead;
		static readonly Dictionary<Type, FieldInfo[]> refs = new Dictionary<Type, FieldInfo[]> ();

		public virtual string name { get; set; }
		public int GetInstanceID () => id;

		// A destroyed object equals null and is false.
		public static bool operator == (Object a, Object b) {
			bool x = a is null || a.dead, y = b is null || b.dead;
			return x || y ? x && y : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !(o is null || o.dead);
		public override bool Equals (object o) => o is Object x ? this == x : o is null && dead;
		public override int GetHashCode () => id;

		internal Object Copy () {
			Object o = (Object)MemberwiseClone ();
			o.id = ++ids;
			return o;
		}

		// Copies the whole hierarchy of the original's GameObject and returns the original's counterpart.
		public static T Instantiate<T> (T original) where T : Object {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// A null original throws NullReferenceException here, where Unity throws
			// ArgumentException.
			if (src is null) return (T)original.Copy ();
			var map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			GameObject g = Copy (src, null, map);
			g.name = src.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap (c, map);
			if (!Host.building && Host.Live (g)) Host.Wake (g);
			return (T)map[original];
		}

		static GameObject Copy (GameObject s, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject (s.name) { tag = s.tag, layer = s.layer, active = s.active };
			Transform t = g.transform, st = s.transform;
			map[s] = g;
			map[st] = t;
			if (parent is not null) {
				t.par = parent;
				parent.kids.Add (t);
			}
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in s.comps) {
				if (c is Transform) continue;
				// Every field, private and unserialized ones too, carries over as it is, whereas
				// Unity's Instantiate copies only serialized fields and leaves the rest at their
				// defaults.
				var k = (Component)c.Copy ();
				k.gameObject = g;
				if (k is Behaviour b) b.awoken = b.on = b.started = false;
				g.comps.Add (k);
				map[c] = k;
			}
			foreach (Transform k in st.kids) Copy (k.gameObject, t, map);
			return g;
		}

		// Arrays are cloned; fields and array elements that point inside the copied hierarchy point to the copies.
		static void Remap (Component c, Dictionary<Object, Object> map) {
			Type t = c.GetType ();
			if (!refs.TryGetValue (t, out FieldInfo[] fs)) {
				var l = new List<FieldInfo> ();
				for (Type k = t; k != typeof (MonoBehaviour) && k != typeof (Behaviour) && k != typeof (Component); k = k.BaseType)
					l.AddRange (k.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where (f => !f.FieldType.IsValueType && f.FieldType != typeof (string)));
				refs[t] = fs = l.ToArray ();
			}
			foreach (FieldInfo f in fs) {
				object v = f.GetValue (c);
				if (v is Object o && map.TryGetValue (o, out Object n)) f.SetValue (c, n);
				else if (v is Array a) {
					a = (Array)a.Clone ();
					if (a.Rank == 1 && !a.GetType ().GetElementType ().IsValueType)
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue (i) is Object e && map.TryGetValue (e, out Object m)) a.SetValue (m, i);
					f.SetValue (c, a);
				}
			}
		}

		public static void Destroy (Object obj, float t = 0) {
			if (obj) Host.dying.Add ((obj, Time.time + t));
		}

		public static void DestroyImmediate (Object obj) {
			if (!obj) return;
			if (obj is GameObject g) Host.Kill (g);
			else if (obj is Component c) Host.Kill (c);
			else obj.dead = true;
		}

		public static void DontDestroyOnLoad (Object target) {
			// For a child object this stub marks its root to be kept, whereas Unity accepts only
			// root objects and warns for the others.
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g) g.transform.root.gameObject.keep = true;
		}
	}
}
