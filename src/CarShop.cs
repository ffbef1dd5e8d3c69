/*
 * Runs the car showroom. Awake builds one hidden model per prefab and wires the click and remote
 * handlers. The arrows step index with wrap-around and start the turntable animation, while
 * changeCar swaps the displayed model and resetCar fills the labels. Ownership lives in
 * PlayerPrefs keys "car1" to "car8" for indices 0 to 7. The buy button either selects an owned car
 * and returns to CarPort, or starts a purchase whose id BuyCar maps back to the cars it unlocks.
 */
using UnityEngine;

public class CarShop : MonoBehaviour {

	public GameObject backButtton;
	public GameObject booth;
	public GameObject arrow_left;
	public GameObject arrow_right;
	public GameObject buyCar;
	public GameObject taizi;
	private int index;
	
	public GameObject[] carsPrefab;
	private GameObject[] cars;

	//车的信息
    public UILabel carInfo;
    public UISprite icon;
    public UISprite type;
    public UISprite costIcon;
    public UILabel carName;
    public UILabel level;
    public UILabel cost;
    public UILabel curSpeed;
    public UILabel maxSpeed;
    public UILabel curA;
    public UILabel maxA;
    public UILabel curCtrl;
    public UILabel maxCtrl;

	private float showTime;

	void Awake () {
		UIEventListener.Get (backButtton).onClick = backButtonClick;
		UIEventListener.Get (arrow_left).onClick = leftButtonPress;
		UIEventListener.Get (arrow_right).onClick = rightButtonPress;
		UIEventListener.Get (buyCar).onClick = buyButtonClick;

		cars = new GameObject[carsPrefab.Length];
		for(int i = 0; i < carsPrefab.Length; i ++)
		{
			// changeCar reuses these instances, so each car exists once and is only toggled and
			// reparented.
			cars[i] = Instantiate(carsPrefab[i]);
			cars[i].SetActive(false);
			cars[i].name = carsPrefab[i].name;
		}

		ITVCtrl ctrl = GameObject.Find("itv").GetComponentInChildren<ITVCtrl>();
        ctrl.setPressHandle(press);
	}

	/// <summary>
	/// Remote keys 0 to 3 map to back, left, right and buy.
	/// </summary>
	public void press(int index) {
		switch (index) {
		case 0:
			backButtonClick(null);
			break;
		case 1:
			leftButtonPress(null);
			break;
		case 2:
			rightButtonPress(null);
			break;
		case 3:
			buyButtonClick(null);
			break;				
		}		
	}

	void Start () {
		index = Global.curCarIndex;
		changeCar ();
	}
	

