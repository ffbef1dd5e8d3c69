/*
 * Spins the object around world up at 36 degrees per second.
 */
using UnityEngine;

public class CameraAniamtion : MonoBehaviour {

    float tempY =0;

    void Update()
    {
        tempY += Time.deltaTime * 36;
        transform.eulerAngles = Vector3.up * tempY;
    }
}
