/*
 * xUnit tests that drive the game through Play helpers (start a scene, advance time, press keys,
 * find objects) and check the results in Global's static fields, PlayerPrefs, scene objects and
 * the bytes of a save file. Global is shared static state, so each test first starts the game or a
 * scene through Play. SaveAndLoadKeepProgress relies on that restart putting Global back to its
 * defaults.
 */
using UnityEngine;
using Xunit;

public class RuleTests {
	/// <summary>
	/// Flattens every persisted Global field into one "|"-separated string, with arrays joined by
	/// commas, so two snapshots compare in a single Assert.Equal and a failure shows the whole
	/// state.
	/// </summary>
	static string State () => string.Join ("|", Global.money, Global.lastSignInYear, Global.lastSignInMonth, Global.lastSignInDay, Global.signInCount, Global.isFirstPay,
		string.Join (",", Global.items), string.Join (",", Global.cars), string.Join (",", Global.maps),
		string.Join (",", Global.historys), string.Join (",", Global.history_stars), string.Join (",", Global.isFirstSignIn));

	/// <summary>
	/// Unity does not run Awake or Start on an inactive object, so fields set on components added
	/// here (hide, delayTime) are in place before those components start.
	/// </summary>
	static GameObject Hidden () {
		GameObject hidden = new GameObject ("hidden");
		hidden.SetActive (false);
		return hidden;
	}

	[Fact]
	public void FreeNitroEveryTenMinutes () {
		Play.CarPort ();
		// The two waits straddle the grant: at 590 s the count is still x10 with no popup, and by
		// 593 s it is x11, stored under "nos1", with the popup parented under UI Root.
		Play.Wait (590);
		Assert.Equal ("x10", Play.Text ("nos1num"));
		Assert.Null (Play.Find ("FreeNosPopup(Clone)"));
		Play.Wait (3);
		Assert.Equal ("x11", Play.Text ("nos1num"));
		Assert.Equal (11, PlayerPrefs.GetInt ("nos1"));
		Assert.Equal ("UI Root/FreeNosPopup(Clone)", Host.PathOf (Play.Find ("FreeNosPopup(Clone)")));
	}

	[Fact]
	public void SaveAndLoadKeepProgress () {
		Play.Start ();
		string defaults = State ();
		// Nothing has been saved under this name yet in this test, so loading must leave the
		// defaults untouched.
		Global.load ("race_car");
		Assert.Equal (defaults, State ());
		Global.money = 4321;
		Global.items[4] = 9;
		Global.cars[7] = 1;
		Global.maps[1] = 2;
		Global.historys[1] = 12.345f;
		Global.history_stars[1] = 3;
		(Global.lastSignInYear, Global.lastSignInMonth, Global.lastSignInDay, Global.signInCount, Global.isFirstPay) = (2024, 5, 17, 3, 1);
		Global.isFirstSignIn[6] = true;
		string saved = State ();
		Global.save ("race_car");
		// Restarting with the same save folder brings back defaults, which shows a restart does
		// not load "race_car" by itself; the explicit load then restores the saved snapshot.
		Play.Start (Play.Save);
		Assert.Equal (defaults, State ());
		Global.load ("race_car");
		Assert.Equal (saved, State ());
	}

