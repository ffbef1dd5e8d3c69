/*
 * Shows a modal coin offer spawned from a Resources prefab under "UI Root". While it is open it
 * sets Global.popupIsOpenning so scenes skip their back handling. Remote key 0 buys purchase id 7,
 * and key 1 or a back key closes it.
 */
using UnityEngine;
using System;

public class CoinPopupPanel : MonoBehaviour {

    private System.Action onPurchaseConfirm;

    public static void OpenCoinPopupPanel(System.Action _onPurchaseConfirm)
    {
        GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("CoinPopupPanel"));
        obj.name = "CoinPopupPanel";
        CoinPopupPanel script = obj.GetComponent<CoinPopupPanel>();
        script.onPurchaseConfirm = _onPurchaseConfirm;
        script.Init();
    }

    private void Init ()
    {
        Global.popupIsOpenning = true;
        ITVCtrl ctrl = gameObject.GetComponentInChildren<ITVCtrl> ();
        ctrl.setPressHandle (Press);
    }

    public void Press (int index)
    {
        switch (index) {
        case 0:
            Buy ();
            break;            
        case 1:
            Close ();
            break;
        }
    }

    public void Buy ()
    {
        // The caller's reward runs only when the purchase succeeds, before the panel closes.
        PurchaseManager.Instance.Purchase (7, ()=>{
            onPurchaseConfirm.Invoke();
            Close();
        });
    }

    public void Close ()
    {
		Global.popupIsOpenning = false;
        // The flag is cleared first so the scene's back handling resumes.
        GameObject.DestroyImmediate(gameObject);
    }

    void Update ()
    {
        if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Menu) || Input.GetMouseButtonDown(1)) {
            Close ();
        }
    }
}
