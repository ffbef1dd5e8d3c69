/*
 * Drives a computer-controlled car along its waypoint line. init places the car as a distance
 * along car.dir from car.lastTarget, plus a signed sideways offset. Each Run advances that
 * distance by speed, realigns the car and eases the offset toward a lane target. Every 5 or 6
 * seconds change picks a new lane and rerolls the top speed from the rank's lag or lead ratio.
 */
using UnityEngine;

public class CPUCtrl : CarCtrl
{
    Car car;
    float timeCount;
    float targetOffset;
	float timeShot;

    float speedMax_st;

    public override void init()
    {
        car = GetComponent<Car>();
        car.setCurrentPoint(car.currentWaypoint);
        //计算距离
        car.position = Vector3.Dot(transform.position - car.lastTarget, car.dir);
        //计算偏移
        Vector3 pos = transform.position;
        pos.y = 0;
        // The sign comes from the cross product; e.g. with lastTarget at the origin, dir (0,0,1)
        // and the car at (2,0,5), position is 5 and cross y is -2, so offsetX is +2.
        bool isUp = (Vector3.Cross(transform.position - car.lastTarget, car.dir).y > 0);

        Vector3 lineCross = car.lastTarget + (car.dir * car.position);
        car.offsetX = Vector3.Distance(pos, lineCross) * (isUp ? -1 : 1);
        targetOffset = car.offsetX;

        //初始化角度
        transform.rotation *= Quaternion.FromToRotation(transform.forward, car.dir);
        car.GroundCheck();

        // Kept so each reroll scales the starting top speed rather than the previous roll.
        speedMax_st = car.speedMax_src;
    }

    public override void Run(out float tempAngle)
    {
        tempAngle = 0;
        //CPU
        car.position += car.speed * Time.deltaTime;//距离
        // Saved and restored so realigning the root leaves the body's world rotation as it was.
        Quaternion tempBody = car.body.transform.rotation;
        transform.rotation *= Quaternion.FromToRotation(transform.forward, car.dir);//角度
        car.body.transform.rotation = tempBody;

        change();

        //移动到目标
        car.offsetX = Mathf.MoveTowards(car.offsetX, targetOffset, 1f * Time.deltaTime);
    }

    void change()
    {
        timeCount -= Time.deltaTime;
        if (timeCount <= 0)
        {
            // This is the integer overload with an exclusive max, so the result is 5 or 6 seconds;
            // timeCount starts at 0, so the first Run rolls at once.
            timeCount = Random.Range(5, 7);
            targetOffset = Random.Range(-7.2f, 7.2f);
            if (GameUI.me.role.distance - car.distance > 0)//落后
            {
                car.speedMax_src = Random.Range(speedMax_st * Global.rankInfos[Global.rankIndex].lag, speedMax_st);
            }
            else//领先
            {
                car.speedMax_src = Random.Range(speedMax_st * Global.rankInfos[Global.rankIndex].lead, speedMax_st);
            }
        }
    }

    public override float getAngle()
    {
        return Mathf.Abs(car.body.transform.localEulerAngles.y);
    }
}
