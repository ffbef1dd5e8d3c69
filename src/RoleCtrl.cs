using UnityEngine;

/// <summary>
/// The player's controller. It moves along the waypoint line at car.speed and steers sideways with
/// the arrows held or the on-screen buttons (GameUI.inputValue).
/// </summary>
public class RoleCtrl : CarCtrl
{
	Car car;

	public override void init()
	{
		// Barrel tells the player's car by this tag on its root.
		transform.root.tag = "role";
		car = GetComponent<Car>();
		car.setCurrentPoint(car.currentWaypoint);
		Vector3 v = transform.position - car.lastTarget;
		car.position = Vector3.Dot(v, car.dir);
		// Signed distance from the segment line, positive to the right as Revise places it.
		car.offsetX = Vector3.Dot(v, Vector3.Cross(Vector3.up, car.dir));
		transform.rotation *= Quaternion.FromToRotation(transform.forward, car.dir);
		car.GroundCheck();
	}

	public override bool isPlayer()
	{
		return true;
	}

	public override void Run(out float temAngle)
	{
		car.position += car.speed * Time.deltaTime;
		float input = GameUI.inputValue;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			input = -1;
		} else if (Input.GetKey(KeyCode.RightArrow)) {
			input = 1;
		}
		car.offsetX = Mathf.Clamp(car.offsetX + input * car.sensitivity * Time.deltaTime, -Car.area, Car.area);
		// As CPUCtrl, only the root turns to face car.dir; the body keeps its rotation.
		Quaternion tempBody = car.body.transform.rotation;
		transform.rotation *= Quaternion.FromToRotation(transform.forward, car.dir);
		car.body.transform.rotation = tempBody;
		temAngle = input * Car.angle_max;
	}
}
