/*
 * Builds the popup from the "RebornPopupPanel" Resources prefab under the UI Root object and
 * routes presses from its child ITVCtrl to Press. Indices 0, 1 and 2, or a back key, close it and
 * run exactly one of the three callbacks. Global.popupIsOpenning stays true while it is open.
 */
using UnityEngine;

/// <summary>
/// Offered when the player's car breaks on barrels. Press 0 continues, 1 cancels and 2 gives up;
/// the back keys cancel.
/// </summary>
public class RebornPopupPanel : MonoBehaviour {
	private System.Action onContinue;
	private System.Action onCancel;
	private System.Action onGiveUp;

	public static void OpenRebornPopupPanel(System.Action _onContinue, System.Action _onCancel, System.Action _onGiveUp)
	{
		GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("RebornPopupPanel"));
		go.name = "RebornPopupPanel";
		RebornPopupPanel script = go.GetComponent<RebornPopupPanel>();
		script.onContinue = _onContinue;
		script.onCancel = _onCancel;
		script.onGiveUp = _onGiveUp;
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
		// Any other index is ignored and leaves the popup open.
		switch (index) {
		case 0:
			Close(onContinue);
			break;
		case 1:
			Close(onCancel);
			break;
		case 2:
			Close(onGiveUp);
			break;
		}
	}

	private void Close(System.Action choice)
	{
		// The flag is cleared before choice runs, so a choice that opens another popup leaves it
		// set.
		Global.popupIsOpenning = false;
		choice();
		DestroyImmediate(gameObject);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) ||
			Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetMouseButtonDown(1)) {
			Close(onCancel);
		}
	}
}
