/*
 * A singleton registered in Start. StartShake sets a duration and a strength. Each frame, Update
 * then moves the local position to a random point within a sphere of that radius, with z
 * flattened, until the time runs out and the local position resets to zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;
    Transform shakeRoot;
    bool isShake;
    float shakeFactor;			//震动系数
    Vector3 tempShakeFactor;	//震动系数
    float shakeTime;			//振动的剩余时间
    float tempShakeTime;		//振动的总时间
    void Start()
    {
        instance = this;
        shakeRoot = transform;	//主攝影機的父 : 震動
    }
	void Update()
	{
        if (isShake)
        {
            if (tempShakeTime > 0)
            {
                tempShakeFactor = Vector3.zero;
                tempShakeTime -= Time.deltaTime;
                if (tempShakeTime <= 0)
                {
                    shakeRoot.localPosition = Vector3.zero;	//主攝影機 可能有偏移 设置為0
                    isShake = false;
                }
                else
                {
                    tempShakeFactor = UnityEngine.Random.insideUnitSphere * shakeFactor;
                    tempShakeFactor.z = 0;
                    shakeRoot.localPosition = tempShakeFactor;		//水平移动
                }
            }
        }
        else
        {
            // When no shake is running, the world position, not the local one, is held at zero
            // every frame.
            shakeRoot.position = Vector3.zero;	//震動結束 平移歸0
        }
	}
    public void StartShake(float time, float _shakeFactor)	//震动的总时间  震动的系数
    {
        isShake = true;
        shakeTime = time;
        tempShakeTime = shakeTime;
        shakeFactor = _shakeFactor;
    }
}
