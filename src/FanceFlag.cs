/*
 * Holds an inspector-set integer array named include; it has no behavior here.
 */
using UnityEngine;

public class FanceFlag : MonoBehaviour {

    public int[] include;

}
