/*
 * Base for swappable panels: show hides the previous panel, remembers it in lastUI, and activates
 * this one.
 */
using UnityEngine;

public class CarportShow : MonoBehaviour
{
    protected CarportShow lastUI;

    public virtual void show(CarportShow last) {
        if(last != null) {
            lastUI = last;
            last.gameObject.SetActive(false);
        }
        this.gameObject.SetActive(true);
    }

}
