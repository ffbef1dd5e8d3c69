/*
 * Builds the rookie popup from its Resources prefab under the UI Root object and routes presses
 * from its child ITVCtrl to Press. Global.popupIsOpenning stays true until Close.
 */
using UnityEngine;

/// <summary>
/// The first visit's gift. Press 0 receives it and closes; 1 and the back keys close.
/// </summary>
public class RookiePopupPanel : MonoBehaviour {
	private System.Action onReceive;

	public static void OpenRookiePopupPanel(System.Action _onReceive)
	{
		GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("RookiePopupPanel"));
		go.name = "RookiePopupPanel";
		RookiePopupPanel script = go.GetComponent<RookiePopupPanel>();
		script.onReceive = _onReceive;
		script.Init();
	}

	private void Init()
	{
		Global.popupIsOpenning = true;
		ITVCtrl ctrl = gameObject.GetComponentInChildren<ITVCtrl>();
		ctrl.setPressHandle(Press);
	}

	public void Press(int index)
	{
		// Every index closes the popup, but only 0 runs onReceive, and it does so while the flag
		// is still set.
		if (index == 0) {
			onReceive();
		}
		Close();
	}

	public void Close()
	{
		Global.popupIsOpenning = false;
		DestroyImmediate(gameObject);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) ||
			Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetMouseButtonDown(1)) {
			Close();
		}
	}
}
