using UnityEngine;

/// <summary>
/// A list of points set by the scene: a path's line (way), its start grid (start) or its coins (coin).
/// </summary>
public class Waypoint : MonoBehaviour {
	public Vector3[] nodes;
}
