/*
 * Runs the in-race HUD. Each frame it refreshes the time, lap, rank, speed and coin labels from
 * the player's Car and GameManager's static state. It turns pause and arrow keys into pausing and
 * into the two boosts. The boost counts are kept in PlayerPrefs under "nos1" and "nos2", and a
 * purchase popup opens when a count is empty. Start needs `GameManager.cars` already built, with
 * the player at index 0. Other scripts reach this instance through `me`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameUI : MonoBehaviour {
    public const float speed_width = 232;
    public const float speed_height = 30;

    public GameObject gameUI;
    public GameObject pauseUI;
    public GameObject maskUI;
    public GameObject startUI;
    public GameObject gameOverUI;

    public GameObject button_speed;
    public GameObject button_missile;
	public GameObject button_missile2;
    public GameObject button_camera;
    public GameObject button_pause;

    public UILabel speed_num;
    public UILabel missile_num;
    public UILabel defend_num;
    public UISprite randomItem;
    public UILabel getMoney;

    public GameObject point_prefab;

    [HideInInspector]
    public static GameUI me = null;

    [HideInInspector]
    public Car role;

    private GameObject[] points;

    private Car[] cars;
    private GameObject roleCar;

    private UILabel label_minitute;
    private UILabel label_rank;
    private UILabel label_rank_all;
    private UILabel label_round;
    private UILabel label_round_all;
    private UILabel label_speed_num;
    private UISprite speedpoint;

    public UILabel nos1num;
    public UILabel nos2num;
    public GameObject hp;
    public UILabel hpnum;
    public TweenScale hpnumTs;

    void ButtonLeftPress(GameObject button, bool state)
    {
        // Steering input read elsewhere through the static `inputValue`: -1 left, 1 right, 0 when
        // released.
        inputValue = state ? -1 : 0;
    }

    void ButtonRightPress(GameObject button, bool state)
    {
        inputValue = state ? 1 : 0;
    }

    void ButtonCameraClick(GameObject button)
    {
        Global.isThirdpenson = !Global.isThirdpenson;
        setCamera(Global.isThirdpenson);
    }

    private void setCamera(bool isThirdpenson)
    {
        MyCamera mc = GameObject.Find("MainCamera").GetComponent<MyCamera>();
        if (isThirdpenson)
        {
            // Third person pulls the camera back and shows the car's meshes. First person puts the
            // camera almost inside the car and hides every MeshRenderer on it so the body does not
            // block the view.
            mc.distance = 6;
            mc.heightDamping = 10;
            mc.targetVeiw = 80;

            MeshRenderer[] renderers = roleCar.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer m in renderers)
            {
                m.enabled = true;
            }
        }
        else
        {
            mc.distance = 0.1f;
            mc.heightDamping = 100;
            mc.targetVeiw = 60;
            MeshRenderer[] renderers = roleCar.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer m in renderers)
            {
                m.enabled = false;
            }
        }
    }

    void ButtonPauseClick(GameObject button)
    {
        maskUI.SetActive(true);
        pauseUI.SetActive(true);
        GameManager.isPaused = true;
    }

    public void changeReceiverMask(string maskName)
    {

    }

    void Awake()
    {
        me = this;
    }

    // Use this for initialization
    void Start()
    {
        inputValue = 0;
        cars = GameManager.cars;
        roleCar = cars[0].gameObject;
        role = cars[0];
        label_minitute = GameObject.Find("time_min").GetComponent<UILabel>();
        label_round = GameObject.Find("round").GetComponent<UILabel>();
        label_round_all = GameObject.Find("round_all").GetComponent<UILabel>();
        label_rank = GameObject.Find("rank").GetComponent<UILabel>();
        label_rank_all = GameObject.Find("rank_all").GetComponent<UILabel>();
        label_speed_num = GameObject.Find("speed_num").GetComponent<UILabel>();

        label_round_all.text = "/" + GameManager.rounds.ToString();
        label_rank_all.text = "/" + cars.Length.ToString();

        UIEventListener.Get(button_pause).onClick = ButtonPauseClick;
        // Press 0 on the pause panel resumes.
        pauseUI.GetComponentInChildren<ITVCtrl>(true).setPressHandle(index => {
            if (index == 0)
            {
                pauseUI.SetActive(false);
                maskUI.SetActive(false);
                GameManager.isPaused = false;
            }
        });
        setCamera(Global.isThirdpenson);

        nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
        nos2num.text = "x" + PlayerPrefs.GetInt("nos2");
        finishIsShown = false;
    }

    public static int inputValue;
    bool finishIsShown = false;
    int eatCoinNum = 0;

    // Update is called once per frame
    void Update()
    {
        UpdateTime();
        UpdateRound();
        UpdateRank();
        UpdateSpeed();
        UpdateItem();

        // The coin label is rewritten only when GameManager's coin count differs from the last
        // value shown.
        if (eatCoinNum != GameManager.eatCoinNum)
        {
            eatCoinNum = GameManager.eatCoinNum;
            getMoney.text = string.Empty + eatCoinNum;
        }

        // Keys are taken only while no popup is open, the race has begun and it is not paused. Up
        // arrow is boost 1 and down arrow is boost 2.
        if (!Global.popupIsOpenning && GameManager.gameBegin && !GameManager.isPaused)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
            {
                ButtonPauseClick(null);
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Nos1();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Nos2();
            }
        }

        UpdateNos1Count();
    }

    private void Nos1()
    {
        // Spends one stored boost and applies it to the player. With none left the game pauses and
        // offers a pack that adds 5 to both boost counts. The popup's close callback unpauses, and
        // it also runs after a purchase.
        if (PlayerPrefs.GetInt("nos1") > 0)
        {
            int s = PlayerPrefs.GetInt("nos1");
            s--;
            PlayerPrefs.SetInt("nos1", s);
            nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
            GameManager.useItem(roleCar, Global.ITEM_SPEED_LOW);
        }
        else
        {
            GameManager.isPaused = true;
            GamePopupPanel.OpenGamePopupPanel(() => {
                int s = PlayerPrefs.GetInt("nos1");
                s += 5;
                PlayerPrefs.SetInt("nos1", s);
                nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
                int s1 = PlayerPrefs.GetInt("nos2");
                s1 += 5;
                PlayerPrefs.SetInt("nos2", s1);
                nos2num.text = "x" + PlayerPrefs.GetInt("nos2");
            }, () => {
                GameManager.isPaused = false;
            });
        }
    }

    private void UpdateNos1Count()
    {
        // Another script can set `Global.needUpdateNosCount` to ask for a refresh. The flag is
        // cleared here and only the boost 1 label is redrawn.
        if (Global.needUpdateNosCount)
        {
            Global.needUpdateNosCount = false;
            nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
        }
    }

    private void Nos2()
    {
        if (PlayerPrefs.GetInt("nos2") > 0)
        {
            int s = PlayerPrefs.GetInt("nos2");
            s--;
            PlayerPrefs.SetInt("nos2", s);
            nos2num.text = "x" + PlayerPrefs.GetInt("nos2");
            GameManager.useItem(roleCar, Global.ITEM_SPEED_HIGH);
        }
        else
        {
            GameManager.isPaused = true;
            GamePopupPanel.OpenGamePopupPanel(() => {
                int s = PlayerPrefs.GetInt("nos1");
                s += 5;
                PlayerPrefs.SetInt("nos1", s);
                nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
                int s1 = PlayerPrefs.GetInt("nos2");
                s1 += 5;
                PlayerPrefs.SetInt("nos2", s1);
                nos2num.text = "x" + PlayerPrefs.GetInt("nos2");
                GameManager.isPaused = false;
            }, () => {
                GameManager.isPaused = false;
            });
        }
    }

    public void UpdateHp()
    {
        // Shows the hits still allowed: `hitCount` minus the player car's crash count. Example: 5
        // - 2 gives 3.
        hpnum.text = "撞击油桶" + (GameManager.hitCount - GameManager.cars[0].carshTime) + "次车辆损坏";
        hpnumTs.ResetToBeginning();
        hpnumTs.PlayForward();
    }

    void UpdateSpeed()
    {
        label_speed_num.text = ((int)(role.speed / Global.SPEED_SCALE)).ToString();
    }

    void UpdateRound()
    {
        // The lap label is capped at the total. When the player starts the final lap (roundCount +
        // 1 == rounds), `ShowFinish` starts once, guarded by `finishIsShown`.
        label_round.text = Mathf.Min(GameManager.rounds, role.roundCount + 1).ToString();
        if (GameManager.rounds == role.roundCount + 1 && !finishIsShown)
        {
            StartCoroutine(ShowFinish());
        }
    }

    IEnumerator ShowFinish()
    {
        finishIsShown = true;
        yield return new WaitForSeconds(2);
        // Shows the finish object for the current path 2 s after the final lap begins.
        GameManager.me.finish[Global.pathIndex].SetActive(true);
    }

    void UpdateRank()
    {
        // A car's rank is the number of other cars with a larger track distance, so 0 is first.
        // Cars with equal distance share a rank. Example: distances 10, 30, 20 give ranks 2, 0, 1.
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].rank = 0;
            for (int j = 0; j < cars.Length; j++)
            {
                if (i == j)
                    continue;

                if (cars[i].distance < cars[j].distance)
                {
                    cars[i].rank++;
                }
            }
        }
        label_rank.text = (role.rank + 1).ToString();
    }

    void UpdateItem()
    {
    }

    void UpdateTime()
    {
        int minitue, second, mSecond;
        formatTime(role.time, out minitue, out second, out mSecond);
        label_minitute.text = minitue.ToString("00") + ":" + second.ToString("00") + "." + mSecond.ToString("00");
    }

    //格式化时间
    public static void formatTime(float time, out int minitute, out int second, out int mSecond)
    {
        // Converts seconds to minutes, seconds and hundredths. Example: 75.456 s gives t = 75456
        // ms, so 1 minute, 15456 ms left, 15 seconds, 456 ms left, and 45 hundredths, shown as
        // "01:15.45".
        float t = time * 1000;
        minitute = (int)t / 60000;
        t %= 60000;
        second = (int)t / 1000;
        t %= 1000;
        mSecond = (int)t / 10;
    }

}
