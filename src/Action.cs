/*
 * Each time the object is enabled, grows its local scale linearly from the source size to the
 * target size over duration seconds, then holds the target size.
 */
using UnityEngine;

public class Action : MonoBehaviour
{
	float time = 0;
	public float duration = 0.2f;
	public float srcScaleX = 0.01f;
	public float srcScaleY = 0.01f;
	public float targetScaleX = 1;
	public float targetScaleY = 1;
	float scaleX,scaleY;
	bool isHide = false;
	Vector3 target = new Vector3(1,1,1);
	
	void OnEnable ()
	{
		isHide = false;
		time = 0;
		target.Set(srcScaleX,srcScaleY,1);
		gameObject.transform.localScale = target;
	}
	// Update is called once per frame
	void Update ()
	{
		if(isHide) return;
		// This uses the time before this frame's increment, so with duration 0.2, source 0.01 and
		// target 1, time 0.1 gives 0.505; the final frame snaps to the target.
		scaleX = srcScaleX + (targetScaleX - srcScaleX) * time / duration;
		scaleY = srcScaleY + (targetScaleY - srcScaleY) * time / duration;
		time += Time.deltaTime;
		if(time >= duration)
		{
			isHide = true;
			scaleX = targetScaleX;
			scaleY = targetScaleY;
		}
		target.Set(scaleX,scaleY,1);
		gameObject.transform.localScale = target;
	}
}
