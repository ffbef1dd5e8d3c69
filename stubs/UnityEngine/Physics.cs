// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force, Impulse }
	public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeAll = 126 }

	public struct LayerMask {
		public int value;
		public static implicit operator LayerMask (int i) => new LayerMask { value = i };
		public static implicit operator int (LayerMask m) => m.value;
	}

	public struct Bounds {
		public Vector3 center, extents;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Intersects (Bounds b) => Math.Abs (center.x - b.center.x) <= extents.x + b.extents.x
			&& Math.Abs (center.y - b.center.y) <= extents.y + b.extents.y && Math.Abs (center.z - b.center.z) <= extents.z + b.extents.z;
	}

	public struct RaycastHit {
		public float distance;
		public Collider collider;
		// The rigidbody's transform if the collider has one, else the collider's.
		public Transform transform { get {
			if (collider == null) return null;
			Rigidbody r = collider.attachedRigidbody;
			return r != null ? r.transform : collider.transform;
		} }
	}

	public class Collision {
		public Collider collider;
		public Transform transform => collider.transform;
		public GameObject gameObject => collider.gameObject;
	}

	public class Collider : Component {
		public bool enabled = true;
		// The box in local space: its centre and half size.
		internal virtual Vector3 Mid => Vector3.zero;
		internal virtual Vector3 Half => Vector3.zero;
		public Rigidbody attachedRigidbody { get {
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody r = t.GetComponent<Rigidbody> ();
				if (r != null) return r;
			}
			return null;
		} }
		public Bounds bounds { get {
			Vector3 h = Vector3.Scale (Half, Abs (transform.lossyScale));
			Quaternion q = transform.rotation;
			return new Bounds { center = transform.TransformPoint (Mid),
				extents = Abs (q * new Vector3 (h.x, 0, 0)) + Abs (q * new Vector3 (0, h.y, 0)) + Abs (q * new Vector3 (0, 0, h.z)) };
		} }
		static Vector3 Abs (Vector3 v) => new Vector3 (Math.Abs (v.x), Math.Abs (v.y), Math.Abs (v.z));
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Mid => center;
		internal override Vector3 Half => size / 2;
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Vector3 Mid => center;
		internal override Vector3 Half { get {
			float e = Math.Max (height / 2, radius);
			return new Vector3 (direction == 0 ? e : radius, direction == 1 ? e : radius, direction == 2 ? e : radius);
		} }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity += (mode == ForceMode.Force ? force * Time.deltaTime : force) / mass;
		}
	}

	public static class Physics {
		// Pairs of colliders that overlapped in the last Simulate, the lower instance id first.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		/// <summary>
		/// The default mask of -1 takes in layer 2 too, which Unity's default raycast mask leaves
		/// out.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) {
			hitInfo = default;
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			bool hit = false;
			foreach (GameObject go in Host.SceneObjects ()) {
				if ((layerMask & 1 << go.layer) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider> ()) {
					// The ray is tested against the world axis-aligned bounds, so a rotated box or
					// a capsule's rounded ends can count as hit where Unity's exact shapes would
					// be missed.
					float t = c.enabled ? Enter (c.bounds, origin, d) : -1;
					if (t >= 0 && t <= maxDistance && (!hit || t < hitInfo.distance)) {
						hit = true;
						hitInfo = new RaycastHit { distance = t, collider = c };
					}
				}
			}
			return hit;
		}
		public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1) => Raycast (origin, direction, out _, maxDistance, layerMask);

		// How far along the ray (d of length 1) it enters the box; -1 if it misses or starts inside, as Unity's casts ignore such colliders.
		static float Enter (Bounds b, Vector3 o, Vector3 d) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float lo = At (b.min, i), hi = At (b.max, i), oi = At (o, i), di = At (d, i);
				if (di == 0) {
					if (oi < lo || oi > hi) return -1;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
		static float At (Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		internal static void Simulate () {
			List<Collider> cs = new List<Collider> ();
			foreach (GameObject go in Host.SceneObjects ()) {
				Rigidbody r = go.GetComponent<Rigidbody> ();
				if (r != null) {
					// Only the stored velocity moves the body: this stub applies no gravity and
					// never pushes overlapping colliders apart, unlike Unity's solver.
					if ((r.constraints & RigidbodyConstraints.FreezePosition) == 0) r.transform.position += r.velocity * Time.deltaTime;
				}
				cs.AddRange (go.GetComponents<Collider> ());
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			foreach (Collider a in cs) {
				Rigidbody ra = a.attachedRigidbody;
				if (ra == null) continue;
				foreach (Collider b in cs) {
					// Checked again for each pair: a message may disable or destroy either.
					if (b == a || !Live (a) || !Live (b) || b.attachedRigidbody == ra) continue;
					var k = a.GetInstanceID () < b.GetInstanceID () ? (a, b) : (b, a);
					if (now.Contains (k) || !a.bounds.Intersects (b.bounds)) continue;
					now.Add (k);
					if (touching.Contains (k)) continue;
					// Only OnCollisionEnter is sent; Unity also sends OnCollisionStay while a pair
					// keeps touching and OnCollisionExit when it parts.
					Send (a, b);
					Send (b, a);
				}
			}
			touching = now;
		}
		static bool Live (Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
		// To the collider's object and, when another, its rigidbody's object.
		static void Send (Collider c, Collider other) {
			Collision m = new Collision { collider = other };
			Rigidbody r = c.attachedRigidbody;
			c.gameObject.SendMessage ("OnCollisionEnter", m);
			if (r != null && r.gameObject != c.gameObject) r.gameObject.SendMessage ("OnCollisionEnter", m);
		}
	}
}
