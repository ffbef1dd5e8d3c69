/*
 * Shows a purchase popup for one gift under the scene's "UI Root": OpenGiftPanel builds it from
 * the "GiftPanel" prefab, stores the gift index and the two callbacks, then calls Init. Init sets
 * Global.popupIsOpenning, picks the background and routes the child ITVCtrl's presses to Press.
 * Button 0 runs the purchase, whose success callback fires onPurchaseConfirm and closes the panel.
 * Button 1, or any back key, closes it directly. Closing clears the popup flag, calls onClose and
 * destroys the panel.
 */
using UnityEngine;

// 增量数据页面类
public class GiftPanel : MonoBehaviour
{
	public UITexture giftBg;
	public Texture2D[] giftBgs;
	private int giftIndex;
	private System.Action onPurchaseConfirm;
	private System.Action onClose;

	// 打开增量数据页面
	public static void OpenGiftPanel(int _giftIndex, System.Action _onPurchaseConfirm, System.Action _onClose)
	{
		// The fields are set and Init is called from here, so the panel is only ready when it is
		// opened through this method.
		GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("GiftPanel"));
		go.name = "GiftPanel";
		GiftPanel giftPanel = go.GetComponent<GiftPanel>();
		giftPanel.giftIndex = _giftIndex;
		giftPanel.onPurchaseConfirm = _onPurchaseConfirm;
		giftPanel.onClose = _onClose;
		giftPanel.Init();
	}

	private void Init()
	{
		Global.popupIsOpenning = true;
		// 初始化背景
		giftBg.mainTexture = giftBgs[giftIndex - 2];
		//初始化遥控器
		ITVCtrl itvCtrl = gameObject.GetComponentInChildren<ITVCtrl>();
		itvCtrl.setPressHandle(Press);
	}

	//按钮按压事件处理函数
	public void Press(int index)
	{
		switch (index) {
		case 0 : 
			Buy ();
			break;
		case 1 : 
			Close ();
			break;
		}
	}

	// 购买按钮处理函数
	public void Buy()
	{
		// The panel stays open while the purchase is pending and closes only inside the success
		// callback.
		PurchaseManager.Instance.Purchase(giftIndex, delegate() {
			onPurchaseConfirm();
			Close();
		});
	}

	// 关闭当前界面
	public void Close()
	{
		Global.popupIsOpenning = false;
		if (onClose != null)
			onClose();
		// Destroyed immediately, not at the end of the frame, so the panel's ITVCtrl leaves the
		// focus list in the same frame.
		DestroyImmediate(gameObject);
	}

	//input listener
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)
			|| Input.GetKeyDown(KeyCode.Backspace)
			|| Input.GetKeyDown(KeyCode.JoystickButton1)
			|| Input.GetMouseButtonDown(1)){
			Close();
		}
	}

}
