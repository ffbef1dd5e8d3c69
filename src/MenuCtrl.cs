/*
 * Runs the title screen. Awake connects the remote-control cursor, loads the "race_car" save and,
 * on a first run, grants starting nitro counts. Start begins the music. In Update any direction or
 * confirm input requests the CarPort scene, and back input quits.
 */
using UnityEngine;

public class MenuCtrl : MonoBehaviour{
	
	private KeyCode DPAD_CENTER = (KeyCode)10;//OK
	
	void Awake()
	{
		//遥控器
		ITVCtrl itvCtrl = gameObject.GetComponentInChildren<ITVCtrl>();
		itvCtrl.setPressHandle(press);

		Global.load("race_car");//初始化存储
		// "firstGame" is 0 only before it is set here, so the starting five "nos1" and two "nos2"
		// are given once.
		if(PlayerPrefs.GetInt("firstGame") == 0){
			PlayerPrefs.SetInt("firstGame",1);
			PlayerPrefs.SetInt("nos1",5);
			PlayerPrefs.SetInt("nos2",2);
		}
	}

	public void press(int index)
	{
		// Only button 0 has an action.
		switch (index){
		case 0 :   // 开始游戏
			OpenButtonPress(null);
			break;
		}
	}
	
	void Start () 
	{
		Global.playMusic("Celebration");//开始播放音乐
	}

	/////////////////////////////////////////////
	// 开始游戏按钮处理函数
	//////////////////////////////////////////
	void OpenButtonPress(GameObject button)
	{
		Global.setRank("CarPort");
	}

	//input listener
	void Update () {
		// This check reacts to any direction or confirm press, whatever the cursor position, so
		// the menu also opens CarPort from here.
		if (Input.GetKeyDown (KeyCode.RightArrow) || 
		    Input.GetKeyDown (KeyCode.UpArrow) || 
		    Input.GetKeyDown (KeyCode.LeftArrow) || 
		    Input.GetKeyDown (KeyCode.DownArrow) || 
		    Input.GetKeyDown (DPAD_CENTER) || 
			Input.GetKeyDown (KeyCode.KeypadEnter) || 
			Input.GetKeyDown (KeyCode.Return) || 
			Input.GetKeyDown (KeyCode.JoystickButton0) || 
			Input.GetMouseButtonDown (0)) {
			Global.setRank("CarPort");
		}
		
		if (Input.GetKeyDown (KeyCode.Escape) || 
		    Input.GetKeyDown (KeyCode.Backspace) || 
		    Input.GetKeyDown (KeyCode.JoystickButton1) || 
		    Input.GetMouseButtonDown (1)) {
			Application.Quit();
		}
	}


}
