// Stand-in for the Unity player: the race scene, its two tracks and its HUD.
using UnityEngine;

public static partial class Scenes {
	static Vector3 V (float x, float z, float y = 0) => new Vector3 (x, y, z);

	static GameObject At (string name, GameObject parent, Vector3 pos, int layer = 0) {
		GameObject go = Go (name, parent);
		go.transform.position = pos;
		go.layer = layer;
		return go;
	}

	static void Way (string name, params Vector3[] nodes) => Go (name).AddComponent<Waypoint> ().nodes = nodes;

	// Path p: a 200 x 120 loop around (0, 200p), run anticlockwise from above, so the right
	// (positive offsetX) is outside; the first segment runs from (0, z-60) to (100, z-60).
	static void Race () {
		At ("road", null, V (0, 100, -0.5f), 8).AddComponent<BoxCollider> ().size = new Vector3 (240, 1, 400);
		for (int p = 0; p < 2; p++) {
			float z = 200 * p;
			Way ("way" + p, V (100, z - 60), V (100, z + 60), V (0, z + 60), V (-100, z + 60), V (-100, z - 60), V (0, z - 60));
			Way ("start" + p, V (25, z - 60), V (17, z - 56), V (17, z - 64), V (10, z - 60));
			Way ("coin" + p, V (60, z + 60), V (20, z + 60), V (-20, z + 60), V (-60, z + 60));
		}
		GameObject pad = At ("speedPad", null, V (100, 0, 0.1f), 10);
		pad.AddComponent<BoxCollider> ().size = new Vector3 (16, 0.2f, 6);
		Item it = pad.AddComponent<Item> ();
		it.type = Item.ItemType.speed;
		it.mask = 1 << 10;
		GameObject fence = Go ("fence");
		fence.tag = "fance";
		fence.AddComponent<FanceFlag> ().include = new[] { 1 };
		// Barrel markers 5 to the right of path 0's centre line, one on each side of the loop.
		GameObject bc = Go ("barrels");
		foreach (Vector3 v in new[] { V (105, 30), V (50, 65), V (-50, 65), V (-105, 0), V (-50, -65) })
			At ("marker", bc, v + Vector3.up * 0.6f);
		bc.AddComponent<BarrelCtrl> ();
		GameObject cam = Go ("MainCamera", Go ("CameraRig"));
		cam.transform.parent.gameObject.AddComponent<CameraShake> ();
		cam.AddComponent<Camera> ();
		cam.AddComponent<MyCamera> ();

		GameObject ui = Go ("UI Root"), g = Go ("gameUI", ui);
		GameUI u = ui.AddComponent<GameUI> ();
		u.gameUI = g;
		foreach (string n in new[] { "time_min", "round", "round_all", "rank", "rank_all" }) Label (g, n);
		Set (u, "speed_num getMoney nos1num nos2num", n => Label (g, n));
		u.getMoney.text = "0";
		u.button_pause = Go ("button_pause", g);
		u.hp = Go ("hp", g);
		u.hpnum = Label (u.hp, "hpnum");
		u.hpnumTs = u.hpnum.gameObject.AddComponent<TweenScale> ();
		u.pauseUI = Label (ui, "pauseUI", "paused", false).gameObject;
		Itv (u.pauseUI, 1);
		u.maskUI = Go ("maskUI", ui, false);
		// The countdown clip: 3, 2, 1, GO a second apart, then the race starts.
		GameObject s = u.startUI = Go ("startUI", ui, false);
		FrameAnimation fa = s.AddComponent<FrameAnimation> ();
		fa.startUI = s;
		fa.three = fa.two = fa.one = fa.go = new AudioClip ();
		Animation a = s.AddComponent<Animation> ();
		a.playAutomatically = true;
		a.length = 4.1f;
		string[] fr = { "3", "2", "1", "Go" };
		for (int i = 0; i < 4; i++) {
			string f = fr[i].ToUpper ();
			Set (fa, "label" + fr[i], n => Label (s, n, f, false).gameObject);
			a.AddEvent (i, () => fa.changeFrame (f));
		}
		a.AddEvent (4, fa.readyGo);
		GameObject o = u.gameOverUI = Go ("gameOverUI", ui, false);
		GameOver e = o.AddComponent<GameOver> ();
		Set (e, "button_back button_next buyBtn", n => Go (n, o));
		Set (e, "jiangbei title historyIcon", n => Add<UISprite> (o, n));
		Set (e, "time label_money label_eat nextOrRestar", n => Label (o, n));
		e.noBoxText = Label (o, "noBoxText", "no gift").gameObject;
		e.giftBg = Add<UITexture> (o, "giftBg");
		e.giftBgs = Texs (4);
		Itv (o, 3);
		GameObject[] fin = { Label (ui, "finish0", "FINISH", false).gameObject, Label (ui, "finish1", "FINISH", false).gameObject };

		// Last, so that the tracks, camera and HUD it looks up in Awake are there.
		GameManager m = Go ("GameManager").AddComponent<GameManager> ();
		m.roadLayers = 1 << 8;
		m.carLayers = 1 << 9;
		m.itemLayers = 1 << 10;
		m.cars_prefab = cars;
		m.missile_prefab = missile;
		m.bomb_prefab = bomb;
		m.shadow_prefab = shadow;
		m.coin_prefab = coin;
		m.prefab_star = star;
		m.defend_prefab = defend;
		m.wudi_prefab = wudi;
		m.jiasu_prefab = jiasu;
		m.finish = fin;
	}
}
