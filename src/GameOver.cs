/*
 * Drives the result screen shown after a race. Start reads the star level, best-time flag and coin
 * count left in GameManager, and picks the trophy and title sprites. It also picks a random car
 * gift from the cars PlayerPrefs still marks as not owned. Input arrives through an ITVCtrl press
 * index or the back and next buttons. The next button either replays, returns to the main menu
 * after the last rank, or loads the next unlocked rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOver : MonoBehaviour {

	public GameObject button_back;
	public GameObject button_next;
    public UISprite jiangbei;
    public UISprite title;
	public UILabel time;
	public UILabel label_money;
    public UILabel label_eat;
    public UILabel nextOrRestar;
    public UISprite historyIcon;
    public GameObject noBoxText;

    public UITexture giftBg;
    public GameObject buyBtn;

    public Texture2D[] giftBgs;
    /// <summary>
    /// 5 stands for the car3 to car7 set, 4 for car2, 3 for car8, and 0 for no gift left. `BuyCar`
    /// uses the same numbers.
    /// </summary>
    private int curGiftIndex = 0;   //当前该显示的宝箱礼物

    private ITVCtrl ctrl;
    private int level;

    List<int> giftIndex = new List<int>();

    void Awake(){
		UIEventListener.Get (button_back).onClick = back_click;
		UIEventListener.Get (button_next).onClick = next_click;
	}

	public void press(int index){
		//在GameOver界面中，总共有3个button,0,1,2
		switch(index){
			case 0:		//点开宝箱
				OpenGift();
				break;
			case 1:		//点击back按钮
				back_click (null);
				break;
			case 2:		//点击Next 按钮
				next_click (null);
				break;
		}
	}

    // Use this for initialization
    void Start () {
		ctrl = gameObject.GetComponentInChildren<ITVCtrl> ();
		ctrl.setPressHandle (press);
		//计算获奖星级
		level = GameManager.starLevel;

        // Hides the finish marker that `GameUI.ShowFinish` turned on during the last lap.
        GameManager.me.finish[Global.pathIndex].SetActive(false);

        if (level == 0)
        {
            //没得奖
            jiangbei.gameObject.SetActive(false);
            // With 0 stars the next button replays the rank and no gift box or record icon is
            // shown.
            nextOrRestar.text = "重玩";
            noBoxText.SetActive(true);

            historyIcon.gameObject.SetActive(false);
            title.spriteName = "lose";
        }
        else
        {
            //奖状
            jiangbei.gameObject.SetActive(true);
            nextOrRestar.text = "下一关";
            noBoxText.SetActive(false);

            historyIcon.gameObject.SetActive(GameManager.isHistory);
            title.spriteName = "youwin";
            // More stars pick a lower sprite number: 3 stars is "jiangbei0" and 1 star is
            // "jiangbei2".
            switch (level)
            {
                case 1:
                    jiangbei.spriteName = "jiangbei2";
                    break;
                case 2:
                    jiangbei.spriteName = "jiangbei1";
                    break;
                case 3:
                    jiangbei.spriteName = "jiangbei0";
                    break;
                default:
                    break;
            }
        }

        giftIndex.Clear();

        // `PlayerPrefs.GetInt` returns 0 for a missing key, so a car never bought counts as not
        // owned and its gift is a candidate. One candidate is chosen at random with equal odds.
        if (PlayerPrefs.GetInt("car3") == 0 ||
            PlayerPrefs.GetInt("car4") == 0 ||
            PlayerPrefs.GetInt("car5") == 0 ||
            PlayerPrefs.GetInt("car6") == 0 ||
            PlayerPrefs.GetInt("car7") == 0)
        {
            //土豪车
            giftIndex.Add(5);
        }

        if (PlayerPrefs.GetInt("car2") == 0)
        {
            //挖沙大叔
            giftIndex.Add(4);
        }

        if (PlayerPrefs.GetInt("car8") == 0)
        {
            //白色坦克
            giftIndex.Add(3);
        }

        curGiftIndex = giftIndex.Count == 0 ? 0 : giftIndex[Random.Range(0, giftIndex.Count)];

		//初始化宝箱
		giftBg.gameObject.SetActive (false);
        buyBtn.SetActive(false);
        // The gift box and buy button start hidden. Focus is set to index 1 (back), and index 0 is
        // marked as skipped in the controller.
        ctrl.setSkip(0, true);
        ctrl.index = 1;
		ctrl.resetPosition ();

		int minitue, second, mSecond;
		GameUI.formatTime (GameUI.me.role.time, out minitue, out second, out mSecond);
		time.text = minitue.ToString ("00") + ":" + second.ToString ("00") + "." + mSecond.ToString ("00");
		label_money.text = Global.money.ToString ();
        label_eat.text = GameManager.eatCoinNum.ToString();
        title.MakePixelPerfect();
    }

	private void OpenGift(){
    }

    public void BuyCar()
    {
        switch (curGiftIndex)
        {
            case 3:
                {
                    PlayerPrefs.SetInt("car8", 1);
                    // Marks the car as owned in PlayerPrefs and adds it at level 1 as {type,
                    // level}. Gift 5 grants all five cars of its set at once.
                    Global.ownCarList.Add(new int[] { 7, 1 });
                    break;
                }
            case 4:
                {
                    PlayerPrefs.SetInt("car2", 1);
                    Global.ownCarList.Add(new int[] { 1, 1 });
                    break;
                }
            case 5:
                {
                    PlayerPrefs.SetInt("car3", 1);
                    Global.ownCarList.Add(new int[] { 2, 1 });
                    PlayerPrefs.SetInt("car4", 1);
                    Global.ownCarList.Add(new int[] { 3, 1 });
                    PlayerPrefs.SetInt("car5", 1);
                    Global.ownCarList.Add(new int[] { 4, 1 });
                    PlayerPrefs.SetInt("car6", 1);
                    Global.ownCarList.Add(new int[] { 5, 1 });
                    PlayerPrefs.SetInt("car7", 1);
                    Global.ownCarList.Add(new int[] { 6, 1 });
                    break;
                }
        }
    }

	private int getMoney(int level){
		if (level > 0) {
			// Maps stars to a place index: 3 stars gives money[0] and 1 star gives money[2], the
			// same prizes `gameOver` pays by rank.
			return Global.rankInfos [Global.rankIndex].money [3 - level];
		}else{
			return 0;
		}
	}

	private float getHistory(){
		return Global.historys [Global.rankIndex];
	}

	private void back_click(GameObject button){
		//返回车港界面
		Global.setRank ("CarPort");
	}

	private void next_click(GameObject button){
		//判断当前游戏结束客户端的游戏结局
		if (level == 0) {
			Global.setRank (Global.curRank);
		} else {
			//判断是否已经通关
			if (Global.rankIndex == Global.rankCount - 1) {
				//通关，返回主菜单
				Global.setRank ("MainMenu");
			} else {
				if (Global.isRankLocked (Global.rankIndex + 1)) {
					//不显示下一关
				} else {
					Global.rankIndex ++;
					// The path index must be updated before the scene loads, because
					// `GameManager.Awake` reads it to build the track.
					Global.pathIndex = Global.rankInfos [
						Global.rankIndex].pathIndex;
					Global.setRank (Global.rankInfos [Global.rankIndex].sceneName);
				}
			}
		}
	}
}
