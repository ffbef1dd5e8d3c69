/*
 * A do-nothing controller base with no player and zero steering; Car calls init, Run and isPlayer.
 */
using UnityEngine;

public class CarCtrl : MonoBehaviour
{
	
	// Use this for initialization
	public virtual void init()
	{
	}
	public virtual bool isPlayer()
	{
		return false;
	}
	public virtual void Run (out float temAngle)
	{
		temAngle = 0;
	}
	public virtual float getAngle()
	{
		return 0;
	}
}
