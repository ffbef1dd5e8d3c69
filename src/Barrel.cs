/*
 * Handles a barrel hit by the player's car collider. Unless rebirth is active, the hit adds one to
 * the player's crash count, calls GameManager.Crash when the count equals the hit limit, and
 * refreshes the HP display. The hit also shakes the camera and plays an explosion attached to the
 * player. The barrel is then launched and spun, and removed a second later.
 */
using UnityEngine;
using System.Collections;

public class Barrel : MonoBehaviour
{
	Rigidbody curRigid;
	CapsuleCollider curCollider;
    public GameObject explosion;

	// Use this for initialization
	void Start ()
	{
		curRigid = GetComponent<Rigidbody>();
		curCollider = GetComponent<CapsuleCollider>();
	
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Only a collider named carcollider counts, and the role tag is checked two or three
		// parents above it, so the collider's depth inside the car matters.
		if (collision.collider.name.Equals("carcollider"))
		{
			if (collision.transform.parent.parent.tag.Equals("role") || collision.transform.parent.parent.parent.tag.Equals("role"))
			{
				// Disabling the collider keeps the same barrel from registering further hits while
				// it flies.
				curCollider.enabled = false;
                if (!GameManager.isReborn)
                {
                    GameUI.me.role.carshTime = GameUI.me.role.carshTime + 1;
                    if (GameUI.me.role.carshTime == GameManager.hitCount)
                    {
                        GameManager.me.Crash();
                    }
                    GameUI.me.UpdateHp();
                }
                CameraShake.instance.StartShake(0.5f, 0.5f);
                GameObject effect = GameObject.Instantiate(explosion);
                effect.transform.parent = GameUI.me.role.transform;
                effect.transform.localPosition = new Vector3(0, 0.9f, -1.75f);
                effect.transform.localEulerAngles = Vector3.zero;
                Destroy(effect,2f);
				curRigid.constraints = RigidbodyConstraints.None;
				curRigid.AddForce((new Vector3(transform.position.x, collision.collider.transform.position.y, transform.position.z)
				                   - collision.collider.transform.position) * UnityEngine.Random.Range(30f,50f) + transform.up * UnityEngine.Random.Range(50f,100f), ForceMode.Impulse);
				TweenRotation rot = UITweener.Begin<TweenRotation>(gameObject, 0.5f);
				rot.style = UITweener.Style.Loop;
				rot.from = Vector3.zero;
				rot.to = Vector3.right * 360;
                StartCoroutine(DaleyDestroy());
			}
		}
	}

    IEnumerator DaleyDestroy()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
