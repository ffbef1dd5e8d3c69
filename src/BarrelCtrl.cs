/*
 * At start, instantiates the Barrel resource prefab as a child of each direct child transform, one
 * per slot.
 */
using UnityEngine;

public class BarrelCtrl : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		InitBarrels();
	
	}

	void InitBarrels()
	{
		for (var i = 0; i < transform.childCount; i++)
		{
			NGUITools.AddChild(transform.GetChild(i).gameObject, Resources.Load<GameObject>("Barrel"));
		}
	}
}
