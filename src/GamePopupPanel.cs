/*
 * Shows a purchase popup under "UI Root", loaded from the Resources prefab "GamePopupPanel". While
 * it is open, `Global.popupIsOpenning` is true, which GameUI checks before taking pause and boost
 * keys. A confirmed purchase runs the confirm callback and then closes. Every close, including one
 * after a purchase, runs the close callback and destroys the panel.
 */
using UnityEngine;
using System;

public class GamePopupPanel : MonoBehaviour {
    private System.Action onPurchaseConfirm;
    private System.Action onClose;
    
    public static void OpenGamePopupPanel(System.Action _onPurchaseConfirm, System.Action _onClose)
    {
        GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("GamePopupPanel"));
        go.name = "GamePopupPanel";
        GamePopupPanel script = go.GetComponent<GamePopupPanel>();
        script.onPurchaseConfirm = _onPurchaseConfirm;
        script.onClose = _onClose;
        // The callbacks are stored before Init so any press already sees them.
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
        switch (index)
        {
            case 0:
                Buy();
                break;
            case 1:
                {
                    Close();
                    break;
                }
        }
    }

    public void Buy()
    {
        // Product 9 is passed to PurchaseManager. The confirm action runs only from its success
        // callback, and then the panel closes.
        PurchaseManager.Instance.Purchase(9, () => {
            onPurchaseConfirm();
            Close();
        });
    }

    public void Close()
    {
        Global.popupIsOpenning = false;
        if (onClose != null)
        {
            onClose();
        }
        DestroyImmediate(gameObject);
    }

    void Update()
    {
        // Escape, Backspace, joystick button 1 or a right click close the panel without buying.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) ||
            Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetMouseButtonDown(1))
        {
            Close();
        }
    }
}
