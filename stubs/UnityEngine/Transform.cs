// Stand-in for the Unity engine: transforms and the object hierarchy.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get => par is null ? localPosition : par.TransformPoint (localPosition);
			set => localPosition = par is null ? value : par.Local (value);
		}
		public Quaternion rotation {
			get => par is null ? localRotation : par.rotation * localRotation;
			set => localRotation = par is null ? value : Quaternion.Inverse (par.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler (value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 lossyScale => par is null ? localScale : Vector3.Scale (par.lossyScale, localScale);
		public Transform root => par is null ? this : par.root;
		public int childCount => kids.Count;
		public Transform GetChild (int index) => kids[index];

		public Vector3 TransformPoint (Vector3 p) => position + rotation * Vector3.Scale (lossyScale, p);
		Vector3 Local (Vector3 p) {
			Vector3 v = Quaternion.Inverse (rotation) * (p - position), s = lossyScale;
			return new Vector3 (s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get => par; set => SetParent (value); }
		public void SetParent (Transform p, bool worldPositionStays = true) {
			if (!p) p = null;
			if (ReferenceEquals (p, par)) return;
			for (Transform k = p; k is not null; k = k.par)
				if (ReferenceEquals (k, this)) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Host.Change (gameObject, () => {
				par?.kids.Remove (this);
				par = p;
				p?.kids.Add (this);
				// Only world position and rotation are kept; Unity also changes localScale to keep
				// the world scale.
				if (worldPositionStays) {
					position = pos;
					rotation = rot;
				}
			});
		}

		// A child by name path "a/b", inactive ones too.
		public Transform Find (string n) {
			Transform t = this;
			foreach (string part in n.Split ('/'))
				if ((t = t.kids.Find (k => k.gameObject.name == part)) is null) return null;
			return t;
		}

		public void Rotate (float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) {
			Quaternion q = Quaternion.Euler (xAngle, yAngle, zAngle);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void LookAt (Transform target) => LookAt (target.position);
		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation (d);
		}
	}
}