	[Fact]
	public void GlobalRules () {
		Play.Start ();
		// PlayerPrefs "car2" and "car8" appear in ownCarList as indices 1 and 7, next to index 0.
		// buyCar(3) appends "3:1" at the end, which gives the expected order 0, 1, 7, 3.
		PlayerPrefs.SetInt ("car2", 1);
		PlayerPrefs.SetInt ("car8", 1);
		Play.Wait (6);
		Assert.Equal ("MainMenu", Host.Scene);
		Global.buyCar (3);
		Assert.Equal (new System.Collections.Generic.List<string> { "0:1", "1:1", "7:1", "3:1" }, Global.ownCarList.ConvertAll (car => car[0] + ":" + car[1]));

		// Rank 0 starts unlocked. UnlockRank's second argument sets the lock (1) or restores it
		// (0). After UnlockRank(2, 1) and UnlockAllRank, rank 2 is still locked and maps[2] is
		// still 0.
		Assert.False (Global.isRankLocked (0));
		Assert.True (Global.isRankLocked (1));
		Global.UnlockRank (1, 1);
		Assert.False (Global.isRankLocked (1));
		Global.UnlockRank (1, 0);
		Assert.True (Global.isRankLocked (1));
		Global.UnlockRank (2, 1);
		Global.UnlockAllRank ();
		Assert.False (Global.isRankLocked (1));
		Assert.True (Global.isRankLocked (2));
		Assert.Equal (0, Global.maps[2]);

		(Global.history_stars[3], Global.history_stars[4], Global.history_stars[5], Global.history_stars[6], Global.history_stars[7]) = (3, 3, 2, 3, 3);
		Assert.Equal ((1, 3), (Global.getBigRankStarNumber (0), Global.getBigRankStarNumber (1)));

		Global.CarInfo car = Global.carInfos[1];
		Assert.Equal ((78, 92, 33, 40, 7, 14), (car.getCurSpeed (3), car.getSpeedMax (), car.getCurA (3), car.getAMax (), car.getCurCtrl (3), car.getCtrlMax ()));
		Global.DriverInfo driver = Global.driverInfos[0];
		Assert.Equal ((1, 1, 2, 0, 1, 0, 1), (driver.getSpeedMax (1), driver.getSpeedMax (3), driver.getSpeedMax (4), driver.getA (1), driver.getA (2), driver.getCtrl (2), driver.getCtrl (3)));

		// The looping music source sits on the "Global" object. While soundOpen is false,
		// playMusic leaves it silent.
		AudioSource music = Play.Find<AudioSource> ("Global");
		Assert.True (music.isPlaying && music.loop);
		Assert.Equal ("Celebration", music.clip.name);
		Global.stopMusic ();
		Assert.False (music.isPlaying);
		Global.resume ();
		Assert.True (music.isPlaying);
		Global.stopMusic ();
		Global.soundOpen = false;
		Global.playMusic ("boost");
		Assert.False (music.isPlaying);
		Global.soundOpen = true;
		Global.playMusic ("boost");
		Assert.True (music.isPlaying);
		Assert.Equal ("boost", music.clip.name);
		// AudioListener.volume is global, so it is set back to 1 so that later tests are not
		// affected.
		Global.changeSound (0.25f);
		Assert.Equal (0.25f, AudioListener.volume);
		Global.changeSound (1);

		Assert.Equal (("宝箱", "高爆导弹", "防护罩"), (Global.me.getItemName (0), Global.me.getItemName (2), Global.me.getItemName (3)));
		var drawn = new System.Collections.Generic.SortedSet<int> ();
		// Across 100 draws, getRandomItem must return both 1 and 2 and nothing else.
		for (int i = 0; i < 100; i++) drawn.Add (Global.getRandomItem ());
		Assert.Equal (new[] { 1, 2 }, drawn);
	}

