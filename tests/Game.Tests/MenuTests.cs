/*
 * Drives the menus from fresh runs: the logos and loading, the main menu, the carport and its
 * popups, nitro and gift purchases, the car shop and the map choice. Each test starts its own run
 * through Play.Start, Play.Menu or Play.CarPort, which reset the game's statics and save folder.
 * It then presses keys one frame each and reads labels, PlayerPrefs, Global fields and the game's
 * log. Unless PurchaseManager.Instance.answersPaid is set, an offer only logs "purchase N not
 * paid" and grants nothing. A new run on Play.Save reopens the same save, which is how persistence
 * is checked.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	/// <summary>
	/// The remote's keys: Left and Right move the focus, Enter presses the focused button and
	/// Escape is the back key.
	/// </summary>
	const KeyCode Left = KeyCode.LeftArrow, Right = KeyCode.RightArrow, Enter = KeyCode.Return, Back = KeyCode.Escape;

	/// <summary>
	/// From the main menu, Enter reaches the carport after about 2 s of loading. Unlike
	/// Play.CarPort, this leaves the rookie popup open for the test to handle.
	/// </summary>
	static void EnterCarPort () {
		Play.Key (Enter);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
	}

	/// <summary>
	/// Marks cars first to last as owned through their "car" + number keys, with both ends
	/// included. Own (2, 8) covers every car but the first, which the car shop already offers to
	/// select.
	/// </summary>
	static void Own (int first, int last) {
		for (int i = first; i <= last; i++) PlayerPrefs.SetInt ("car" + i, 1);
	}

	/// <summary>
	/// Play.Start gives each run a clone of Global.maps, so this fill lasts only for the current
	/// run unless the game saves it.
	/// </summary>
	static void OwnAll () {
		Own (2, 8);
		System.Array.Fill (Global.maps, 1);
	}

	/// <summary>
	/// The ITVCtrl under the named object; its index is the button that has the remote's focus.
	/// </summary>
	static ITVCtrl Focus (string name) => Play.Find (name).GetComponentInChildren<ITVCtrl> ();

	/// <summary>
	/// The car shop shows one of four button labels for the current car. This gives the text of the
	/// first one present, or null when none is.
	/// </summary>
	static string Button () {
		for (int i = 1; i <= 4; i++)
			if (Play.Find ("btnLabel" + i)) return Play.Text ("btnLabel" + i);
		return null;
	}

	/// <summary>
	/// The game writes one line per event to Play.Log, and this gives the last one, for example
	/// "purchase 6 not paid".
	/// </summary>
	static string LastLog () {
		string[] lines = Play.Log.ToString ().Trim ().Split ('\n');
		return lines[lines.Length - 1].Trim ();
	}

	/// <summary>
	/// The first logo shows on a white camera background and the next on black about 2 s later, by
	/// which time the game data (8 cars) is loaded. Loading shows a partly filled slider and gives
	/// way to the main menu about 5.2 s after start.
	/// </summary>
	[Fact]
	public void StartShowsLogosThenLoadsIntoMainMenu () {
		Play.Start ();
		Assert.Equal (Color.white, Play.Find<Camera> ("Camera").backgroundColor);
		Play.Wait (2.1f);
		Assert.Equal (Color.black, Play.Find<Camera> ("Camera").backgroundColor);
		Assert.NotEmpty (Global.rankInfos);
		Assert.Equal (8, Global.carInfos.Length);
		Assert.NotEmpty (Global.driverInfos);
		Play.Wait (2.1f);
		Assert.Equal ("Loading", Host.Scene);
		Assert.InRange (Play.Find<UISlider> ("slider").value, 0.01f, 0.5f);
		Play.Wait (1);
		Assert.Equal ("MainMenu", Host.Scene);
	}

	[Fact]
	public void MainMenuGrantsNitroOncePlaysMusicOpensCarPortAndQuits () {
		// The first visit to the main menu grants 5 of the first nitro and 2 of the second.
		Play.Menu ();
		Assert.Equal (5, PlayerPrefs.GetInt ("nos1"));
		Assert.Equal (2, PlayerPrefs.GetInt ("nos2"));
		AudioSource music = Play.Find<AudioSource> ("Global");
		Assert.True (music.isPlaying);
		Assert.Equal ("Celebration", music.clip.name);
		// Changes the count and the money and saves them. A new run on the same folder must then
		// keep nos1 at 1, which shows the grant happens once per save.
		PlayerPrefs.SetInt ("nos1", 1);
		Global.money = 1234;
		Global.save ("race_car");
		// Right, like Enter, leads from the main menu to the carport.
		Play.Key (Right);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
		Play.Start (Play.Save);
		// Set after Play.Start resets the statics and before the main menu starts its music; with
		// sound off the music source gets no clip.
		Global.soundOpen = false;
		Play.Wait (6);
		Assert.Equal ("MainMenu", Host.Scene);
		Assert.Null (Play.Find<AudioSource> ("Global").clip);
		Assert.Equal (1, PlayerPrefs.GetInt ("nos1"));
		Assert.Equal (1234, Global.money);
		Play.Key (Back);
		Assert.True (Host.Quit);
	}

	[Fact]
	public void CarPortGivesRookieGiftSellsNitroAndShowsMapChoice () {
		Play.Menu ();
		EnterCarPort ();
		Assert.NotNull (Play.Find ("RookiePopupPanel"));
		// Accepting the rookie gift adds 888 coins and 5 of each nitro: 5 + 5 gives x10 and 2 + 5
		// gives x7.
		Play.Key (Enter);
		Assert.Null (Play.Find ("RookiePopupPanel"));
		Assert.Equal ("888", Play.Text ("coin"));
		Assert.Equal ("x10", Play.Text ("nos1num"));
		Assert.Equal ("x7", Play.Text ("nos2num"));
		Assert.Equal (1, PlayerPrefs.GetInt ("rookie"));
		// Three steps right reach the first nitro, which costs 500: 888 - 500 = 388, and the saved
		// count rises to 11.
		Play.Key (Right, Right, Right, Enter);
		Assert.Equal ("388", Play.Text ("coin"));
		Assert.Equal ("x11", Play.Text ("nos1num"));
		Assert.Equal (11, PlayerPrefs.GetInt ("nos1"));
		// The second nitro costs 1000, more than the 388 left, so a coin offer opens instead.
		Play.Key (Right, Enter);
		Assert.NotNull (Play.Find ("CoinPopupPanel"));
		// Back closes the offer. Two more steps reach the map choice button, which replaces the
		// carport UI.
		Play.Key (Back, Right, Right, Enter);
		Assert.NotNull (Play.Find ("chooseMapUI"));
		Assert.Null (Play.Find ("carportUI"));
	}

	[Fact]
	public void ExitPopupClosesOffersAllCarsOrQuits () {
		Play.CarPort ();
		Play.Key (Back);
		Play.Wait (0.1f);
		Assert.Matches ("^09:5[0-9]:[0-9]{3}$", Play.Text ("time"));
		// Left and Enter close the exit popup without quitting.
		Play.Key (Left, Enter);
		Assert.Null (Play.Find ("ExitPopupPanel"));
		// While some car is not owned, confirming the exit first offers all cars. That offer goes
		// unpaid and grants nothing, and only a second confirm quits.
		Play.Key (Back, Right, Enter);
		Assert.Null (Play.Find ("ExitPopupPanel"));
		Assert.NotNull (Play.Find ("BuyAllCarsPopupPanel"));
		Play.Key (Enter);
		Assert.Equal ("purchase 6 not paid", LastLog ());
		Assert.Equal (0, PlayerPrefs.GetInt ("car2"));
		Play.Key (Left, Enter);
		Assert.Null (Play.Find ("BuyAllCarsPopupPanel"));
		Play.Key (Back, Right, Enter, Right, Enter);
		Assert.True (Host.Quit);
		// With cars 2 to 8 owned there is nothing to offer, so the same keys quit at once.
		Play.CarPort ();
		Own (2, 8);
		Play.Key (Back, Right, Enter);
		Assert.True (Host.Quit);
	}

	[Fact]
	public void CarShopTurnsThroughCarsSelectsOwnedAndOffersLocked () {
		Play.CarPort ();
		PlayerPrefs.SetInt ("car3", 1);
		// With car3 owned, the third carport button opens the car shop on the first car.
		Play.Key (Right, Right, Enter);
		Play.Wait (2);
		Assert.Equal ("CarShop", Host.Scene);
		Assert.Equal ("兰博基尼-蝙蝠", Play.Text ("carName"));
		Play.Key (Right, Enter);
		Assert.NotNull (Play.Find ("GiftPanel"));
		Play.Key (Back);
		Play.Wait (0.6f);
		Assert.Equal ("兰博基尼-雷文顿", Play.Text ("carName"));
		Play.Key (Right);
		string cars = "";
		// Presses the focused button eight times, one turn through all the cars. A gift panel met
		// on the way is accepted and closed, and its unpaid purchase is written before that car's
		// entry. Each entry is name, top speed and button: speeds run from 72 up by 2 a car to 86;
		// owned cars 1 and 3 show select.
		for (int i = 0; i < 8; i++) {
			Play.Key (Enter);
			if (Play.Find ("GiftPanel")) {
				Play.Key (Enter, Back);
				cars += LastLog () + " ";
			}
			Play.Wait (0.6f);
			cars += Play.Text ("carName") + " " + Play.Text ("curSpeed") + Button () + ",";
		}
		Assert.Equal ("兰博基尼-蝙蝠 72/select,野马-GT 74/buy car2,道奇-挑战者 76/select,克尔维特-Z06 78/buy pack,雪铁龙-GT 80/buy pack,"
			+ "悍马-H2 82/buy pack,purchase 5 not paid 法拉利-488 84/buy pack,purchase 3 not paid 兰博基尼-雷文顿 86/buy car8,", cars);
		Play.Key (Enter);
		Play.Wait (0.6f);
		Play.Key (Enter);
		Play.Wait (0.6f);
		// Two more turns reach the second car; its buy button logs purchase 4 and grants nothing.
		Play.Key (Right, Enter);
		Assert.Equal ("purchase 4 not paid", LastLog ());
		// The owned third car is selected, which returns to the carport and saves 2, its index
		// from zero, as the current car.
		Play.Key (Left, Enter);
		Play.Wait (0.6f);
		Play.Key (Right, Enter);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
		Assert.Equal (2, PlayerPrefs.GetInt ("curCarIndex"));
		Play.Key (Back, Right, Right, Enter);
		Play.Wait (2);
		Play.Key (Back);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
	}

	[Fact]
	public void MapChoiceStartsUnlockedRankOnly () {
		Play.CarPort ();
		// Left from the first carport button wraps to the map choice. The second rank is locked on
		// a new save, so choosing it loads no race, while rank 0 starts one.
		Play.Key (Left, Enter, Right, Enter);
		Play.Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
		Play.Key (Left, Enter);
		Play.Wait (2);
		Assert.Equal ("Race", Host.Scene);
		Assert.Equal (0, Global.rankIndex);
	}

	[Fact]
	public void RemoteFocusWrapsSkipsAndPressesLastController () {
		Play.Menu ();
		OwnAll ();
		EnterCarPort ();
		// Both panels have a controller, but keys move only the popup's, so the carport stays at
		// 0.
		ITVCtrl popup = Focus ("RookiePopupPanel"), carport = Focus ("carport");
		Play.Key (Right);
		Assert.Equal ((1, 0), (popup.index, carport.index));
		Play.Key (Right, Left);
		Assert.Equal ((1, 0), (popup.index, carport.index));
		// KeypadEnter presses the popup's second button, which closes it without the gift, so the
		// coins stay at 0.
		Play.Key (KeyCode.KeypadEnter);
		Assert.Null (Play.Find ("RookiePopupPanel"));
		Assert.Equal ("0", Play.Text ("coin"));
		// With everything owned, the carport skips buttons 1, 3 and 5 and wraps at both ends.
		// Right from 0 gives 2, Left gives 0, then 6 and 4, and Right gives 6 and then wraps to 0.
		int[] seen = new int[6];
		KeyCode[] keys = { Right, Left, Left, Left, Right, Right };
		for (int i = 0; i < 6; i++) {
			Play.Key (keys[i]);
			seen[i] = carport.index;
		}
		Assert.Equal (new[] { 2, 0, 6, 4, 6, 0 }, seen);
		Play.Key (Right);
		// Skipping the focused button moves the focus back to the previous unskipped one,
		// wrapping: 2 goes to 0, then 0 goes to 6.
		carport.setSkip (2, true);
		Assert.Equal (0, carport.index);
		carport.setSkip (0, true);
		Assert.Equal (6, carport.index);
		// A click followed by a frame presses the focused button, 6, which opens the map choice.
		Host.Click (0);
		Host.Frame ();
		Assert.NotNull (Play.Find ("chooseMapUI"));
		Play.Key (Back);
		Assert.NotNull (Play.Find ("ExitPopupPanel"));
		Play.Key ((KeyCode)10);
		Play.Wait (0.2f);
		Assert.Null (Play.Find ("ExitPopupPanel"));
		Assert.Equal ("CarPort", Host.Scene);
	}

	[Fact]
	public void GiftSlotsShowTwoDifferentOffersOneOrNone () {
		Play.CarPort ();
		// The gift slots are one and five steps right of the first button. With Random seeded by
		// Play.Start, each logs an offer from purchases 2 to 5, and the two differ.
		Play.Key (Right, Enter);
		string first = LastLog ();
		Play.Key (Right, Right, Right, Right, Enter);
		Assert.Matches ("^purchase [2-5] not paid$", first);
		Assert.Matches ("^purchase [2-5] not paid$", LastLog ());
		Assert.NotEqual (first, LastLog ());
		// With only car5 missing and the rookie gift already taken, the gift panel opens on entry,
		// the single slot offers purchase 5, and the second slot is gone.
		Play.Menu ();
		OwnAll ();
		PlayerPrefs.SetInt ("car5", 0);
		PlayerPrefs.SetInt ("rookie", 1);
		EnterCarPort ();
		Assert.NotNull (Play.Find ("GiftPanel"));
		Play.Key (Back, Right, Enter);
		Assert.Equal ("purchase 5 not paid", LastLog ());
		Assert.Null (Play.Find ("gift2"));
		// With everything owned, neither the panel nor any slot appears.
		Play.Menu ();
		OwnAll ();
		PlayerPrefs.SetInt ("rookie", 1);
		EnterCarPort ();
		Assert.Null (Play.Find ("GiftPanel"));
		Assert.Null (Play.Find ("gift1"));
		Assert.Null (Play.Find ("gift2"));
	}

	[Fact]
	public void PaidGiftSlotsGrantTheirContent () {
		Play.Menu ();
		Own (2, 7);
		// Paid purchases let the keys accept the rookie gift and then buy both slots. With cars 2
		// to 7 owned, this grants car8 (index 7 in ownCarList) and unlocks rank 1.
		PurchaseManager.Instance.answersPaid = true;
		EnterCarPort ();
		Play.Key (Enter, Right, Enter, Right, Right, Right, Right, Enter);
		Assert.Equal (1, PlayerPrefs.GetInt ("car8"));
		Assert.Contains (Global.ownCarList, car => car[0] == 7);
		Assert.False (Global.isRankLocked (1));
		Play.CarPort (Play.Save);
		Assert.Equal (1, Global.maps[1]);
	}

	[Fact]
	public void RookieGiftIsOfferedUntilReceivedThenNeverAgain () {
		Play.Menu ();
		EnterCarPort ();
		// Back declines the gift without recording it, so the next run offers it again. After
		// Enter, the next run shows the gift panel instead and keeps 888 coins and x10.
		Play.Key (Back);
		Assert.Null (Play.Find ("RookiePopupPanel"));
		Assert.Equal ("0", Play.Text ("coin"));
		Play.Menu (Play.Save);
		EnterCarPort ();
		Assert.NotNull (Play.Find ("RookiePopupPanel"));
		Play.Key (Enter);
		Play.Menu (Play.Save);
		EnterCarPort ();
		Assert.Null (Play.Find ("RookiePopupPanel"));
		Assert.NotNull (Play.Find ("GiftPanel"));
		Assert.Equal (888, Global.money);
		Assert.Equal ("x10", Play.Text ("nos1num"));
	}

	[Fact]
	public void NitroCostsExactPriceAndUnpaidCoinOfferGrantsNothing () {
		Play.CarPort ();
		// 1500 pays the first nitro at 500 and then the second at 1000 exactly, which leaves 0
		// coins with x11 and x8.
		Global.money = 1500;
		Play.Key (Right, Right, Right, Enter);
		Assert.Equal ("1000", Play.Text ("coin"));
		Assert.Equal ("x11", Play.Text ("nos1num"));
		Play.Key (Right, Enter);
		Assert.Equal ("0", Play.Text ("coin"));
		Assert.Equal ("x8", Play.Text ("nos2num"));
		// At 0 coins the first nitro opens the coin offer; its unpaid purchase 7 changes neither
		// the money nor the nitro.
		Play.Key (Left, Enter);
		Assert.NotNull (Play.Find ("CoinPopupPanel"));
		Play.Key (Enter);
		Assert.Equal ("purchase 7 not paid", LastLog ());
		Assert.Equal (0, Global.money);
		Assert.Equal (11, PlayerPrefs.GetInt ("nos1"));
		// Back closes only the coin offer and opens no exit popup behind it.
		Play.Key (Back);
		Assert.Null (Play.Find ("CoinPopupPanel"));
		Assert.Null (Play.Find ("ExitPopupPanel"));
		Play.Menu (Play.Save);
		Assert.Equal (0, Global.money);
		Assert.Equal (8, PlayerPrefs.GetInt ("nos2"));
	}

	[Fact]
	public void ExitPopupShowsTimeAsMinutesSecondsMilliseconds () {
		Play.CarPort ();
		Play.Key (Back);
		// Global.curTime in seconds shows as zero-padded minutes, seconds and milliseconds: 75.5
		// gives 1, 15 and 500. The value 599.9667 gives 966, so parts of a millisecond are
		// dropped, not rounded. One frame redraws the label.
		foreach (var (time, text) in new[] { (75.5f, "01:15:500"), (60f, "01:00:000"), (600f, "10:00:000"), (5.05f, "00:05:050"), (0.25f, "00:00:250"), (599.9667f, "09:59:966") }) {
			Global.curTime = time;
			Host.Frame ();
			Assert.Equal (text, Play.Text ("time"));
		}
	}
}
