/*
 * Runs the garage hub. Awake works out which gift offers are still useful as purchase ids 2 to 5,
 * shows the first-run reward or one random gift popup, and fills up to two gift slots. Buttons and
 * remote presses route to the shop, NOS purchases, gifts, the exit popup and the map picker. Money
 * and NOS counts live in Global and PlayerPrefs and are saved after each change. BuyCar applies
 * whichever purchase id just completed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarportMain : CarportShow
{
	#region Property

	public GameObject backButtton;
	public GameObject okButton;
	public GameObject buyButton;

	public GameObject carportUI;
	public GameObject upgradeUI;
	public GameObject driverUI;
	public GameObject chooseMapUI;

	public UILabel coin;
	public UILabel nos1num;
	public UILabel nos2num;

	public GameObject gift1;
	public GameObject gift2;

	public UITexture giftBg1;
	public UITexture giftBg2;
	public Texture2D[] giftBgs;

	private int curGiftIndex1;
	private int curGiftIndex2;

	private List<int> giftIndex = new List<int> ();

	private ITVCtrl ctrl;

	#endregion

	#region Awake Start Update

	void Awake ()
	{
		UIEventListener.Get (backButtton).onClick = backButtonClick;
		UIEventListener.Get (okButton).onClick = okButtonClick;
		UIEventListener.Get (buyButton).onClick = buyButtonPress;
		
		ctrl = gameObject.GetComponentInChildren<ITVCtrl> ();
		ctrl.setPressHandle (press);
		// Inactive children are included because the map picker may be inactive at this point.
		chooseMapUI.GetComponentInChildren<ITVCtrl> (true).setPressHandle (chooseMap);

		giftIndex.Clear ();
		// Id 2 unlocks ranks and is offered while map 15 is still below 1. Id 3 is car8, id 4 is
		// car2, and id 5 covers any missing car among car3 to car7.
		if (Global.maps [15] < 1) {
			giftIndex.Add (2);
		}
		if (PlayerPrefs.GetInt ("car8") == 0) {
			giftIndex.Add (3);
		}
		if (PlayerPrefs.GetInt ("car2") == 0) {
			giftIndex.Add (4);
		}
		if (PlayerPrefs.GetInt ("car3") == 0 || 
			PlayerPrefs.GetInt ("car4") == 0 || 
			PlayerPrefs.GetInt ("car5") == 0 || 
			PlayerPrefs.GetInt ("car6") == 0 || 
			PlayerPrefs.GetInt ("car7") == 0) {
			giftIndex.Add (5);
		}

		// A first run shows only the rookie reward; the random gift popup waits for later visits.
		if (PlayerPrefs.GetInt ("rookie") == 0) {
			OpenRookiePopup ();
		} else {
			if (giftIndex.Count >= 1) {
				GiftPanel.OpenGiftPanel (
					giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)],
					BuyCar,
					null);
			}
		}

		if (giftIndex.Count >= 2) {
			curGiftIndex1 = giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)];
			// Removing the first pick keeps slot 2 distinct; e.g. {3,5} picks 5, which leaves 3,
			// and the slots show giftBgs[3] and giftBgs[1].
			giftIndex.Remove (curGiftIndex1);
			curGiftIndex2 = giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)];
			// giftBgs is indexed by id minus 2, so it needs an entry for each id from 2 to 5.
			giftBg1.mainTexture = giftBgs [curGiftIndex1 - 2];
			giftBg2.mainTexture = giftBgs [curGiftIndex2 - 2];
		} else if (giftIndex.Count == 1) {
			curGiftIndex1 = giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)];
			giftBg1.mainTexture = giftBgs [curGiftIndex1 - 2];
			gift2.SetActive (false);
			// Remote keys 1 and 5 open slots 1 and 2, so a hidden slot is skipped.
			ctrl.setSkip (5, true);
		} else {
			gift1.SetActive (false);
			gift2.SetActive (false);
			ctrl.setSkip (1, true);
			ctrl.setSkip (5, true);
		}


		coin.text = Global.money.ToString ();
		nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
		nos2num.text = "x" + PlayerPrefs.GetInt ("nos2");
	}

	public void press (int index)
	{
		// Key 0 is back, 1 is gift slot 1, 2 is the shop, 3 and 4 are NOS, 5 is gift slot 2, and 6
		// is the map picker.
		switch (index) {
		case 0:
			backButtonClick (null);
			break;
		case 1:
			OpenGift1 ();
			break;
		case 2:
			buyButtonPress (null);
			break;
		case 3:
			BuyNOS1 ();
			break;
		case 4:
			BuyNOS2 ();
			break;
		case 5:
			OpenGift2 ();
			break;
		case 6:
			okButtonClick (null);
			break;		
		}
	}

	/// <summary>
	/// Index i on chooseMapUI starts rank i, as GameOver.next_click does; a locked rank does nothing.
	/// </summary>
	private void chooseMap (int index)
	{
		if (!Global.isRankLocked (index)) {
			Global.rankIndex = index;
			Global.pathIndex = Global.rankInfos [index].pathIndex;
			Global.setRank (Global.rankInfos [index].sceneName);
		}
	}

	void Start ()
	{
		show (null);
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Menu) || Input.GetMouseButtonDown(1)) {
			if (!Global.popupIsOpenning) {
				backButtonClick (null);
			}
		}
		// Polls a Global flag so that a NOS count changed elsewhere reaches the label.
		UpdateNos1Count ();
	}

	#endregion

	#region UI function

	private void OpenGift1 ()
	{
		PurchaseManager.Instance.Purchase (curGiftIndex1, BuyCar);
	}

	private void OpenGift2 ()
	{
		PurchaseManager.Instance.Purchase (curGiftIndex2, BuyCar);
	}

	public void OpenRookiePopup ()
	{
		// Checked again because the method is public; setting rookie to 1 in the reward callback
		// stops later offers.
		if (PlayerPrefs.GetInt ("rookie") == 0) {
			RookiePopupPanel.OpenRookiePopupPanel (delegate {
				Global.money += 888;
				coin.text = Global.money.ToString ();
				Global.save ("race_car");

				int nos1Count = PlayerPrefs.GetInt ("nos1");
				nos1Count += 5;
				PlayerPrefs.SetInt ("nos1", nos1Count);
				nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");

				int nos2Count = PlayerPrefs.GetInt ("nos2");
				nos2Count += 5;
				PlayerPrefs.SetInt ("nos2", nos2Count);
				nos2num.text = "x" + PlayerPrefs.GetInt ("nos2");

				PlayerPrefs.SetInt ("rookie", 1);
			});
		}
	}

	public void BuyCar ()
	{
		// Unlike the showroom version, this changes neither the current car nor the scene, and the
		// gift slots keep their picks.
		switch (PurchaseManager.purchaseId) {
		case 2:
			Global.UnlockAllRank ();
			Global.save ("race_car");
			break;
		case 3:
			PlayerPrefs.SetInt ("car8", 1);
			Global.ownCarList.Add (new int[]{7,1});
			break;
		case 4:
			PlayerPrefs.SetInt ("car2", 1);
			Global.ownCarList.Add (new int[]{1,1});
			break;
		case 5:
			PlayerPrefs.SetInt ("car3", 1);
			Global.ownCarList.Add (new int[]{2,1});
			PlayerPrefs.SetInt ("car4", 1);
			Global.ownCarList.Add (new int[]{3,1});
			PlayerPrefs.SetInt ("car5", 1);
			Global.ownCarList.Add (new int[]{4,1});
			PlayerPrefs.SetInt ("car6", 1);
			Global.ownCarList.Add (new int[]{5,1});
			PlayerPrefs.SetInt ("car7", 1);
			Global.ownCarList.Add (new int[]{6,1});
			break;
		}
	}

	private void BuyNOS1 ()
	{
		// With enough money, 500 buys one NOS1. Otherwise the coin popup is offered, and its
		// reward adds coins but buys nothing.
		if (Global.money >= 500) {
			Global.money -= 500;
			coin.text = Global.money.ToString ();

			int nos1Count = PlayerPrefs.GetInt ("nos1");
			nos1Count += 1;
			PlayerPrefs.SetInt ("nos1", nos1Count);
			nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
			Global.save ("race_car");
		} else {
			CoinPopupPanel.OpenCoinPopupPanel (delegate {
				// Range(1, 101) gives 1 to 100. There is a 30% chance each for 10000-20000,
				// 20001-50000 and 50001-70000, 8% for 70001-90000 and 2% for 90001-100000, then
				// 5000 more is added; e.g. a roll of 95 yields 75001 to 95000.
				int random = UnityEngine.Random.Range (1, 101);
				int coinCount = 0;
				if (random >= 1 && random <= 30) {
					coinCount = UnityEngine.Random.Range (10000, 20001);
				} else if (random >= 31 && random <= 60) {
					coinCount = UnityEngine.Random.Range (20001, 50001);
				} else if (random >= 61 && random <= 90) {
					coinCount = UnityEngine.Random.Range (50001, 70001);
				} else if (random >= 91 && random <= 98) {
					coinCount = UnityEngine.Random.Range (70001, 90001);
				} else {
					coinCount = UnityEngine.Random.Range (90001, 100001);
				}
				Global.money += coinCount + 5000;
				coin.text = Global.money.ToString ();
				Global.save ("race_car");
			});
		}


	}

	private void UpdateNos1Count ()
	{
		if (Global.needUpdateNosCount) {
			Global.needUpdateNosCount = false;
			nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
		}
	}

	private void BuyNOS2 ()
	{
		// Works like BuyNOS1 at 1000 per NOS2, with the same coin table.
		if (Global.money >= 1000) {
			Global.money -= 1000;
			coin.text = Global.money.ToString ();

			int nos2Count = PlayerPrefs.GetInt ("nos2");
			nos2Count += 1;
			PlayerPrefs.SetInt ("nos2", nos2Count);
			nos2num.text = "x" + PlayerPrefs.GetInt ("nos2");
			Global.save ("race_car");
		} else {
			CoinPopupPanel.OpenCoinPopupPanel (delegate {
				int random = UnityEngine.Random.Range (1, 101);
				int coinCount = 0;
				if (random >= 1 && random <= 30) {
					coinCount = UnityEngine.Random.Range (10000, 20001);
				} else if (random >= 31 && random <= 60) {
					coinCount = UnityEngine.Random.Range (20001, 50001);
				} else if (random >= 61 && random <= 90) {
					coinCount = UnityEngine.Random.Range (50001, 70001);
				} else if (random >= 91 && random <= 98) {
					coinCount = UnityEngine.Random.Range (70001, 90001);
				} else {
					coinCount = UnityEngine.Random.Range (90001, 100001);
				}
				Global.money += coinCount + 5000;
				coin.text = Global.money.ToString ();
				Global.save ("race_car");
			});
		}
	}

	private void backButtonClick(GameObject button) {
		// ExitPopupPanel hands this callback to the buy-all popup when cars are missing. It grants
		// each missing car among car2 to car8 at ownCarList index i-1 and pays 8000 per car
		// already owned; e.g. owning only car2 and car8 pays 16000 and grants car3 to car7.
		ExitPopupPanel.OpenExitPopupPanel (delegate {
			int reward = 0;
			for (int i = 2; i <= 8; i++) {
				if (PlayerPrefs.GetInt ("car" + i) == 1) {
					reward += 8000;
				} else {
					PlayerPrefs.SetInt ("car" + i, 1);
					Global.ownCarList.Add(new int[]{i-1,1});
				}
			}
			Global.money += reward;
			coin.text = Global.money.ToString ();
			Global.save ("race_car");
		});
	}
			

	private void okButtonClick(GameObject button) {
		// Swaps the garage panel for the map picker; show swaps them back.
		carportUI.SetActive (false);
		chooseMapUI.SetActive (true);
	}

	private void buyButtonPress(GameObject button) {
		Global.setRank ("CarShop");
	}

	private void upgradeButtonPress(GameObject button) {
		upgradeUI.GetComponent<CarportShow> ().show (this);
	}

	private void driveButtonPress(GameObject button) {
		driverUI.GetComponent<CarportShow> ().show (this);
	}

	#endregion

	public override void show (CarportShow last)
	{
		// Does not call the base show, so lastUI is untouched and no other panel is hidden.
		carportUI.SetActive (true);
		chooseMapUI.SetActive (false);

	}
}
