/*
 * Builds, once at Start, a flat quad 2 units wide and 4.4 long that lies 0.7 below the object's
 * origin in local space, mapped to the full texture, as a car's shadow mesh.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter), typeof(MeshRenderer))]
public class CarShadow : MonoBehaviour {

	void Start () {
		MeshFilter filter = GetComponent<MeshFilter> ();
		if (filter.mesh == null) {
			filter.mesh = new Mesh ();
		}
		Mesh mesh = filter.mesh;

		Vector3[] vertices = new Vector3[4];
		Vector3[] normals = new Vector3[4];
		Vector2[] uvs = new Vector2[4];

		float halfWidth = 1f;
		float halfLength = 2.2f;
		float height = 0.7f;

		vertices [0] = -Vector3.right * halfWidth - Vector3.forward * halfLength - Vector3.up * height;
		vertices [1] = Vector3.right * halfWidth - Vector3.forward * halfLength - Vector3.up * height;
		vertices [2] = -Vector3.right * halfWidth + Vector3.forward * halfLength - Vector3.up * height;
		vertices [3] = Vector3.right * halfWidth + Vector3.forward * halfLength - Vector3.up * height;

		for (int i = 0; i < normals.Length; i++) {
			// Normals take the transform's world up at Start and are written as mesh-space values.
			normals [i] = transform.up;
		}

		uvs [0] = new Vector2 (0f, 0f);
		uvs [1] = new Vector2 (1f, 0f);
		uvs [2] = new Vector2 (0f, 1f);
		uvs [3] = new Vector2 (1f, 1f);

		// The order 0,2,1 then 2,3,1 winds clockwise when seen from above, so the quad faces up.
		int[] triangles = new int[] { 0, 2, 1, 2, 3, 1 };

		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.triangles = triangles;
		mesh.uv = uvs;
	}
}
