/*
 * Races from Play.Race, which leaves the player in rank 0 just after the countdown, and checks
 * driving, nitro, pausing, pickups, barrels, items, collisions, rival speeds and the game-over
 * screen with its rewards. The tests step the game by frames and set Car and GameManager fields
 * directly to stage a case. They then read UI labels, the player's car (Play.Role, car 0) and
 * Global. Over forces a finish at a chosen place, and Loads counts scene loads in the run's log to
 * tell a reload from staying put.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests {
	/// <summary>
	/// Runs frames, 30 for each second allowed, until done holds, and returns done's last answer.
	/// With 2 seconds it gives up after 60 frames.
	/// </summary>
	static bool Until (Func<bool> done, float seconds = 15) {
		for (int n = (int)(seconds * 30); n > 0 && !done (); n--) Host.Frame ();
		return done ();
	}

	static int Speed => int.Parse (Play.Text ("speed_num"));
	/// <summary>
	/// Counts the "load X" lines; Play.Start gives each run a new log, so the count is per run.
	/// </summary>
	static int Loads (string scene) => Play.Log.ToString ().Split ('\n').Count (l => l.Trim () == "load " + scene);
	/// <summary>
	/// Counts the barrels left in the scene by the name Instantiate gives their copies.
	/// </summary>
	static int BarrelsLeft => Host.SceneObjects ().Count (g => g.name == "Barrel(Clone)");

	/// <summary>
	/// Place 0 is first and 3 is last of four cars. The 0.1 s wait lets the game-over screen build.
	/// </summary>
	static void Over (int place) {
		Play.Role.rank = place;
		GameManager.me.gameOver ();
		Play.Wait (0.1f);
	}

	[Fact]
	public void Race () {
		Play.CarPort ();
		Play.Key (KeyCode.LeftArrow, KeyCode.Return, KeyCode.Return);
		Assert.True (Until (() => Host.Scene == "Race", 2));
		string last = null;
		// Labels 3, 2, 1 and GO appear first after 0.5 s and then 1 s apart, each removing the one
		// before; a label's text is its name after "label", in capitals.
		foreach (string label in new[] { "label3", "label2", "label1", "labelGo" }) {
			Play.Wait (last == null ? 0.5f : 1);
			Assert.Equal (label.Substring (5).ToUpper (), Play.Text (label));
			if (last != null) Assert.Null (Play.Find (last));
			last = label;
		}
		Assert.Equal (0, Speed);
		Play.Wait (1);
		Assert.Null (Play.Find ("startUI"));
		// Holding Left for 0.4 s moves the player about 2 to the left, and holding Right as long
		// brings it back to about 0.
		Host.Hold (KeyCode.LeftArrow, 0.4f);
		Assert.InRange (Play.Role.offsetX, -2.2f, -1.8f);
		Host.Hold (KeyCode.RightArrow, 0.4f);
		Assert.InRange (Play.Role.offsetX, -0.2f, 0.2f);
		Assert.True (Speed > 0);
		Assert.NotEqual ("00:00.00", Play.Text ("time_min"));
		Assert.Equal (new[] { "1", "/2", "1", "/4" }, new[] { "round", "round_all", "rank", "rank_all" }.Select (Play.Text));
		// Rivals draw their top speed at the start, so none keeps 60.
		Assert.All (GameManager.cars.Skip (1), c => Assert.NotEqual (60f, c.speedMax_src));
		Assert.True (Until (() => Play.Text ("round") == "2"));
		Assert.Null (Play.Find ("finish0"));
		Play.Wait (2.1f);
		Assert.Equal ("FINISH", Play.Text ("finish0"));
		// The race ends by itself after two rounds: the game-over screen replaces the game UI, and
		// no exception is written to the log.
		Assert.True (Until (() => Play.Find ("gameOverUI")));
		Assert.Null (Play.Find ("gameUI"));
		Assert.Equal (2, Play.Role.roundCount);
		Assert.DoesNotContain ("exception:", Play.Log.ToString ());
	}

	[Fact]
	public void Nitro () {
		Play.Race ();
		Car role = Play.Role;
		// After the rookie gift there are x10 and x7. Up uses one of the first nitro, multiplying
		// the first car's 72 by 1.5, and Down uses one of the second, multiplying by 2.5 more: 72
		// × 1.5 × 2.5 = 270.
		Play.Key (KeyCode.UpArrow);
		Assert.Equal ("x9", Play.Text ("nos1num"));
		Assert.Equal (72 * 1.5f, role.speed_max);
		Assert.True (role.GetComponent<AudioSource> ().isPlaying);
		Play.Key (KeyCode.DownArrow);
		Assert.Equal ("x6", Play.Text ("nos2num"));
		Assert.Equal (72 * 1.5f * 2.5f, role.speed_max);
		// Both boosts last between 4.8 and 5.1 s.
		Play.Wait (4.8f);
		Assert.Equal ((1.5f, 2.5f), (role.nos1SpeedRate, role.nos2SpeedRate));
		Play.Wait (0.3f);
		Assert.Equal ((1f, 1f), (role.nos1SpeedRate, role.nos2SpeedRate));
		// Ten presses empty the first nitro and open an offer that stops the race clock. Its
		// purchase 9 goes unpaid, and the second button closes it, restarting the clock without
		// adding nitro.
		Play.Key (Enumerable.Repeat (KeyCode.UpArrow, 10).ToArray ());
		Assert.Equal ("x0", Play.Text ("nos1num"));
		Assert.True (Play.Find ("GamePopupPanel"));
		string time = Play.Text ("time_min");
		Play.Key (KeyCode.Return);
		Play.Wait (1);
		Assert.Contains ("purchase 9 not paid", Play.Log.ToString ());
		Assert.Equal (time, Play.Text ("time_min"));
		Play.Key (KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (0.5f);
		Assert.Null (Play.Find ("GamePopupPanel"));
		Assert.NotEqual (time, Play.Text ("time_min"));
		Assert.Equal ("x0", Play.Text ("nos1num"));
	}

	[Fact]
	public void Pause () {
		Play.Race ();
		// While paused, the clock label stays the same for 1 s; Enter resumes it.
		Play.Key (KeyCode.Escape);
		Assert.True (Play.Find ("pauseUI"));
		string time = Play.Text ("time_min");
		Play.Wait (1);
		Assert.Equal (time, Play.Text ("time_min"));
		Play.Key (KeyCode.Return);
		Play.Wait (0.5f);
		Assert.Null (Play.Find ("pauseUI"));
		Assert.NotEqual (time, Play.Text ("time_min"));
	}

	[Fact]
	public void Track () {
		Play.Race ();
		Car role = Play.Role;
		GameObject bomb = UnityEngine.Object.Instantiate (GameManager.me.bomb_prefab);
		// A bomb 3 to the player's right hits it within 1 s and is destroyed. The player stands
		// still at 0.5 s and moves again by 1.1 s.
		bomb.transform.position = role.transform.position + Vector3.right * 3;
		Assert.True (Until (() => role.injureTime > 0, 1));
		Play.Wait (0.5f);
		Assert.Equal (0, Speed);
		Assert.False (bomb);
		Play.Wait (0.6f);
		Assert.True (Speed > 0);
		var boosted = new System.Collections.Generic.HashSet<Car> ();
		// Collects each car seen at twice its drawn top speed within 6 s; all four cars reach it.
		Until (() => {
			foreach (Car c in GameManager.cars) if (c.speed_max == 2 * c.speedMax_src) boosted.Add (c);
			return boosted.Count == 4;
		}, 6);
		Assert.Equal (4, boosted.Count);
		Assert.True (Until (() => Play.Text ("getMoney") == "4", 6));
	}

	[Fact]
	public void Barrels () {
		Play.Race ();
		Car role = Play.Role;
		// Steering right for 1 s runs into barrels. The first hit sets the crash count to 1,
		// changes the hp label, adds an explosion under the car and moves the camera rig off zero.
		Host.Hold (KeyCode.RightArrow, 1);
		Assert.True (Until (() => role.carshTime == 1));
		Assert.Equal ("撞击油桶4次车辆损坏", Play.Text ("hpnum"));
		Assert.True (role.transform.Find ("explosion(Clone)"));
		Host.Frame ();
		Assert.NotEqual (Vector3.zero, Play.Find ("CameraRig").transform.localPosition);
		// The fifth hit opens the reborn offer. Two steps right and Enter end the race as a loss,
		// which offers a restart and leaves only the 888 rookie coins.
		Assert.True (Until (() => Play.Find ("RebornPopupPanel")));
		Assert.Equal (5, role.carshTime);
		Play.Key (KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (0.1f);
		Assert.Equal ("lose", Play.Find<UISprite> ("title").spriteName);
		Assert.Equal ("重玩", Play.Text ("nextOrRestar"));
		Assert.Equal ("888", Play.Text ("label_money"));
	}

	[Fact]
	public void RebornContinueAndCancel () {
		// Starting from 3 hits, the fifth opens the offer. The first button continues with the
		// count kept at 5 and no hp label. The second puts the count back to 3 and shows the
		// label. Either way the race runs unpaused until every barrel is gone.
		foreach (bool resume in new[] { true, false }) {
			Play.Race ();
			Car role = Play.Role;
			role.carshTime = 3;
			Host.Hold (KeyCode.RightArrow, 1);
			Assert.True (Until (() => Play.Find ("RebornPopupPanel")));
			Assert.Equal (5, role.carshTime);
			Play.Key (resume ? new[] { KeyCode.Return } : new[] { KeyCode.RightArrow, KeyCode.Return });
			Assert.False (GameManager.isPaused);
			Assert.Equal (resume ? null : "撞击油桶5次车辆损坏", Play.Find ("hp") ? Play.Text ("hpnum") : null);
			Assert.True (Until (() => BarrelsLeft == 0));
			Assert.Equal (resume ? 5 : 3, role.carshTime);
			Assert.Null (Play.Find ("RebornPopupPanel"));
			Assert.False (GameManager.isPaused);
		}
	}

	[Fact]
	public void Items () {
		Play.Race ();
		// No pad boost and a slower player: the race outlasts the 10 s shield.
		Play.Find ("speedPad").SetActive (false);
		// The rival is the car with the third smallest distance.
		Car role = Play.Role, rival = GameManager.cars.OrderBy (c => c.distance).ElementAt (2);
		role.speedMax_src = 50;
		rival.offsetX = role.offsetX;
		// Item 2 used by a car in the player's lane stops the player for about 1.3 s and leaves no
		// missile behind.
		GameManager.useItem (rival.gameObject, 2);
		Play.Wait (0.3f);
		Assert.Equal (0, Speed);
		Assert.Null (Play.Find ("missile(Clone)"));
		Play.Wait (1);
		Assert.True (Speed > 0);
		Car ahead = GameManager.cars.Where (c => c.distance > role.distance).OrderBy (c => c.distance).First ();
		// The nearest car ahead uses item 3, and then the player fires item 2 at it from its lane.
		// Nobody is injured.
		GameManager.useItem (ahead.gameObject, 3);
		role.offsetX = ahead.offsetX;
		GameManager.useItem (role.gameObject, 2);
		Play.Wait (1.5f);
		Assert.Null (Play.Find ("missile(Clone)"));
		Assert.All (GameManager.cars, c => Assert.Equal (0f, c.injureTime));
		GameManager.useItem (role.gameObject, 3);
		GameManager.useItem (role.gameObject, 1);
		foreach (int id in new[] { 0, 4, 7 }) GameManager.useItem (role.gameObject, id);
		Host.Frame ();
		// Top speed doubles from 50 to 100 for 4.9 to 5.1 s. The defend child stays active for
		// about 9.8 s and is off by about 10.1 s.
		Assert.Equal (100f, role.speed_max);
		Play.Wait (4.9f);
		Assert.Equal (100f, role.speed_max);
		Play.Wait (0.2f);
		Assert.Equal (50f, role.speed_max);
		Play.Wait (4.7f);
		Assert.True (role.transform.Find ("defend").gameObject.activeSelf);
		Play.Wait (0.3f);
		Assert.False (role.transform.Find ("defend").gameObject.activeSelf);
	}

	[Fact]
	public void GameOverScreen () {
		Play.Race ();
		Assert.True (Until (() => Play.Find ("gameOverUI")));
		Play.Wait (0.1f);
		float time = Play.Role.time;
		// Seconds and hundredths are both truncated: 45.678 gives "00:45.67".
		Assert.Equal ($"00:{(int)time:00}.{(int)(time * 100) % 100:00}", Play.Text ("time"));
		Assert.Equal ("jiangbei0", Play.Find<UISprite> ("jiangbei").spriteName);
		Assert.Equal ("youwin", Play.Find<UISprite> ("title").spriteName);
		Assert.True (Play.Find ("historyIcon"));
		Assert.Equal ("4", Play.Text ("label_eat"));
		// 1228 is 888 rookie coins plus 40 for 4 coins eaten at 10 each, plus 300 as the
		// first-place reward for rank 0.
		Assert.Equal ("1228", Play.Text ("label_money"));
		Play.Key (KeyCode.Return);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
		// A new run on the same save keeps the money, the 3 stars, the unlocked rank 1 and the
		// best time.
		Play.Menu (Play.Save);
		Assert.Equal ((1228, 3, false), (Global.money, Global.history_stars[0], Global.isRankLocked (1)));
		Assert.Equal (time, Global.historys[0], 0.001f);
	}

	[Fact]
	public void GameOverRewardsByPlace () {
		Play.Race ();
		Play.Wait (7);
		int coins = GameManager.eatCoinNum, money = Global.money;
		Car role = Play.Role;
		float time = role.time;
		Assert.True (coins > 0);
		// Place p gives 3 - p stars and adds rankInfos[0].money[p] plus 10 per eaten coin. Last
		// place (3) adds nothing, so with 5 coins place 2 adds money[2] + 50. Only first place
		// unlocks rank 1, and only the first finish sets a record at that time.
		foreach (int place in new[] { 3, 2, 1, 0 }) {
			Assert.True (Global.isRankLocked (1));
			Over (place);
			money += place < 3 ? Global.rankInfos[0].money[place] + 10 * coins : 0;
			Assert.Equal ((3 - place, money, 3 - place), (GameManager.starLevel, Global.money, Global.history_stars[0]));
			Assert.Equal (place == 3, GameManager.isHistory);
		}
		Assert.False (Global.isRankLocked (1));
		// A slower time keeps the best time and its 3 stars, while a faster one is a record even
		// at last place.
		role.time = time + 1;
		Over (2);
		Assert.Equal ((time, false, 3), (Global.historys[0], GameManager.isHistory, Global.history_stars[0]));
		role.time = time - 1;
		Over (3);
		Assert.Equal ((time - 1, true), (Global.historys[0], GameManager.isHistory));
		money = Global.money;
		// Ending by a hit gives 0 stars and no money, and it records no time even at 1 s.
		role.time = 1;
		role.rank = 0;
		GameManager.me.gameOverByHit ();
		Assert.Equal ((0, money, time - 1), (GameManager.starLevel, Global.money, Global.historys[0]));
	}

	[Fact]
	public void GameOverNext () {
		Play.Race ();
		// Last place offers a restart, which reloads rank 0: the second load of the run.
		Over (3);
		Assert.Equal ("重玩", Play.Text ("nextOrRestar"));
		Play.Key (KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (2);
		Assert.Equal ((2, 0), (Loads ("Race"), Global.rankIndex));
		Play.Wait (4.2f);
		// First place goes on to rank 1, a third load, whose start lies more than 100 along z.
		Over (0);
		Play.Key (KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (6.2f);
		Assert.Equal ((3, 1), (Loads ("Race"), Global.rankIndex));
		Assert.True (Play.Role.transform.position.z > 100);
		Over (0);
		Play.Key (KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (2);
		Assert.Equal ("MainMenu", Host.Scene);

		// Owning cars 2 to 7, second place shows the next-level label, yet the same keys load no
		// race and keep the game-over screen, where BuyCar grants car8.
		Play.Race ();
		for (int i = 2; i < 8; i++) PlayerPrefs.SetInt ("car" + i, 1);
		Over (1);
		Assert.Equal ("下一关", Play.Text ("nextOrRestar"));
		Play.Key (KeyCode.RightArrow, KeyCode.Return);
		Play.Wait (2);
		Assert.Equal (1, Loads ("Race"));
		Assert.True (Play.Find ("gameOverUI"));
		Play.Find<GameOver> ("gameOverUI").BuyCar ();
		Assert.Equal (1, PlayerPrefs.GetInt ("car8"));
		Assert.Contains (Global.ownCarList, c => c[0] == 7);
	}

	[Fact]
	public void CarRevise () {
		Play.Race ();
		Car role = Play.Role;
		// At offsetX 7.1 the speed passes 45 within 0.5 s. At -7.3 it falls by more than 20 within
		// 1 s and stays at most 0.75 of speed_max.
		role.offsetX = 7.1f;
		Play.Wait (0.5f);
		int speed = Speed;
		Assert.True (speed > 45);
		role.offsetX = -7.3f;
		Play.Wait (1);
		Assert.True (Speed < speed - 20);
		Assert.InRange (role.speed, 1, 0.75f * role.speed_max);
		role.offsetX = 0;
		// Passing the first waypoint's distance by 0.5 moves currentWaypoint to 1 and lastDis to
		// that distance. The car is then placed at x 100 and z = position - 60.
		role.position = GameManager.distances[0] + 0.5f;
		Host.Frame ();
		Assert.Equal ((1, GameManager.distances[0]), (role.currentWaypoint, role.lastDis));
		Assert.Equal (100, role.transform.position.x, 0.01f);
		Assert.Equal (-60 + role.position, role.transform.position.z, 0.01f);
		// From waypoint 5, passing distances[5] wraps to waypoint 0 and counts a round, and the
		// label shows round 2.
		role.setCurrentPoint (5);
		role.position = GameManager.distances[5] + 0.5f;
		Play.Wait (0.1f);
		Assert.Equal ((0, 1), (role.currentWaypoint, role.roundCount));
		Assert.Equal ("2", Play.Text ("round"));
	}

	[Fact]
	public void CarHitCar () {
		Play.Race ();
		Car role = Play.Role, other = GameManager.cars[1];
		// The player moves one frame more before it sees the other's new place.
		other.position = role.position + 3 + role.speed / 30;
		other.offsetX = role.offsetX + 0.5f;
		other.speed = role.speed;
		Host.Frame ();
		// On the next frame the player stops Car.LONG + 0.1 behind the other's distance. Its
		// speed, after this frame's a/30 of acceleration, is cut to a third.
		float speed = role.speed, ahead = other.distance;
		Host.Frame ();
		Assert.Equal (ahead - Car.LONG - 0.1f, role.lastDis + role.position, 3);
		Assert.Equal ((speed + role.a / 30) / 3, role.speed, 3);

		Play.Wait (0.5f);
		// With a car 1.5 to its left, the player's offset holds without input. One frame of Left
		// leaves it 2 to 2.1 to the right of that car.
		other.position = role.position + 1 + role.speed / 30;
		other.offsetX = role.offsetX - 1.5f;
		other.speed = role.speed;
		Host.Frame ();
		float offset = role.offsetX;
		Host.Frame ();
		Assert.Equal (offset, role.offsetX);
		Host.Hold (KeyCode.LeftArrow, 1 / 30f);
		Assert.InRange (role.offsetX - other.offsetX, 2f, 2.1f);
	}

	[Fact]
	public void CpuSpeedDraws () {
		Play.Race ();
		// A slow player, far behind, then far ahead of every rival: each redraws in 5 or 6 s.
		Play.Role.speedMax_src = 20;
		Play.Role.lastDis = -1000;
		Play.Wait (6.5f);
		// Far behind, the rivals draw from 54 (60 × 0.9) to 60; far ahead, from 60 to 66.
		Assert.All (GameManager.cars.Skip (1), c => Assert.InRange (c.speedMax_src, 60 * 0.9f, 60));
		Play.Role.lastDis = 2000;
		Play.Wait (6.5f);
		Assert.All (GameManager.cars.Skip (1), c => Assert.InRange (c.speedMax_src, 60, 60 * 1.1f));
	}
}
