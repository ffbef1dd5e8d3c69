/*
 * Opens a popup under UI Root, keeps Global.popupIsOpenning set while it lives, and routes ITVCtrl
 * presses: 0 buys, 1 quits the application, 2 closes. Buying calls PurchaseManager with item 6.
 * Escape, Backspace, Menu or a right click also closes it.
 */
using UnityEngine;
using System;

public class BuyAllCarsPopupPanel : MonoBehaviour
{

    private System.Action onPurchaseConfirm;

    public static void OpenBuyAllCarsPopupPanel(System.Action _onPurchaseConfirm)
    {
        GameObject panelObj = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("BuyAllCarsPopupPanel"));
        panelObj.name = "BuyAllCarsPopupPanel";
        BuyAllCarsPopupPanel popup = panelObj.GetComponent<BuyAllCarsPopupPanel>();
        popup.onPurchaseConfirm = _onPurchaseConfirm;
        popup.Init();
    }

    private void Init()
    {
        Global.popupIsOpenning = true;
        ITVCtrl itv = gameObject.GetComponentInChildren<ITVCtrl>();
        itv.setPressHandle(Press);
    }

    public void Press(int index)
    {
        // Indices other than 0, 1 and 2 are ignored.
        switch (index)
        {
            case 0:
                Buy();
                break;
            case 1:
                Exit();
                break;
            case 2:
                Close();
                break;
        }
    }

    public void Buy()
    {
        PurchaseManager.Instance.Purchase(6, () =>
        {
            // This runs only when the purchase callback fires, and Close follows so the popup flag
            // is cleared.
            onPurchaseConfirm.Invoke();
            Close();
        });
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void Close()
    {
        Global.popupIsOpenning = false;
        DestroyImmediate(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Menu) || Input.GetMouseButtonDown(1))
        {
            Close();
        }
    }

}
