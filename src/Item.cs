/*
 * Handles track pickups each frame according to type. Speed items check every car with a downward
 * ray and give a five-second boost to cars with less than four seconds left. Coins start flying
 * toward the player's car when it comes within 10 units across and 1.5 up, then count and vanish
 * after 0.3 seconds. Other types vanish when the player's car overlaps them.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	private const float duration = 0.3f;
	private float time;

	public enum ItemType
	{
		speed,
		box,
		coin,
		stone,
		randomItem
	}

	private bool isMoving;

	private RaycastHit hit;
	/// <summary>
	/// -1 sets every bit, so by default the ray tests all layers.
	/// </summary>
	public LayerMask mask = -1;

	public ItemType type;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		switch(type){
		case ItemType.speed:
		case ItemType.stone:
			hitCars();
			break;
		case ItemType.coin:
			coinHit();
			break;
		default:
			hitRoleCar();
			break;
		}
		if(isMoving){
			Vector3 target = GameUI.me.role.gameObject.transform.position;
			time += Time.deltaTime;
			if(time >= duration){
				transform.position = target;
				GameManager.eatCoinNum ++;
				gameObject.SetActive(false);
			} else {
				// The fraction grows each frame, so the coin closes the gap faster as time nears
				// duration.
				transform.position += (target - transform.position) * time / duration;
			}
		}
	}
	
	void hitCars() {
		foreach (Car car in GameManager.cars) {
			Vector3 v = car.gameObject.transform.position;
			switch (type) {
			case ItemType.speed :
				// The ray starts 2 above the car and reaches 4 down, so it covers 2 above to 2
				// below.
				v.y += 2;
				// The check on highSpeedTime stops a car from refreshing its boost each frame
				// while it stays on the pad.
				if (Physics.Raycast (v, -Vector3.up, 4, mask.value) && car.highSpeedTime < 4) {
					car.highSpeedTime = 5;
					GameManager.jiasu (car.gameObject, 5);
				}
				break;	
			}
		}
	}

	void hitRoleCar(){
		Car role = GameUI.me.role;
		Vector3 v = role.gameObject.transform.position;
		// Box-shaped overlap test: 2.5 across, 1.5 along and 1 up.
		if (Mathf.Abs (v.x - transform.position.x) < 2.5f && 
			Mathf.Abs (v.z - transform.position.z) < 1.5f &&
			Mathf.Abs (v.y - transform.position.y) < 1f) {
			switch(type){
			case ItemType.box:
				break;
			case ItemType.randomItem:
				break;
			}
			gameObject.SetActive(false);
		}
	}

	void coinHit(){
		// Once a coin starts moving it is not tested again.
		if(isMoving){
			return;
		}
		Car role = GameUI.me.role;
		Vector3 v = role.gameObject.transform.position;
		if (Mathf.Abs (v.x - transform.position.x) < 10f && 
		    Mathf.Abs (v.z - transform.position.z) < 10f &&
		    Mathf.Abs (v.y - transform.position.y) < 1.5f) {
			isMoving = true;
			time = 0;
		}
	}

}
