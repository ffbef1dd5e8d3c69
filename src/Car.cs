/*
 * Drives a car along the GameManager waypoint loop by track distance: position is how far the car
 * is past lastTarget, offsetX is its sideways offset, and Revise turns both into a world point
 * while easing speed toward a goal. Each unpaused Update ticks the shield and injury timers, lets
 * the CarCtrl steer through Run, places the car, resolves contact with cars ahead, rebuilds
 * speed_max from the boost timers and snaps the car to the road.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
	public const float area = 8f;
	public const float angle_max = 45f;
	private const float ppDistance = 4f;
    public const float WIDE = 2f;
    public const float LONG = 4.7f;
    public float a = 35;
    public float speed_max = 100f;
    public float sensitivity = 4f;
	[HideInInspector]
	public Transform FrontLeftWheel,FrontRightWheel,RearLeftWheel,RearRightWheel,DIR_FL,DIR_FR;
	[HideInInspector]
	public GameObject body;
	[HideInInspector]
	public LayerMask mask = -1;
	[HideInInspector]
	public Vector3 dir;
    [HideInInspector]
	public Vector3 target,lastTarget;
    /// <summary>
    /// Distance past lastTarget on the current segment; Revise carries the excess into the next
    /// segment once it reaches that segment's length.
    /// </summary>
    public float position;
    /// <summary>
    /// Sideways offset from the waypoint line, positive to the right of dir, since Cross(up, dir)
    /// points right.
    /// </summary>
    public float offsetX;
    public float distanceInRound;
    [HideInInspector]
	public int roundCount;
	[HideInInspector]
	public float time;
    public float distance;
	[HideInInspector]
	public float lastDis;
	[HideInInspector]
	public int rank;
	[HideInInspector]
	public float speed;
    [HideInInspector]
    public float superTime;
    [HideInInspector]
    public float injureTime;
    [HideInInspector]
    public int currentWaypoint;
	CarCtrl carCtrl;
	[HideInInspector]
    public float speedMax_src;
	GameObject star;
	public float highSpeedRate = 1f;
	public float nos1SpeedRate = 1f;
	public float nos2SpeedRate = 1f;
	public float highSpeedTime;
	public float nos1Time;
	public float nos2Time;
	public int carshTime;
	
	Vector3 wheelDir = new Vector3(0,0,0);
	Vector3 p1,p2;
	Sound soundCtrl;
	/// <summary>
	/// True when the object's name contains _S; WheelAnimation then spins the wheels about local Y
	/// with no steering.
	/// </summary>
	bool newCar = false;
	int left_index, right_index;
	// Use this for initialization
	void Start ()
	{
		soundCtrl = GetComponent<Sound>();
		carCtrl = GetComponent<CarCtrl>();
		speedMax_src = speed_max * Global.SPEED_SCALE;
		body = transform.Find("body").gameObject;
		FrontLeftWheel = transform.Find("body/wheel/DIR_FL/FL");
		if (!FrontLeftWheel) FrontLeftWheel = transform.Find("body/root/wheel/DIR_FL/FL");
		
		FrontRightWheel = transform.Find("body/wheel/DIR_FR/FR");
		if (!FrontRightWheel) FrontRightWheel = transform.Find("body/root/wheel/DIR_FR/FR");
		
		RearLeftWheel = transform.Find("body/wheel/RL");
		if (!RearLeftWheel) RearLeftWheel = transform.Find("body/root/wheel/RL");
		
		RearRightWheel = transform.Find("body/wheel/RR");
		if (!RearRightWheel) RearRightWheel = transform.Find("body/root/wheel/RR");
		
		DIR_FL = transform.Find("body/wheel/DIR_FL");
		if (!DIR_FL) DIR_FL = transform.Find("body/root/wheel/DIR_FL");
		
		DIR_FR = transform.Find("body/wheel/DIR_FR");
		if (!DIR_FR) DIR_FR = transform.Find("body/root/wheel/DIR_FR");

        newCar = name.Contains("_S");
        mask = GameManager.roadLayer;

		carCtrl.init();
		GroundCheck();
		carshTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameManager.isPaused) {
			return;
		}
        if (superTime > 0)
        {
            superTime = Mathf.Max(0f, superTime - Time.deltaTime);
            Transform defend = transform.Find("defend");
            if (superTime == 0 && defend != null)
            {
                defend.gameObject.SetActive(false);
            } 
        }
        if (injureTime > 0)
        {
            injureTime = Mathf.Max(0, injureTime - Time.deltaTime);
            speed = 0f;
        }
		time += Time.deltaTime;
		float temAngle = 0;
		if(carCtrl != null) carCtrl.Run(out temAngle);
        Revise();
        // Steering under 5 degrees either way shows straight front wheels; beyond that they turn a
        // fixed 30 degrees toward the angle's sign.
        if (Mathf.Abs(temAngle) < 5f)
        {
            WheelAnimation(0);
        }
        else if(temAngle < 0)
        {
            WheelAnimation(-30f);
        }else{
            WheelAnimation(30f);
        }
		hitCar ();
		HighSpeed();
		Nos1();
		Nos2();
		SpeedUp();
		body.transform.localRotation = Quaternion.Lerp(body.transform.localRotation, Quaternion.identity, Time.deltaTime * 4);
		GroundCheck();
	}

    /// <summary>
    /// lastTarget is the previous waypoint, with index 0 wrapping to the last one, and dir is the
    /// unit vector toward target; in a 10-point loop, index 0 pairs with waypoint 9.
    /// </summary>
    public void setCurrentPoint(int index)
    {
        currentWaypoint = index;

        target = GameManager.waypoints[currentWaypoint];
        int index_last = currentWaypoint - 1;
        if (index_last < 0) {
            index_last = GameManager.waypoints.Length - 1;
        }
        lastTarget = GameManager.waypoints[index_last];
        dir = target - lastTarget;
		dir.Normalize();
    }

	 public void Revise()
    {
        // Crosses at most one segment per call, adding its length to lastDis and carrying the rest
        // of position over; passing the last waypoint wraps to 0 and counts a round.
        float dis = GameManager.distances[currentWaypoint];
		if (position >= dis)
		{
			lastDis += dis;
			position -= dis;
            currentWaypoint++;
            if (currentWaypoint >= GameManager.waypoints.Length)
			{
                currentWaypoint = 0;
				roundCount++;
			}
            setCurrentPoint(currentWaypoint);
		}

        Vector3 currentP = lastTarget + dir * position;
		Vector3 realPos = currentP + offsetX * Vector3.Cross(Vector3.up, dir);
		realPos.y = transform.position.y;
        transform.position = realPos;
        distance = lastDis + position;
        distanceInRound = distance % GameManager.distance;
        
		float aim = speed_max;
        if (injureTime > 0)
        {
            aim = 0;
        }
        else if (carCtrl.isPlayer() && Mathf.Abs(offsetX) > 7.2f)
        {
			// Player cars more than 7.2 off the line are capped. With area 8, the formula stays
			// above 0.2 of speed_max until |offsetX| passes about 21.3, so up to there Min yields
			// 0.2 of speed_max.
			aim = Mathf.Min((1 - Mathf.Abs(offsetX) / area * 0.3f) * speed_max,speed_max * 0.2f);
        }
		// Accelerates at a per second and brakes at a fixed 50; with a at 35, going from 0 to 100
		// takes about 2.9 seconds.
		if(speed < aim){
			speed = Mathf.MoveTowards(speed, aim, a * Time.deltaTime);
		}else{
			speed = Mathf.MoveTowards(speed, aim, 50 * Time.deltaTime);
		}
    }


	/// <summary>
	/// Casts three rays down from 5 units above points 1 unit ahead, 1 unit behind and at the car.
	/// Pitch is the atan of the rear hit distance minus the front one over their 2-unit spacing:
	/// rear 5.5 and front 4.5 give about 26.6 degrees, applied as -26.6. Height uses the center
	/// hit, else the rear one, else the front one.
	/// </summary>
	public void GroundCheck()
	{
		Vector3 oriPos = transform.position;
		oriPos += transform.forward * ppDistance/ 4f;
        oriPos.y += 5f;

        #region  表面地形 可选的 有时候会出现bug 导致地图穿透
        RaycastHit hit1;
		float disGround1 = 0;
		bool has1 = false;
		if (Physics.Raycast(oriPos, -Vector3.up, out hit1, 50, mask.value)) {
			disGround1 = hit1.distance;
			has1 = true;
		}
		oriPos = transform.position;
		oriPos -= transform.forward * ppDistance/ 4f;
		oriPos.y += 5f;
        RaycastHit hit0;
		float disGround0 = 0;
		bool has0 = false;
        if (Physics.Raycast(oriPos, -Vector3.up, out hit0, 50, mask.value))
        {
			disGround0 = hit0.distance;
			has0 = true;
        }

        oriPos = transform.position;
        oriPos.y += 5f;

        RaycastHit hit;
        float disGround = 0;
        bool has = false;
        if (Physics.Raycast(oriPos, -Vector3.up, out hit, 50, mask.value))
        {
            disGround = hit.distance;
            has = true;
			float angle = Mathf.Atan2(disGround0 - disGround1, ppDistance / 2f) * Mathf.Rad2Deg;
			float y = body.transform.localEulerAngles.y;
			body.transform.localEulerAngles = new Vector3(-angle, y, 0f);
        }

        if (has)
        {
            // A hit distance of 5.5 puts the road 0.5 below, so the car rises 0.28 to sit 0.78
            // above it.
            transform.position -= Vector3.up * (disGround - 5f - 0.78f);
        }
        else if (has0)
        {
            transform.position -= Vector3.up * (disGround0 - 5f - 0.78f);
        }
        else if (has1)
        {
            transform.position -= Vector3.up * (disGround1 - 5f - 0.78f);
        }
        #endregion

	}


	/// <summary>
	/// Wheels spin at 5000 degrees per second whatever the speed; only models without _S yaw the
	/// front pivots by angle.
	/// </summary>
	private void WheelAnimation(float angle)
	{
        if (newCar)
        {
            FrontLeftWheel.Rotate(0, 5000f * Time.deltaTime, 0, Space.Self);
            FrontRightWheel.Rotate(0, 5000f * Time.deltaTime, 0, Space.Self);
            RearLeftWheel.Rotate(0, 5000f * Time.deltaTime, 0, Space.Self);
            RearRightWheel.Rotate(0, 5000f * Time.deltaTime, 0, Space.Self);
        }
        else
        {
            wheelDir.y = angle;
            DIR_FL.transform.localEulerAngles = wheelDir;
            DIR_FR.transform.localEulerAngles = wheelDir;
            FrontLeftWheel.Rotate(5000f * Time.deltaTime, 0, 0);
            FrontRightWheel.Rotate(5000f * Time.deltaTime, 0, 0);
            RearLeftWheel.Rotate(5000f * Time.deltaTime, 0, 0);
            RearRightWheel.Rotate(5000f * Time.deltaTime, 0, 0);
        }
		
	}
    float lastOffsetX;

	
	/// <summary>
	/// Handles each uninjured car that is ahead on distanceInRound by less than LONG and less than
	/// WIDE apart sideways. If the side gap per unit ahead exceeds WIDE/LONG (about 0.43), a car
	/// moving sideways toward the other is pushed just past WIDE to its side. At or below that
	/// ratio, it is moved back to LONG + 0.1 behind and its speed drops to a third. Two ahead and
	/// one across gives 0.5, which counts as a side contact.
	/// </summary>
	void hitCar()
	{
		foreach (var car in GameManager.cars) {
			if(car == this || car.injureTime > 0) continue;

            float dis = car.distanceInRound - distanceInRound;
			if(dis > 0 && dis < LONG){
				float offset = car.offsetX - offsetX;
				if(Mathf.Abs(offset) < WIDE)
				{ 
					if(Mathf.Abs(offset) / dis > (WIDE / LONG))
					{
						if(offsetX < lastOffsetX && offset < 0){
							offsetX = car.offsetX + WIDE + 0.05f;
						}else if(offsetX > lastOffsetX && offset > 0){
							offsetX = car.offsetX - WIDE - 0.05f;
						}
					}else{
                        position -= (LONG - dis + 0.1f);
                        speed /= 3f;
                    }
				}
			}
		}

		lastOffsetX = offsetX;
	}

	void SpeedUp(){
		speed_max = speedMax_src * highSpeedRate * nos1SpeedRate * nos2SpeedRate;
	}
	/// <summary>
	/// HighSpeed, Nos1 and Nos2 run in that order, and each switches the sound off only when the
	/// earlier rates are 1, so the sound ends each frame on while any boost runs; the three rates
	/// multiply, up to 7.5.
	/// </summary>
	void HighSpeed(){
		
		if(highSpeedTime > 0){
			highSpeedRate = 2f;
			highSpeedTime -= Time.deltaTime;
			soundCtrl.Accelerate(true,1);
		}else{
			highSpeedRate = 1f;
			soundCtrl.Accelerate(false,0);
		}
	}
	void Nos1()
	{
		
		if(nos1Time > 0){
			nos1SpeedRate = 1.5f;
			nos1Time -= Time.deltaTime;
			soundCtrl.Accelerate(true,1);
		}else{
			nos1SpeedRate = 1f;
			if(highSpeedRate == 1f)
				soundCtrl.Accelerate(false,0);
		}
	}


	void Nos2()
	{		
		if(nos2Time > 0){
			nos2SpeedRate = 2.5f;
			nos2Time -= Time.deltaTime;
			soundCtrl.Accelerate(true,1);
		}else{
						nos2SpeedRate = 1f;
						if(highSpeedRate == 1f && nos1SpeedRate == 1f)
							soundCtrl.Accelerate(false,0);
		}
	}

	public void closeSound()
	{
		soundCtrl.close();
	}
}
