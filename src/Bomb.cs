/*
 * The bomb snaps to the ground at start, then each frame checks every car except its user. The
 * first car within one unit on all three axes gets a one-second injureTime unless its superTime is
 * running. The bomb then spawns a hit effect and destroys itself.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {

	
	public GameObject hitEffect_prefab;
	public GameObject user;
	public LayerMask mask = -1;
	// Use this for initialization
	void Start () {
		GroundCheck ();
	}
	
	// Update is called once per frame
	void Update () {
	 	
		hitCar ();
	}


	void GroundCheck()
	{
		Vector3 pos = transform.position;
		pos.y += 5f;
        RaycastHit hit;
        if (Physics.Raycast(pos, -Vector3.up, out hit,10, mask.value))
        {
            float disGround = hit.distance;
            // A hit distance of 5.2 moves the bomb down 0.19, leaving it 0.01 above the ground.
            transform.position -= Vector3.up * (disGround - 5f - 0.01f);
        }
	}


	void hitCar()
	{
		foreach (var car in GameManager.cars) {
			if(car.gameObject == user)continue;
			Vector3 pos = car.gameObject.transform.position;
			if(Mathf.Abs(pos.x - transform.position.x) < 1 && Mathf.Abs(pos.z - transform.position.z) < 1 && Mathf.Abs(pos.y - transform.position.y) < 1){
				if(car.superTime == 0)
                {
                    car.injureTime = 1f;

                }
				GameObject effect = GameObject.Instantiate(hitEffect_prefab);
				effect.transform.position = transform.position;
				Destroy(effect, 2);
				Destroy(gameObject);
				break;
			}
		}
	}
}
