/*
 * Activates the hide object delay seconds after enabling; disabling first cancels the pending
 * activation.
 */
using UnityEngine;
using System.Collections;

public class AutoActive : MonoBehaviour {

	public GameObject hide;
	public float delay = 1;
	void OnEnable()
	{
        StartCoroutine(Hide());
	}
    void OnDisable()
    {
        StopAllCoroutines();
    }
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(delay);
        hide.SetActive(true);
    }
}
