/*
 * Shows an exit confirmation, spawned like the other popups, that blocks scene back handling while
 * open and shows Global.curTime as a time label each frame. Choosing exit quits the app only when
 * car2 to car8 are all owned. Otherwise it opens the buy-all-cars popup with the caller's callback
 * and removes itself.
 */
using UnityEngine;
using System;

public class ExitPopupPanel : MonoBehaviour {

    private System.Action onPurchaseConfirm;

    public UILabel time;

    public static void OpenExitPopupPanel(System.Action _onPurchaseConfirm)
    {
        GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("ExitPopupPanel"));
        obj.name = "ExitPopupPanel";
        ExitPopupPanel script = obj.GetComponent<ExitPopupPanel>();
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
        // Keys 0 and 2 close the popup; key 1 exits.
        switch (index) {
        case 0:
            Close ();
            break;
        case 1:
            Exit();
            break;
        case 2:
            Close ();
            break;
        }
    }

    public void Exit ()
    {
        if(PlayerPrefs.GetInt("car2") == 0 ||
            PlayerPrefs.GetInt("car3") == 0 || 
            PlayerPrefs.GetInt("car4") == 0 || 
            PlayerPrefs.GetInt("car5") == 0 || 
            PlayerPrefs.GetInt("car6") == 0 || 
            PlayerPrefs.GetInt("car7") == 0 || 
            PlayerPrefs.GetInt("car8") == 0) {
            BuyAllCarsPopupPanel.OpenBuyAllCarsPopupPanel(onPurchaseConfirm);
            // Destroyed here without clearing popupIsOpenning.
            GameObject.DestroyImmediate(gameObject);
        }
        else {
            Application.Quit ();
        }
    }

    public void Close ()
    {
		Global.popupIsOpenning = false;
        GameObject.DestroyImmediate(gameObject);
    }
    
    void Update ()
    {
        if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Menu) || Input.GetMouseButtonDown(1)) {
            Close ();
        }
        UpdateLeftTime ();
    }
    
    void UpdateLeftTime ()
    {
        time.text = FormatSecondsToTimeString (Global.curTime);
    }

    /// <summary>
    /// Formats as mm:ss:fff from the float's decimal text; e.g. 75.5 gives "01:15:500" and 125
    /// gives "02:05:000", and minutes are not capped at 59.
    /// </summary>
    string FormatSecondsToTimeString (float seconds)
    {
        string min = (int)seconds / 60 < 10 ? "0" + (int)seconds / 60 :((int)seconds / 60).ToString ();
        string second = (int)seconds % 60 < 10 ? "0" + (int)seconds % 60 : ((int)seconds % 60).ToString ();  
        string fraction = "000";          
        string[] split = seconds.ToString().Split(new char[]{ '.' });
        if(split.Length > 1) {
            if(split[1].Length >= 3) {
                fraction = seconds.ToString ().Split (new char[]{ '.' })[1].Substring (0, 3);
            } 
            else {
                // Pads one or two decimal digits to three, e.g. "5" becomes "500" and "25" becomes
                // "250".
                fraction = split[1] + (split[1].Length == 1 ? "00" : "0");
            }
        }
        return min + ":" + second + ":" + fraction;
    }

}