	[Fact]
	public void SceneEffects () {
		Play.Menu ();
		Transform camera = Play.Find ("Camera").transform;
		float before = camera.eulerAngles.y;
		Play.Wait (1);
		// The menu camera turns 36 degrees per second. Adding 360 before the modulo keeps the
		// difference positive when the angle wraps past 0.
		Assert.Equal (36, (camera.eulerAngles.y - before + 360) % 360, 2);
		Play.Key (KeyCode.Return);
		Play.Wait (2);
		Play.Key (KeyCode.Return);
		Play.Key (KeyCode.Escape);
		Transform popup = Play.Find ("ExitPopupPanel").transform;
		Play.Wait (0.1f);
		// The exit popup scales up over time: partway at 0.1 s and at full size by 0.3 s.
		Assert.InRange (popup.localScale.x, 0.1f, 0.9f);
		Play.Wait (0.2f);
		Assert.Equal (Vector3.one, popup.localScale);
		Play.Key (KeyCode.Escape);

		GameObject hidden = Hidden (), box = Hidden ();
		box.AddComponent<AutoActive> ().hide = hidden;
		box.AddComponent<AutoDestroy> ().delayTime = 2;
		box.SetActive (true);
		// The hidden object is activated between 0.9 s and 1.1 s. The box is destroyed after its 2
		// s delayTime, and a destroyed Unity object converts to false.
		Play.Wait (0.9f);
		Assert.False (hidden.activeSelf);
		Play.Wait (0.2f);
		Assert.True (hidden.activeSelf);
		Assert.True (box);
		Play.Wait (1);
		Assert.False (box);

		Global.UnlockRank (1, 1);
		// With rank 1 unlocked, this key sequence picks the race whose pathIndex is 1. Its fence
		// and five single-Barrel markers exist before the race and the fence is gone after
		// Play.Race.
		Play.Key (KeyCode.LeftArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (2);
		Assert.Equal (1, Global.pathIndex);
		Assert.NotNull (Play.Find ("fence"));
		Transform markers = Play.Find ("barrels").transform;
		Assert.Equal (5, markers.childCount);
		for (int i = 0; i < 5; i++) Assert.Equal ("Barrel(Clone)", Assert.Single (markers.GetChild (i).GetComponentsInChildren<Barrel> ()).name);
		foreach (Car car in GameManager.cars) {
			// Each car's shadow is a flat quad 2 wide and 4.4 long at y -0.7, built from two
			// triangles.
			Mesh shadow = car.transform.Find ("body").GetComponentInChildren<MeshFilter> ().mesh;
			Assert.Equal (new Vector3 (-1, -0.7f, -2.2f), shadow.vertices[0]);
			Assert.Equal (new Vector3 (1, -0.7f, 2.2f), shadow.vertices[3]);
			Assert.Equal (new[] { 0, 2, 1, 2, 3, 1 }, shadow.triangles);
			Assert.Equal (new Vector2 (1, 1), shadow.uv[3]);
		}
		Play.Race ();
		Assert.Null (Play.Find ("fence"));
	}

	[Fact]
	public void TablesReadBigEndian () {
		// The tables are big-endian. 01 2C reads as 300, and FF FE reads as 65534 rather than -2,
		// so shorts come back unsigned. 80 00 00 01 reads as int.MinValue + 1 and FF FF FF FE
		// reads as -2.
		var reader = new System.IO.BinaryReader (new System.IO.MemoryStream (new byte[] { 1, 0x2C, 0xFF, 0xFE, 0x12, 0x34, 0x56, 0x78, 0x80, 0, 0, 1, 0xFF, 0xFF, 0xFF, 0xFE }));
		Assert.Equal ((300, 65534), (Global.readJavaShort (reader), Global.readJavaShort (reader)));
		Assert.Equal ((0x12345678, int.MinValue + 1, -2), (Global.readJavaInt (reader), Global.readJavaInt (reader), Global.readJavaInt (reader)));

		Play.Start ();
		Play.Wait (0.5f);
		Assert.Equal ((2, 2), (Global.rankCount, Global.rankInfos.Length));
		Global.RankInfo rank = Global.rankInfos[1];
		Assert.Equal (("Rank 2", "Race", 1, 2, "mini1"), (rank.rankName, rank.sceneName, rank.pathIndex, rank.rounds, rank.miniName));
		Assert.Equal (new[] { 0, 1, 2 }, rank.enemyType);
		Assert.Equal ((60, 1.1f, 0.9f), (rank.enemySpeed, rank.lag, rank.lead));
		Assert.Equal (new[] { 3, 2, 1, 300, 200, 100 }, new[] { rank.score[0], rank.score[1], rank.score[2], rank.money[0], rank.money[1], rank.money[2] });
		Assert.Equal (8, Global.carInfos.Length);
		Global.CarInfo car = Global.carInfos[7];
		Assert.Equal (("car8", "Car 8", "icon8", 84, 7000, 600), (car.name, car.info, car.level, car.speedMax, car.gold, car.allUpgradPrice));
		Assert.Equal (new[] { 100, 200, 300 }, car.upgradePrice);
		Assert.Equal ((1, 1), (Global.driverInfos.Length, Global.drivers.GetLength (0)));
		Assert.Equal (("Driver", "img0"), (Global.driverInfos[0].name, Global.driverInfos[0].img));
		Assert.Equal (new[] { 100, 200, 300 }, Global.driverInfos[0].upgradePrice);
	}

	[Fact]
	public void SaveFileFormat () {
		Play.Start ();
		Global.money = 7;
		Global.items[4] = 5;
		Global.maps[29] = 2;
		Global.historys[0] = 12.3456f;
		Global.history_stars[0] = 3;
		Global.lastSignInYear = 2024;
		Global.isFirstPay = 1;
		Global.isFirstSignIn[6] = true;
		Global.save ("format");
		byte[] file = System.IO.File.ReadAllBytes (System.IO.Path.Combine (Play.Save, "format"));
		Assert.Equal (451, file.Length);
		var reader = new System.IO.BinaryReader (new System.IO.MemoryStream (file));
		// BinaryReader.ReadInt32 is little-endian, unlike the big-endian readJavaInt used for the
		// tables.
		int At (int offset) {
			reader.BaseStream.Position = offset;
			return reader.ReadInt32 ();
		}
		Assert.Equal ((7, 5, 2, 3, 2024, 1, 1), (At (0), At (20), At (180), At (304), At (424), At (440), (int) file[450]));
		// historys[0] is stored as an int scaled by 1000 and truncated: 12.3456 becomes 12345, not
		// 12346. The single byte at 450 holds isFirstSignIn[6].
		Assert.Equal (12345, At (184));
	}
}