	void Update () {
		float maxShowTime = .5f;
		// Counts up to 0.5 seconds since resetCarParam last set it to zero.
		showTime = Mathf.Min (showTime + Time.deltaTime, maxShowTime);
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Menu) || Input.GetMouseButtonDown(1)) {
			// This is ignored while a popup is open, so the back key closes the popup rather than
			// the showroom.
			if(!Global.popupIsOpenning) {
				backButtonClick(null);
			}
		}
	}

	private void buyButtonClick(GameObject button) {
		// index is zero-based but the keys start at 1, e.g. index 7 reads "car8".
		if (PlayerPrefs.GetInt ("car" + (index + 1)) != 0) {
			Global.curCarIndex = index;
			PlayerPrefs.SetInt ("curCarIndex", Global.curCarIndex);
			Global.setRank ("CarPort");
		} else {
			// Id 3 unlocks index 7, id 4 unlocks index 1, and id 5 unlocks the bundle of indices 2
			// to 6; index 0 has no case, so nothing happens for it.
			switch (index) {
			case 7:
				PurchaseManager.Instance.Purchase (3, BuyCar);
				break;
			case 1:
				PurchaseManager.Instance.Purchase (4, BuyCar);
				break;
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				PurchaseManager.Instance.Purchase (5, BuyCar);
				break;
			}
		}
	}

	public void BuyCar ()
	{
		// Branches on the id of the completed purchase, not on index, so a gift bundle bought from
		// the arrows also lands here.
		switch (PurchaseManager.purchaseId) {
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

		// The showroom car becomes current even after a bundle purchase, then the scene returns to
		// CarPort.
		Global.curCarIndex = index;
		PlayerPrefs.SetInt ("curCarIndex", Global.curCarIndex);
		Global.setRank ("CarPort");
	}

	bool hasCar(int index) {
		foreach (int[] info in Global.ownCarList) {
			if (info [0] == index) {
				return true;
			}
		}
		return false;
	}

	private void leftButtonPress(GameObject button) {
		// Steps are blocked while the turntable plays, so one press moves exactly one car.
		if (taizi.GetComponent<Animation> ().isPlaying) {
			return;
		}
		index -= 1;
		if (index < 0) {
			index = Global.carInfos.Length - 1;
		}

        //gift
        if (PlayerPrefs.GetInt("car" + (index + 1)) == 0)
        {
            // Landing on unowned index 7 offers gift id 3, and landing on unowned index 6 offers
            // the bundle id 5.
            if(index == 6 || index == 7) {
                GiftPanel.OpenGiftPanel(index == 7 ? 3:5, BuyCar, null);
            }
        }

        // index changes here, but the model and labels change only when changeCar runs.
        taizi.GetComponent<Animation>().Play();
	}

	private void rightButtonPress(GameObject button) {
		if (taizi.GetComponent<Animation> ().isPlaying) {
			return;
		}
		index += 1;
		if (index > Global.carInfos.Length - 1) {
			index = 0;
		}

        //gift
        if (PlayerPrefs.GetInt("car" + (index + 1)) == 0)
        {
            if (index == 6 || index == 7)
            {
                GiftPanel.OpenGiftPanel(index == 7 ? 3:5, BuyCar, null);
            }
        }

        taizi.GetComponent<Animation>().Play();
	}

	private void backButtonClick(GameObject button) {
		Global.setRank ("CarPort");
	}

	public void changeCar(){
		// Only child 0 is detached, so the booth must hold at most one car; it is hidden and
		// unparented, not destroyed, so it can be reused.
		if (booth.transform.childCount > 0) {
			booth.transform.GetChild(0).gameObject.SetActive(false);
			booth.transform.GetChild(0).parent = null;
		}

		GameObject car = cars[index];
		car.transform.parent = booth.transform;
		car.transform.localPosition = Vector3.zero;
		car.SetActive (true);
		resetCar (index, 1);
	}

	private void showLock()
	{

	}

	public void show(){
	}

	/// <summary>
	/// Indexed by car index, so it must be as long as Global.carInfos.
	/// </summary>
	string[] carNameList = new string[] { "兰博基尼-蝙蝠", "野马-GT", "道奇-挑战者", "克尔维特-Z06", "雪铁龙-GT", "悍马-H2", "法拉利-488", "兰博基尼-雷文顿"};

    public GameObject btnLabel1;
    public GameObject btnLabel2;
    public GameObject btnLabel3;
    public GameObject btnLabel4;

	/// <summary>
	/// lev is truncated to an int for the stat lookups.
	/// </summary>
	public void resetCar (int i, float lev) {
        Global.CarInfo info = Global.carInfos[i];
        
        carName.text = carNameList[i];
		icon.spriteName = info.level;
		type.spriteName = "ct0" + info.type;
        carInfo.text = info.info;

        resetCarParam(i, info, (int)lev);
	}

	public void resetCarParam (int i, Global.CarInfo info, int lev) {
		
        // Button 1 shows for owned cars and always for the first car. Unowned cars get button 2
        // (index 1, id 4), button 3 (index 7, id 3) or button 4 (the bundle), matching
        // buyButtonClick.
        if(i + 1 == 2)
        {
            btnLabel1.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) != 0);
            btnLabel2.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) == 0);
            btnLabel3.SetActive(false);
            btnLabel4.SetActive(false);
        }
        else if (i + 1 == 8)
        {
            btnLabel1.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) != 0);
            btnLabel2.SetActive(false);
            btnLabel3.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) == 0);
            btnLabel4.SetActive(false);
        }
        else if(i + 1 == 1)
        {
            btnLabel1.SetActive(true);
            btnLabel2.SetActive(false);
            btnLabel3.SetActive(false);
            btnLabel4.SetActive(false);
        }
        else
        {
            btnLabel1.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) != 0);
            btnLabel2.SetActive(false);
            btnLabel3.SetActive(false);
            btnLabel4.SetActive(PlayerPrefs.GetInt("car" + (i + 1)) == 0);
        }

        // Each stat shows its current value with a slash, with the maximum in a separate label.
        curSpeed.text = info.getCurSpeed(lev) + "/";
        maxSpeed.text = string.Empty + info.getSpeedMax();
        curA.text = info.getCurA(lev) + "/";
        maxA.text = string.Empty + info.getAMax();
        curCtrl.text = info.getCurCtrl(lev) + "/";
        maxCtrl.text = string.Empty + info.getCtrlMax();
		showTime = 0;
	}
}
