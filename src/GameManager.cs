/*
 * Sets up and runs one race scene: Awake reads the selected path and rank from Global, then builds
 * the waypoint loop, its segment lengths, the player and AI cars, coins, fences and camera. Update
 * watches the player's lap count and ends the race when it reaches the round limit. Static members
 * (waypoints, distances, cars, role, the layer masks and `me`) let cars, items and UI reach the
 * race state without a reference. Item effects go through `useItem`, and both end paths
 * (`gameOver` and `gameOverByHit`) write records through `Global.save`, switch to ST_OVER and show
 * the game-over UI.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public const int ST_START = 0;
	public const int ST_OVER = 1;
	public const int ST_PLAY = 2;
	
	[HideInInspector]public int gameState;
    public static bool isPaused = true;
    public static int rounds = 3;
    [HideInInspector]
    public static float curSore = 0;

    //road parameters
    [HideInInspector]
    public static Vector3[] waypoints;
	[HideInInspector]
	public static float[] distances;
	[HideInInspector]
	public static float distance;
    
    [HideInInspector]
	public static Car[] cars;
	[HideInInspector]
	public static GameObject role;

    [HideInInspector]
    public static int starLevel;

    [HideInInspector]
    public static int eatCoinNum;

    /// <summary>
    /// Set in Awake so the static item methods can reach the prefab fields through this instance.
    /// </summary>
    public static GameManager me;

	/// <summary>
	/// Static copies of the inspector masks below, filled in Awake, so other scripts can read them
	/// without a GameManager reference.
	/// </summary>
	public static LayerMask carLayer;
	public static LayerMask itemLayer;
	public static LayerMask roadLayer;

	public LayerMask carLayers;
	public LayerMask itemLayers;
	public LayerMask roadLayers;

	public GameObject prefab_star;
	public GameObject missile_prefab;
	public GameObject bomb_prefab;
	public GameObject defend_prefab;
    public GameObject wudi_prefab;
    public GameObject jiasu_prefab;
    public GameObject[] cars_prefab;
	public GameObject shadow_prefab;
    public GameObject coin_prefab;

    public GameObject[] finish;

	/// <summary>
	/// Local offset of the shield object under the car, 0.4 below the car's origin.
	/// </summary>
	private static Vector3 defendPos = new Vector3(0, -0.4f, 0);

	public static bool isHistory;

	void Awake(){
		// `loadRank` must run before `initOther`, because `initOther` uses `role`, which
		// `initCars` creates. hitCount starts at 5 allowed barrel hits; `GameUI.UpdateHp` shows
		// hitCount minus the car's crash count.
		me = this;
		carLayer = carLayers;
		itemLayer = itemLayers;
		roadLayer = roadLayers;
		loadRank(Global.pathIndex);
		initOther ();
        eatCoinNum = 0;
		gameBegin = false;
        hitCount = 5;
        isReborn = false;
    }

    // Use this for initialization
    void Start () {
		// Runs after every Awake in the scene, so `GameUI.me` is already set by `GameUI.Awake`.
		GameUI.me.startUI.SetActive(true);
		setState(ST_PLAY);
	}

	public static bool gameBegin;
	// Update is called once per frame
	void Update () {
		switch(gameState){
			case ST_START:
				break;
			case ST_OVER:
				break;
			case ST_PLAY:
			// `gameOver` switches the state to ST_OVER, so this check and the call run only once
			// per race.
			if (GameUI.me.role.roundCount == rounds) {
				gameOver ();
			}
			break;
		}

		// Counts down the one-second window started by `BeHit`, then clears the flag.
		if (beHit && hitTime > 0) {
			hitTime -= Time.deltaTime;
			if (hitTime <= 0) {
				beHit = false;
				hitTime = 0;
			}
		}
	}

	private void loadRank(int path){
		// Waypoints must exist before `calcDistance`. Fences tagged "fance" are all hidden first,
		// and each is shown again only if its `include` list holds the current path number. Fences
		// without a FanceFlag or list stay hidden.
		GetWaypoints(path);
		calcDistance();
		initCars(path);
        initCoin(path);
		//设置活的栅栏
		GameObject[] list = GameObject.FindGameObjectsWithTag ("fance");
		if (list != null) {
			foreach (GameObject t in list) {
				t.SetActive (false);
				FanceFlag fence = t.GetComponent<FanceFlag> ();
				if (fence == null || fence.include == null) {
					continue;
				}
				foreach (int n in fence.include) {
					if (n == path) {
						t.SetActive (true);
					}
				}
			}
		}
	}

	public static bool isReborn = false;
    //========坐标信息初始化
    void GetWaypoints(int path){
		// Reads the nodes of the scene object "way<path>" and flattens every y to 0, so all later
		// distances are measured on the ground plane only.
		waypoints = GameObject.Find("way" + path).GetComponent<Waypoint>().nodes;
		for (int i = 0; i < waypoints.Length; ++i){
			waypoints[i].y = 0;
		}
	}
	
	void initCars(int path) {
        //============赛车道排布===================
		Vector3[] pos = GameObject.Find("start" + path).GetComponent<Waypoint>().nodes;
		int enemySpeed = Global.rankInfos[Global.rankIndex].enemySpeed;
		int[] enemyTypes = Global.rankInfos[Global.rankIndex].enemyType;
		//创建活动车
		int size = enemyTypes.Length;
		cars = new Car[size + 1];
		// Each `ownCarList` entry is {car type, upgrade level}. The entry whose type equals
		// `Global.curCarIndex` gives the player's prefab and stats.
		int[] carInfo = new int[]{};
		//先获取当前车属性
		for (int i = 0; i < Global.ownCarList.Count; i++) {
			if (Global.curCarIndex == Global.ownCarList [i][0]) {
				carInfo = Global.ownCarList [i];
				break;
			}
		}
        //此处控制玩家的车型
		int carIndex = carInfo[0];
		role = Instantiate(cars_prefab[carIndex]);
		role.AddComponent<RoleCtrl>();
		role.AddComponent<Sound>();
		role.AddComponent<Car>();
		cars[0] = role.GetComponent<Car>();
		//赋属性值
		int type = carInfo[0];
		int level = carInfo[1];
		// Top speed, acceleration and steering come from the car type's table at the owned upgrade
		// level.
		cars[0].speed_max = Global.carInfos [type].getCurSpeed (level);
		cars[0].a = Global.carInfos[type].getCurA(level);
		cars[0].sensitivity = Global.carInfos[type].getCurCtrl(level);
        //AI车辆生成
		for(int i = 1; i < size + 1; i++){
			// The int overload of `Random.Range` excludes its upper bound, so AI cars pick from
			// prefabs 0 to Length-2. Every AI car gets the same rank speed.
			int _carIndex = Random.Range(0, cars_prefab.Length - 1);
			GameObject go = Instantiate (cars_prefab[_carIndex]);
			go.AddComponent<CPUCtrl> ();
			go.AddComponent<Sound> ();
			go.AddComponent<Car> ();
			cars [i] = go.GetComponent<Car> ();
            cars[i].speed_max = enemySpeed;
		}
		for(int i = 0; i < size + 1; i++){
			cars [i].transform.position = pos [i];
			GameObject g = Instantiate (shadow_prefab);
			// A shadow is attached under each car's "body" child, and every LensFlare on the car
			// is turned off.
			g.transform.parent = cars [i].transform.Find ("body");
			g.transform.localPosition = Vector3.zero;
			g.transform.localRotation = Quaternion.identity;
			//光晕
			LensFlare[] lensFlare = cars [i].GetComponentsInChildren<LensFlare> ();
			foreach (LensFlare flare in lensFlare) {
				flare.enabled = false;
			}
		}
	}

	void initOther(){
		// Points the camera at the player car, links GameUI to the player's Car, and reads this
		// rank's lap count into `rounds`.
		MyCamera mc = GameObject.Find("MainCamera").GetComponent<MyCamera>();
        mc.AdjustCamera(role);
		GameUI gameUI = GameObject.Find ("UI Root").GetComponent<GameUI>();
		gameUI.role = role.GetComponent<Car> ();
		rounds = Global.rankInfos [Global.rankIndex].rounds;
	}

    void initCoin(int path)
    {
        // A path with no "coin<path>" object gets no coins. Otherwise one coin is placed one unit
        // above each node.
        GameObject coinParent = GameObject.Find("coin" + path);
        if (coinParent == null)
        {
            return;
        }
        Vector3[] coinPoints = coinParent.GetComponent<Waypoint>().nodes;

        int c = coinPoints.Length;
        for (int i = 0; i < c; i++)
        {
            GameObject coin = Instantiate(coin_prefab);
            coin.transform.position = coinPoints[i] + Vector3.up * 1;
        }
    }

	//计算所有道路长度
	void calcDistance(){
		// `distances[i]` is the length of the segment ending at node i, and `distances[0]` is the
		// closing segment from the last node back to the first. Example with nodes (0,0,0),
		// (3,0,0), (3,0,4): distances = [5, 3, 4], distance = 12.
		int size = waypoints.Length;
		distances = new float[size];
		distances [0] = Vector3.Distance (waypoints [size - 1], waypoints [0]);
		for (int i = 1; i < size; i++) {
			distances [i] = Vector3.Distance (waypoints [i], waypoints [i - 1]);
		}
		distance = 0;
		for (int i = 0; i < size; i++) {
			distance += distances [i];
		}
	}
	//使用道具
	public static  void useItem(GameObject user, int itemId){
		// Dispatches an item id from Global to its effect on the user's car. Ids not listed here
		// do nothing.
		switch(itemId){
			case Global.ITEM_SPEED:
				speedUp(user);
				break;
			case Global.ITEM_MISSILE:
				shot(user);
				break;
			case Global.ITEM_DEFEND:
				defend(user);
				break;
            case Global.ITEM_SPEED_LOW:
                nos1(user);
                break;
            case Global.ITEM_SPEED_HIGH:
                nos2(user);
                break;
        }
	}

    private static void nos1(GameObject user)
    {
        //添加高速效果
        Car cp = user.GetComponent<Car>();
        // A 5-second timer on the car and a boost effect attached to the car, removed after the
        // same 5 seconds. `nos2` does the same with `nos2Time`.
        cp.nos1Time = 5;
        GameObject nos1 = Instantiate(me.jiasu_prefab);
        nos1.transform.parent = user.transform;
        nos1.transform.localPosition = Vector3.zero;
        nos1.transform.localEulerAngles = Vector3.zero;
        Destroy(nos1, 5f);
    }

    private static void nos2(GameObject user)
    {
        //添加高速效果
        Car cp = user.GetComponent<Car>();
        cp.nos2Time = 5;
        GameObject nos2 = Instantiate(me.jiasu_prefab);
        nos2.transform.parent = user.transform;
        nos2.transform.localPosition = Vector3.zero;
        nos2.transform.localEulerAngles = Vector3.zero;
        Destroy(nos2, 5f);
    }

    private static void shot(GameObject user){
		//发射子弹
		GameObject go = Instantiate(me.missile_prefab);
		Missile missile = go.GetComponent<Missile>();
		missile.user = user;
		Car c = user.GetComponent<Car>();
		missile.setCurrentPoint(c.currentWaypoint);
		missile.offsetX = c.offsetX;
		missile.position = c.position;
		missile.distance = c.distance;
		missile.lastDis = c.lastDis;
		go.transform.position = user.transform.position + 0.5f * Vector3.up;
		go.transform.eulerAngles = user.transform.eulerAngles;
		Destroy(go, 5f);
	}

	private static void speedUp(GameObject user){
		//添加高速效果
		Car cp = user.GetComponent<Car>();
		// Sets the car's high-speed timer to 5 and shows the `wudi_prefab` effect on the car for
		// the same 5 s.
		cp.highSpeedTime = 5;
		GameObject mask = Instantiate (me.wudi_prefab);
		mask.transform.parent = user.transform;
		mask.transform.localPosition = Vector3.zero;
		mask.transform.localEulerAngles = Vector3.zero;
		Destroy(mask, 5f);
	}

	public static void jiasu(GameObject user, float time){
		// Only the visual boost effect, kept for the given number of seconds. No car timer is set.
		GameObject mask = Instantiate (me.jiasu_prefab);
		mask.transform.parent = user.transform;
		mask.transform.localPosition = Vector3.zero;
		mask.transform.localEulerAngles = Vector3.zero;
		Destroy(mask, time);
	}

	private static void putDonwBomb(GameObject user){
		//放置炸弹
		GameObject go = Instantiate(me.bomb_prefab);
		Bomb bomb = go.GetComponent<Bomb>();
		go.transform.position = user.transform.position;
		bomb.user = user;
	}

	private static void defend(GameObject user){
		//创建保护罩
		float supertime = 10;	//总计10s
        Car car = user.GetComponent<Car>();
        car.superTime = supertime;
		Transform t = car.gameObject.transform.Find("defend");
		if(t == null){
            GameObject defend = Instantiate(me.defend_prefab);
			defend.transform.parent = car.gameObject.transform;
			defend.transform.localPosition = defendPos;
			defend.transform.localEulerAngles = Vector3.zero;
			defend.name = "defend";
		}else{
			t.gameObject.SetActive(true);
		}
	}

	public void gameOver(){
		gameBegin = false;
		isPaused = true;
		//计算得分
		curSore = GameUI.me.role.time;
        switch (GameUI.me.role.rank)
        {
            case 0:
                starLevel = 3;
				Global.UnlockRank (Global.rankIndex, 2);
				Global.UnlockRank (Global.rankIndex + 1, 1);
				break;
            case 1:
                starLevel = 2;
                break;
            case 2:
                starLevel = 1;
                break;
            default:
                starLevel = 0;
                break;
        }
		//计算奖励
		if (GameUI.me.role.rank < 3) {
			Global.money += Global.rankInfos [Global.rankIndex].money [GameUI.me.role.rank];
			Global.money += eatCoinNum * 10;
		}

		isHistory = false;
		// A stored best of 0 counts as no record yet, so the first finish always sets it. Best
		// stars only ever increase.
		if (curSore < Global.historys [Global.rankIndex] || Global.historys [Global.rankIndex] == 0) {
			Global.historys [Global.rankIndex] = curSore;
			isHistory = true;
		}
		if (starLevel > Global.history_stars[Global.rankIndex]) {
			Global.history_stars [Global.rankIndex] = starLevel;
		}

		foreach (Car c in cars) {
			c.closeSound ();
		}

		setState(ST_OVER);
		
		//保存游戏记录
		Global.save ("race_car");
		GameUI.me.gameUI.SetActive (false);
		//进入自定义的状态界面
		GameUI.me.maskUI.SetActive (true);
		GameUI.me.gameOverUI.SetActive (true);
        GameUI.me.changeReceiverMask("gameOver");
	}

    public static int hitCount = 0;
    public void Crash()
    {
        isPaused = true;
        // Pauses the race and opens the revive popup with three callbacks. Continue marks the run
        // as reborn, hides the HP display and clears the injury timer. Cancel resets the crash
        // count and refreshes the HP text. `gameOverByHit` is passed as the third callback.
        RebornPopupPanel.OpenRebornPopupPanel(()=> {
            //继续游戏
            isReborn = true;
            isPaused = false;
            GameUI.me.hp.SetActive(false);
            GameUI.me.role.injureTime = 0;
        }, ()=> {
            //取消
            isPaused = false;
            GameUI.me.role.carshTime = 0;
            GameUI.me.UpdateHp();
            GameUI.me.role.injureTime = 0;
        }, gameOverByHit);
    }

    
    /// <summary>
    /// 车撞，提失败界面
    /// </summary>
    public void gameOverByHit()
    {
        gameBegin = false;
        isPaused = true;
        // Ends with 0 stars and no money, and does not touch the best time or stars, but still
        // saves and shows the same game-over screens as `gameOver`.
        curSore = GameUI.me.role.time;
        starLevel = 0;

        foreach (Car c in cars)
        {
            c.closeSound();
        }

        setState(ST_OVER);

        //保存游戏记录
        Global.save("race_car");
        GameUI.me.gameUI.SetActive(false);
        //进入自定义的状态界面
        GameUI.me.maskUI.SetActive(true);
        GameUI.me.gameOverUI.SetActive(true);
        GameUI.me.changeReceiverMask("gameOver");
    }

    public void setState(int state){
		gameState = state;
	}

    private bool beHit;
    private float hitTime;
    public void BeHit()
    {
        // Starts a one-second hit window that Update counts down with frame time.
        beHit = true;
        hitTime = 1;
    }
}
