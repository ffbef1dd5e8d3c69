// Stand-in for the Unity player: the typed commands that press keys, run frames and show the scene.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands {
	// wait S | key K | hold K S | click | rclick | show; K is a KeyCode name or number.
	public static void Run (string line) {
		string[] a = line.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		int n = a.Length;
		if (n == 0) return;
		KeyCode k = KeyCode.None;
		bool key = n > 1 && Enum.TryParse (a[1], true, out k);
		bool sec = float.TryParse (a[n - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s >= 0;
		switch (a[0] + n) {
		case "wait2" when sec: Host.Run (s); break;
		case "key2" when key: Host.Press (k); Host.Frame (); break;
		case "hold3" when key && sec: Host.Hold (k, s); break;
		case "click1": Host.Click (0); Host.Frame (); break;
		case "rclick1": Host.Click (1); Host.Frame (); break;
		case "show1": Host.Output (Show ()); break;
		default: Host.Output ("usage: wait S | key K | hold K S | click | rclick | show"); break;
		}
	}

	// The scene's name, then each active label's text, sprite's name and slider's value by object path.
	public static string Show () {
		var b = new StringBuilder ("scene " + Host.Scene);
		foreach (GameObject go in Host.SceneObjects ()) {
			string p = "\n" + Host.PathOf (go) + ": ";
			UILabel l = go.GetComponent<UILabel> ();
			if (l != null && l.enabled) b.Append (p + l.text);
			UISprite s = go.GetComponent<UISprite> ();
			if (s != null && s.enabled) b.Append (p + "[" + s.spriteName + "]");
			UISlider u = go.GetComponent<UISlider> ();
			if (u != null && u.enabled) b.Append (p + u.value.ToString ("F2", CultureInfo.InvariantCulture));
		}
		return b.ToString ();
	}
}
