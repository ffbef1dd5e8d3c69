/*
 * Destroys its own game object delayTime seconds after each enable.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public float delayTime;

	void OnEnable()
	{
		Destroy (gameObject, delayTime);
	}
}
