using UnityEngine;

/// <summary>
/// Follow camera: distance behind the car and half that above it, its height eased at
/// heightDamping per second, looking at the car, its field of view eased to targetVeiw.
/// </summary>
public class MyCamera : MonoBehaviour
{
	public float distance = 6;
	public float heightDamping = 10;
	public float targetVeiw = 80;
	Transform target;
	Camera cam;

	public void AdjustCamera(GameObject car)
	{
		target = car.transform;
	}

	void LateUpdate()
	{
		if (target == null) return;
		if (cam == null) cam = GetComponent<Camera>();
		Vector3 pos = target.position - target.forward * distance;
		pos.y = Mathf.Lerp(transform.localPosition.y, target.position.y + distance / 2, heightDamping * Time.deltaTime);
		// Local, so the shake of the parent (CameraShake, at the origin) still adds on.
		transform.localPosition = pos;
		transform.LookAt(target);
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetVeiw, 5 * Time.deltaTime);
	}
}
