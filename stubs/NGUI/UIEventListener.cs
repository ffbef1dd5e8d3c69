// Stand-in for NGUI: the click listener of a button, whose onClick the host fires.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate (GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get (GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener> ();
		if (listener == null) {
			listener = go.AddComponent<UIEventListener> ();
		}
		return listener;
	}
}
