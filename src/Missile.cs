using UnityEngine;

/// <summary>
/// Fired by GameManager.shot from the shooter's spot on the track. It flies on along the waypoints
/// faster than any car and stops the first car it reaches for 1 s, unless it is shielded.
/// </summary>
public class Missile : MonoBehaviour
{
	public GameObject user;
	public float offsetX;
	public float position;
	public float distance;
	public float lastDis;
	int currentWaypoint;
	Vector3 lastTarget, dir;

	public void setCurrentPoint(int index)
	{
		currentWaypoint = index;
		int size = GameManager.waypoints.Length;
		lastTarget = GameManager.waypoints[(index + size - 1) % size];
		dir = (GameManager.waypoints[index] - lastTarget).normalized;
	}

	void Update()
	{
		if (GameManager.isPaused) return;
		float speed = 40;
		foreach (Car car in GameManager.cars) {
			speed = Mathf.Max(speed, 2 * car.speed_max);
		}
		float lastDistance = distance;
		position += speed * Time.deltaTime;
		// As Car.Revise, but it may pass several short segments in one frame.
		while (position >= GameManager.distances[currentWaypoint]) {
			lastDis += GameManager.distances[currentWaypoint];
			position -= GameManager.distances[currentWaypoint];
			setCurrentPoint((currentWaypoint + 1) % GameManager.waypoints.Length);
		}
		distance = lastDis + position;
		Vector3 pos = lastTarget + dir * position + offsetX * Vector3.Cross(Vector3.up, dir);
		pos.y = transform.position.y;
		transform.position = pos;
		transform.rotation = Quaternion.LookRotation(dir);

		Car hit = null;
		foreach (Car car in GameManager.cars) {
			if (car.gameObject == user || car.distance < lastDistance || car.distance > distance + Car.LONG
				|| Mathf.Abs(car.offsetX - offsetX) >= Car.WIDE) continue;
			if (hit == null || car.distance < hit.distance) hit = car;
		}
		if (hit != null) {
			if (hit.superTime <= 0) {
				hit.injureTime = 1;
			}
			Destroy(gameObject);
		}
	}
}
