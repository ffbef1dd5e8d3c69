/*
 * Holds the game's global state in static fields: unlocks, records, currency, sign-in data, owned
 * cars and drivers, and the rank, car and driver tables. A single instance set up in Awake
 * survives scene loads. Its Start coroutine reads rank.dat, car.dat and driver.dat in that order,
 * then starts the free-nitro timer and runs init, which sizes drivers from driverInfos and so
 * needs the tables loaded first. Scene changes go through setRank, which only sets a flag; Update
 * then loads the "Loading" scene. Save data passes through Record with write and read, which must
 * keep the same field order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global: MonoBehaviour {
	
	public const int screen_width = 800;
	public const int screen_height = 480;
	/// <summary>
	/// Scale applied to car speed; at 1 speeds are used unchanged.
	/// </summary>
	public const float SPEED_SCALE = 1f;//车的速度/5
	public const int UPGRADE_LEVEL = 10;//最高等级
	public const int DRIVER_UPGRADE_LEVEL = 10;//司机最高等级
	public const int ITEM_BOX = 0;// 宝箱
	public const int ITEM_SPEED = 1;// 氮气
	public const int ITEM_MISSILE =2;// 导弹
	public const int ITEM_DEFEND =3;// 防护罩
	public const int ITEM_SPEED_LOW =5;// 减速带
	public const int ITEM_SPEED_HIGH =6;// 关卡内氮气道具
	public static string curRank;
	public static string nextRank;
	/// <summary>
	/// Set in Awake; the static music methods reach the AudioSource through it.
	/// </summary>
	public static Global me;
	[HideInInspector]
	public static int pathIndex;// 当前跑道编号
	[HideInInspector]
	public static int rankIndex;
	[HideInInspector]
	public static int rankCount;
	//游戏设置相关
	public static bool soundOpen = true;
	public static bool isTouch = false;
	public static bool isThirdpenson = true;
	public static bool isVibrate = true;
	public static bool isHighQuality = true;
	// 游戏数据相关
	[HideInInspector]
	public static int[] maps = new int[30];//map数据0:未解锁1:已解锁
	[HideInInspector]
	public static int[] cars = new int[10];//car数据0:未解锁1:已解锁
	[HideInInspector]
	public static float[] historys = new float[30];//map成绩数据
	[HideInInspector]
	public static int[] history_stars = new int[30];//每关相应的星数
	[HideInInspector]
	public static int money = 0;//金币
	[HideInInspector]
	public static int diamond = 0;//宝石
	[HideInInspector]
	public static int cup = 0;//奖杯之和现阶段暂时作为开启某个关卡的数量要求
	[HideInInspector]
	public static int allCup = 99;//奖杯上限
	public static int curCarIndex;
	public static int curDriverIndex;
	[HideInInspector]
	public static int[] items = new int[5];
	/// <summary>
	/// Each entry is {car index, state}; init adds car 0 and then any car whose "carN" PlayerPrefs
	/// key is nonzero.
	/// </summary>
	public static List<int[]> ownCarList = new List<int[]>(); //已经拥有的车   size = 车的总数   值为车的状态
	/// <summary>
	/// Sized [driverInfos.Length, 4] by init and zero-filled.
	/// </summary>
	public static int[,] drivers; // 记录已拥有的司机以及等级
	[HideInInspector]
	public static int lastSignInYear = 0;
	[HideInInspector]
	public static int lastSignInMonth = 0;
	[HideInInspector]
	public static int lastSignInDay = 0;
	public static int signInCount = 0;//签到次数
	[HideInInspector]
	public static int isFirstPay = 0;//记录是否是第一次购买段位赛门票 1为是第一次 0 为非第一次
	public static bool[] isFirstSignIn = new bool[7];
	public static bool popupIsOpenning = false;
	/// <summary>
	/// Seconds between free nitro grants; FreeNos compares elapsed time against it.
	/// </summary>
	private int gainFreeNosTime = 600;                        //放生免费氮气的时间间隔
	/// <summary>
	/// Seconds left until the next free nitro, refreshed every frame by FreeNos.
	/// </summary>
	public static float curTime =0;
	public static bool needUpdateNosCount=false;

	private string[] names = new string[]{"宝箱", "氮气加速", "高爆导弹", "防护罩"};

	private AudioSource bgAudio;
	private float startTime;
	
	public static RankInfo[] rankInfos;
	private Stream fs1;

	public static CarInfo[] carInfos;
	private Stream fs2;

	public static DriverInfo[] driverInfos;
	private Stream fs3;

	/// <summary>
	/// Set by setRank and cleared by Update, so a scene change requested during a frame happens in
	/// the next Update.
	/// </summary>
	private static bool change = false;

	private static Record.RecordWriter recordWriter;

	private static Record.RecordReader recordReader;
	/// <summary>
	/// One race from rank.dat; score and money hold three values each, read in order by readRank.
	/// </summary>
	public class RankInfo
	{
		public string rankName = string.Empty;
		public int type;
		public string dis = string.Empty;
		public string sceneName = string.Empty;
		public int pathIndex;
		public int rounds = 1;
		public int[] enemyType;
		public int enemySpeed;
		public float lag = 1;
		public float lead = 1;
		public int[] score = new int[3];
		public int[] money = new int[3];
		
		public string miniName = string.Empty;
		public int offX;
		public int offY;
		public int prefectSpeed;
	}

	/// <summary>
	/// One car from car.dat; each stat has a base value and a per-level increase.
	/// </summary>
	public class CarInfo
	{
		public const float speedMaxRate = 0.05f;
		public const float aRate = 0.2f;
		public const float ctrlRate = 0.2f;
		
		public string name = string.Empty;
		public string info = string.Empty;
		public int weight;
		public string level = string.Empty;
		public int type;
		public int speedMax;
		public int speedMax_add;
		public int a;
		public int a_add;
		public int ctrl = 1;
		public int ctrl_add = 1;
		public int gold;
		public int diamond;
		public int[] upgradePrice;
		public int allUpgradPrice;
		
		/// <summary>
		/// Base plus per-level increase: speedMax 100, speedMax_add 5 and lev 3 give 115.
		/// </summary>
		public int getCurSpeed(int lev)
		{
			return speedMax + (speedMax_add * lev);
		}
		
		public int getSpeedMax()
		{
			// Value at UPGRADE_LEVEL (10): with speedMax 100 and speedMax_add 5 this gives 150.
			return speedMax + (speedMax_add * Global.UPGRADE_LEVEL);
		}
		
		public int getCurA(int lev)
		{
			return a + (a_add * lev);
		}
		
		public int getAMax()
		{
			return a + (a_add * Global.UPGRADE_LEVEL);
		}
		
		public int getCurCtrl(int lev)
		{
			return ctrl + (ctrl_add * lev);
		}
		
		public int getCtrlMax()
		{
			return ctrl + (ctrl_add * Global.UPGRADE_LEVEL);
		}
	}
	
	/// <summary>
	/// One driver from driver.dat; stats grow in steps of three levels, each stat offset
	/// differently.
	/// </summary>
	public class DriverInfo
	{
		public string name = string.Empty;
		public string head = string.Empty;
		public string info = string.Empty;
		public string img = string.Empty;
		public int speedMax;
		public int a;
		public int speedMax_add;
		public int a_add;
		public int ctrl = 1;
		public int ctrl_add = 1;
		public int skill;
		public int gold;
		public int diamond;
		public int[] upgradePrice;
		
		public int getSpeedMax(int level)
		{
			// The speed bonus first appears at level 1: level 4 gives (4+2)/3 = 2 steps of
			// speedMax_add.
			return speedMax + ((level + 2) / 3)  * speedMax_add;
		}
		
		public int getA(int level)
		{
			// The acceleration bonus first appears at level 2: level 4 gives (4+1)/3 = 1 step.
			return a + ((level + 1) / 3) * a_add;
		}
		
		public int getCtrl(int level)
		{
			// The control bonus first appears at level 3: level 4 gives 4/3 = 1 step.
			return ctrl + (level / 3)  * ctrl_add;
		}
	}

	 private void Awake()
	{
		me = this;
		bgAudio = gameObject.AddComponent<AudioSource>();
		// Reads the stored current car; PlayerPrefs.GetInt gives 0 when the key is missing.
		curCarIndex = PlayerPrefs.GetInt("curCarIndex");
		// Starting point of the first free-nitro interval.
		startTime = Time.time;
		curTime = 0;
		needUpdateNosCount = false;
		// Keeps this object, and so the music source and the FreeNos timer, alive across scene
		// loads.
		DontDestroyOnLoad(transform.gameObject);
	}
	IEnumerator Start () 
	{
		// Each table is awaited before the next one starts, since the three readers use separate
		// streams but run in sequence.
		yield return (StartCoroutine(readRank("rank.dat")));
		yield return (StartCoroutine(readCarInfo("car.dat")));
		yield return (StartCoroutine(readDriverInfo("driver.dat")));
        //开始每10分钟赠送免费氮气
        StartCoroutine(FreeNos());
		// Runs after all three tables are loaded, because init reads driverInfos.Length.
		init();
	}

	/// <summary>
	/// Runs for the life of the object, checking once per frame against the interval.
	/// </summary>
	IEnumerator FreeNos()                    //免费赠送氮气方法
	{
		while(true)
		{
			yield return new WaitForEndOfFrame();
			// Once 600 seconds have passed it adds one to "nos1", shows the popup if a UI root
			// exists and restarts the interval.
			if(Time.time - startTime >= gainFreeNosTime)
			{
				needUpdateNosCount = true;
				int nosCount = PlayerPrefs.GetInt("nos1");
				nosCount++;
				PlayerPrefs.SetInt("nos1",nosCount);
				if(GameObject.Find("UI Root"))
				{
					NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("FreeNosPopup"));
				}
				startTime = Time.time;
			}
			// Remaining time: 150 seconds after a reset, curTime is 600 - 150 = 450.
			curTime = gainFreeNosTime - (Time.time - startTime);
		}
	}

	void Update () {
		if(change){
			change = false;
			Global.curRank = Global.nextRank;
			// The Loading scene reads curRank, which is set just before this call.
			SceneManager.LoadScene("Loading");
		}
	}
 

	/// <summary>
	/// Only records the target; the load happens in Update, so it is safe to call from anywhere.
	/// </summary>
	public static void setRank(string rank){
		Global.nextRank = rank;
		change = true;
	}

	/// <summary>
	/// Map 0 and car 0 are always unlocked, and "car1" is written as owned, so the first car is
	/// present even in an empty save.
	/// </summary>
	public static void init()
	{
		//第一张地图和第一辆车默认开启
		Global.maps[0] = 1;
		Global.cars[0] = 1;
		//默认第一辆车已拥有
		ownCarList.Add(new int[]{0,1});
		PlayerPrefs.SetInt("car1",1);
		// Keys "car2" to "car8" map to car indices 1 to 7.
		if(PlayerPrefs.GetInt("car2") != 0 ){
			ownCarList.Add(new int[]{1,1});
		}
		if(PlayerPrefs.GetInt("car3") != 0 ){
			ownCarList.Add(new int[]{2,1});
		}
		if(PlayerPrefs.GetInt("car4") != 0 ){
			ownCarList.Add(new int[]{3,1});
		}
		if(PlayerPrefs.GetInt("car5") != 0 ){
			ownCarList.Add(new int[]{4,1});
		}
		if(PlayerPrefs.GetInt("car6") != 0 ){
			ownCarList.Add(new int[]{5,1});
		}
		if(PlayerPrefs.GetInt("car7") != 0 ){
			ownCarList.Add(new int[]{6,1});
		}
		if(PlayerPrefs.GetInt("car8") != 0 ){
			ownCarList.Add(new int[]{7,1});
		}
		//记录已拥有司机      车手等级0-10
		drivers = new int[Global.driverInfos.Length,4];
		for(int i=0 ; i < Global.drivers.GetLength(0) ; i++){
			for(int j = 0; j < Global.drivers.GetLength(1); j++){
				Global.drivers[i,j] = 0;
			}
		}
	}

	/// <summary>
	/// Each big rank covers four consecutive races: bigRank 1 checks history_stars[4..7] and counts
	/// those with three stars, giving 0 to 4.
	/// </summary>
	public static int getBigRankStarNumber(int bigRank)
	{
		int sindex = bigRank * 4;
		int newValue = 0;
		for (int i = 0; i < 4; i++) {
			int index = sindex + i;
			if (Global.history_stars [index] == 3) {
				newValue++;
			}
		}		
		return newValue;
	}

	public static void UnlockRank(int index, int state)
	{
		// Indices past the loaded rank table are ignored.
		if (index < rankInfos.Length)
		{
			maps[index] = state;
		}
	}

	public static void UnlockAllRank()
	{
		for (int i = 0; i < rankInfos.Length; i++)
		{
			maps[i] = 1;
		}
	}

	public static bool isRankLocked(int index)
	{
		// Any index past the rank table counts as locked.
		if(index >= rankInfos.Length){
			return true;
		}
		return (maps[index] == 0);
	}
		
	public static void buyCar(int index)
	{
		ownCarList.Add(new int[]{index,1});
	}
		
	public string getItemName(int type)
	{
		return names[type];
	}
	
	public static int getRandomItem()
	{
		// The int overload excludes the upper bound, so the result is 1 (ITEM_SPEED) or 2
		// (ITEM_MISSILE).
		return UnityEngine.Random.Range(1, 3);
	}

	// 开始播放音乐
	public static void playMusic(string musicName)
	{
		// With sound off the call does nothing, and the previous clip stays loaded.
		if(!soundOpen){
			return;
		}
		if (me.bgAudio.clip != null)
		{
			// The old clip is unloaded before the next one replaces it.
			Resources.UnloadAsset(me.bgAudio.clip);
		}
		me.bgAudio.clip = (AudioClip)Resources.Load("sound/" + musicName);
		me.bgAudio.loop = true;
		me.bgAudio.Play();

	}

	// 恢复播放音乐
	public static void resume()
	{
		me.bgAudio.Play();
	}
	
	//停止播放音乐
	public static void stopMusic()
	{
		if (me.bgAudio.isPlaying)
		{
			me.bgAudio.Stop();
		}
	}
	
	public static void changeSound(float value)
	{
		AudioListener.volume = value;
	}
	
	/// <summary>
	/// Layout: money, items, cars, maps, times, stars, sign-in date, signInCount, isFirstPay, then
	/// seven sign-in flags. read must take the fields in exactly this order.
	/// </summary>
	private static void write(BinaryWriter sw)
	{ 
		sw.Write(money);
		foreach (int i in items){
			sw.Write(i);
		}
		foreach(int i in cars){
			sw.Write(i);
		}
		foreach(int i in maps){
			sw.Write(i);
		}
		foreach (float j in historys)
		{
			// Times are stored as whole thousandths: 12.3456 is written as 12345 and read back as
			// 12.345.
			sw.Write((int)(j * 1000));
		}
		foreach(int i in history_stars){
			sw.Write(i);
		}
		sw.Write(lastSignInYear);
		sw.Write(lastSignInMonth);
		sw.Write(lastSignInDay);
		sw.Write(signInCount);
		sw.Write(isFirstPay);
		foreach (var item in isFirstSignIn) {
			sw.Write(item);
		}
		Debug.Log("write  !!!");
	}
		
	/// <summary>
	/// Array lengths come from the static fields, so resizing any array changes the save layout.
	/// </summary>
	private static void read(BinaryReader sr)
	{
		money = sr.ReadInt32();
		
		for(int i=0; i<Global.items.Length; i++){
			items[i] = sr.ReadInt32();
		}
		for(int i=0; i<cars.Length; i++){
			cars[i] = sr.ReadInt32();
		}
		for(int i=0; i<maps.Length; i++){
			maps[i] = sr.ReadInt32();
		}
		
		for(int i=0; i<historys.Length; i++){
			historys[i] = sr.ReadInt32() / 1000f;
		}
		
		for(int i=0; i<history_stars.Length; i++){
			history_stars[i] = sr.ReadInt32();
		}
		lastSignInYear = sr.ReadInt32();
		lastSignInMonth = sr.ReadInt32();
		lastSignInDay = sr.ReadInt32();
		signInCount = sr.ReadInt32();
		isFirstPay = sr.ReadInt32();
		for(int i =0;i< isFirstSignIn.Length;i++){
			isFirstSignIn[i] = sr.ReadBoolean();
		}
	}

	public static void save (string name) {
		Record.write(new Record.RecordWriter(Global.write), name);
	}

	public static void load (string name) {
		Record.read(new Record.RecordReader(Global.read), name);
	}

	/// <summary>
	/// Every string is a 2-byte big-endian length followed by UTF-8 bytes, and numbers are
	/// big-endian.
	/// </summary>
	public IEnumerator readRank(string fileName)
	{
		yield return (StartCoroutine(openFile1(fileName)));
		BinaryReader br = new BinaryReader(fs1);
		// Record count, then one record per rank.
		int len = readJavaShort(br);
		rankInfos = new RankInfo[len];

		for (int i = 0; i < len; i++)
		{
			rankInfos[i] = new RankInfo();
			byte[] bytes = br.ReadBytes(readJavaShort(br));
			rankInfos[i].rankName = Encoding.UTF8.GetString(bytes);
			rankInfos[i].type = readJavaInt(br);
			bytes = br.ReadBytes(readJavaShort(br));
			rankInfos[i].dis = Encoding.UTF8.GetString(bytes);
			bytes = br.ReadBytes(readJavaShort(br));
			rankInfos[i].sceneName = Encoding.UTF8.GetString(bytes);
			rankInfos[i].pathIndex = readJavaInt(br);
			rankInfos[i].rounds = readJavaInt(br);
			bytes = br.ReadBytes(readJavaShort(br));
			string str = Encoding.UTF8.GetString(bytes);
			// Enemy types come as a comma list, for example "1,3,2" becomes {1,3,2}.
			string[] strArray = str.Split(new char[]{','});
			int len2 = strArray.Length;
			rankInfos[i].enemyType = new int[len2];
			
			for (int j = 0; j < len2; j++)
			{
				rankInfos[i].enemyType[j] = int.Parse(strArray[j]);
			}

			bytes = br.ReadBytes(readJavaShort(br));
			str = Encoding.UTF8.GetString(bytes);
			// Three comma values: speed, then lag and lead in hundredths, so "30,120,80" gives
			// speed 30, lag 1.2 and lead 0.8.
			strArray = str.Split(new char[]{','});
			rankInfos[i].enemySpeed = int.Parse(strArray[0]);
			rankInfos[i].lag = int.Parse(strArray[1]) / 100.0f;
			rankInfos[i].lead = int.Parse(strArray[2]) / 100.0f;
			rankInfos[i].score[0] = readJavaInt(br);
			rankInfos[i].score[1] = readJavaInt(br);
			rankInfos[i].score[2] = readJavaInt(br);
			rankInfos[i].money[0] = readJavaInt(br);
			rankInfos[i].money[1] = readJavaInt(br);
			rankInfos[i].money[2] = readJavaInt(br);
			bytes = br.ReadBytes(readJavaShort(br));
			rankInfos[i].miniName = Encoding.UTF8.GetString(bytes);
			rankInfos[i].offX = readJavaInt(br);
			rankInfos[i].offY = readJavaInt(br);
			rankInfos[i].prefectSpeed = readJavaInt(br);
		}
		br.Close();
		fs1.Close();
		rankCount = rankInfos.Length;
	}

	public IEnumerator readCarInfo(string fileName)
	{
		yield return (StartCoroutine(openFile2(fileName)));
		BinaryReader br = new BinaryReader(fs2);
		int len = readJavaShort(br);
		carInfos = new CarInfo[len];

		for (int i = 0; i < len; i++) {
			carInfos [i] = new CarInfo ();
			// Leading int of each car record is read and discarded to stay aligned.
			readJavaInt (br);
			byte[] bytes = br.ReadBytes (readJavaShort (br));
			carInfos [i].name = Encoding.UTF8.GetString (bytes);
			bytes = br.ReadBytes (readJavaShort (br));
			carInfos [i].info = Encoding.UTF8.GetString (bytes);
			bytes = br.ReadBytes (readJavaShort (br));
			carInfos [i].level = Encoding.UTF8.GetString (bytes);
			carInfos [i].weight = readJavaShort (br);
			carInfos [i].type = readJavaShort (br);
			carInfos [i].speedMax = readJavaInt (br);
			carInfos [i].speedMax_add = readJavaInt (br);
			carInfos [i].a = readJavaInt (br);
			carInfos [i].a_add = readJavaInt (br);
			carInfos [i].ctrl = readJavaInt (br);
			carInfos [i].ctrl_add = readJavaInt (br);
			carInfos [i].gold = readJavaInt (br);
			carInfos [i].diamond = readJavaShort (br);
			bytes = br.ReadBytes (readJavaShort (br));
			string str = Encoding.UTF8.GetString (bytes);
			// Upgrade prices are separated by '/', so "100/200/400" becomes {100,200,400}.
			string[] strArray = str.Split (new char[]{'/'});
			carInfos [i].upgradePrice = new int[strArray.Length];

			for (int j = 0; j < strArray.Length; j++) {
				carInfos [i].upgradePrice [j] = int.Parse (strArray [j]);
			}
			carInfos [i].allUpgradPrice = readJavaShort (br);
		}
		
		br.Close();
		fs2.Close();
	}

	public IEnumerator readDriverInfo(string fileName)
	{
		yield return (StartCoroutine(openFile3(fileName)));
		BinaryReader br = new BinaryReader(fs3);
		int len = readJavaShort(br);
		
		driverInfos = new DriverInfo[len];
		
		for (int i = 0; i < len; i++)
		{
			driverInfos[i] = new DriverInfo();
			// Leading short of each driver record is read and discarded.
			readJavaShort(br);
			byte[] bytes = br.ReadBytes(readJavaShort(br));
			driverInfos[i].name = Encoding.UTF8.GetString(bytes);
			bytes = br.ReadBytes(readJavaShort(br));
			driverInfos[i].head = Encoding.UTF8.GetString(bytes);
			bytes = br.ReadBytes(readJavaShort(br));
			driverInfos[i].info = Encoding.UTF8.GetString(bytes);
			bytes = br.ReadBytes(readJavaShort(br));
			driverInfos[i].img = Encoding.UTF8.GetString(bytes);
			driverInfos[i].speedMax = readJavaShort(br);
			driverInfos[i].speedMax_add = readJavaShort(br);
			driverInfos[i].a = readJavaShort(br);
			driverInfos[i].a_add = readJavaShort(br);
			driverInfos[i].ctrl = readJavaShort(br);
			driverInfos[i].ctrl_add = readJavaShort(br);
			driverInfos[i].gold = readJavaInt(br);
			driverInfos[i].diamond = readJavaShort(br);
			bytes = br.ReadBytes(readJavaShort(br));
			string str = Encoding.UTF8.GetString(bytes);
			string[] strArray = str.Split(new char[]{'/'});
			
			driverInfos[i].upgradePrice = new int[strArray.Length];
			
			for (int j = 0; j < strArray.Length; j++)
			{
				driverInfos[i].upgradePrice[j] = int.Parse(strArray[j]);
			}
		}
		br.Close();
		fs3.Close();
	}
	
	private IEnumerator openFile1(string fileName)
	{
		// Points into the assets folder of the packaged application; WWW loads it fully before the
		// bytes are wrapped in a MemoryStream.
		string path = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
		WWW www = new WWW(path);
		while (!www.isDone)
		{
			yield return null;
		}
		fs1 = new MemoryStream(www.bytes);
		www.Dispose();
	}
	private IEnumerator openFile2(string fileName)
	{
		string path = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
		WWW www = new WWW(path);
		while (!www.isDone)
		{
			yield return null;
		}
		fs2 = new MemoryStream(www.bytes);
		www.Dispose();
	}
	
	private IEnumerator openFile3(string fileName)
	{
		string path = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
		WWW www = new WWW(path);
		while (!www.isDone)
		{
			yield return null;
		}
		fs3 = new MemoryStream(www.bytes);
		www.Dispose();
	}

	/// <summary>
	/// Big-endian 16-bit unsigned: bytes 0x01 0x02 give 258.
	/// </summary>
	public static int readJavaShort(BinaryReader br)
	{
		return br.ReadByte() << 8 | br.ReadByte();
	}

	/// <summary>
	/// Big-endian 32-bit: bytes 00 00 01 00 give 256.
	/// </summary>
	public static int readJavaInt(BinaryReader br)
	{
		return br.ReadByte() << 24 | br.ReadByte() << 16 | br.ReadByte() << 8 | br.ReadByte();
	}
}
