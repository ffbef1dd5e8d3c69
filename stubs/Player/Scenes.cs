// Stand-in for the Unity player: builds the scenes in code (helpers and the menu scenes).
using UnityEngine;

public static partial class Scenes {
	// Registers every scene and every Resources asset; builds the prefabs.
	public static void Register () {
		Prefabs ();
		Host.AddScene ("Logo", Logo);
		Host.AddScene ("Loading", Loading);
		Host.AddScene ("MainMenu", MainMenu);
		Host.AddScene ("CarPort", CarPort);
		Host.AddScene ("CarShop", CarShop);
		Host.AddScene ("Race", Race);
	}

	// A child is parented before it gets components, so that a prefab's parts are never called.
	static GameObject Go (string name, GameObject parent = null, bool active = true) {
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.parent = parent.transform;
		if (!active) go.SetActive (false);
		return go;
	}

	static T Add<T> (GameObject parent, string name, bool active = true) where T : Component => Go (name, parent, active).AddComponent<T> ();

	static UILabel Label (GameObject parent, string name, string text = "", bool active = true) {
		UILabel l = Add<UILabel> (parent, name, active);
		l.text = text;
		return l;
	}

	// Sets each named public field of c to what make returns for that name.
	static void Set (object c, string names, System.Func<string, object> make) {
		foreach (string n in names.Split (' ')) c.GetType ().GetField (n).SetValue (c, make (n));
	}

	static Texture2D[] Texs (int n) {
		Texture2D[] t = new Texture2D[n];
		for (int i = 0; i < n; i++) t[i] = new Texture2D (1, 1);
		return t;
	}

	// A remote focus controller on a new child "itv" whose points are its children p0..p(n-1).
	static ITVCtrl Itv (GameObject parent, int n) {
		GameObject go = Go ("itv", parent);
		GameObject[] p = new GameObject[n];
		for (int i = 0; i < n; i++) p[i] = Go ("p" + i, go);
		ITVCtrl c = go.AddComponent<ITVCtrl> ();
		c.points = p;
		return c;
	}

	static void Under (Component c, GameObject parent) => c.transform.parent = parent.transform;

	static void Logo () {
		Go ("Global").AddComponent<Global> ();
		Logo l = Go ("Logo").AddComponent<Logo> ();
		l.uiCamera = Add<Camera> (l.gameObject, "Camera");
		l.logoUI = Add<UITexture> (l.gameObject, "logo");
		l.logos = Texs (2);
	}

	static void Loading () {
		Loading l = Go ("Loading").AddComponent<Loading> ();
		l.slider = Add<UISlider> (l.gameObject, "slider");
	}

	static void MainMenu () {
		ITVCtrl itv = Itv (null, 1);
		GameObject menu = Go ("Menu");
		Under (itv, menu);
		menu.AddComponent<MenuCtrl> ();
		Go ("UI Root");
		Add<Camera> (null, "Camera").gameObject.AddComponent<CameraAniamtion> ();
	}

	// Press indices of the carport: 0 back, 1 gift1, 2 buy, 3 nitro1, 4 nitro2, 5 gift2, 6 OK.
	static void CarPort () {
		GameObject ui = Go ("UI Root");
		GameObject map = Label (ui, "chooseMapUI", "choose map", false).gameObject;
		Itv (map, 3);
		// Awakened before CarportMain, which sets its skips and may open a popup above it.
		ITVCtrl itv = Itv (null, 7);
		GameObject cp = Go ("carport", ui);
		Under (itv, cp);
		CarportMain m = cp.AddComponent<CarportMain> ();
		GameObject c = m.carportUI = Go ("carportUI", cp);
		Set (m, "backButtton okButton buyButton gift1 gift2", n => Go (n, c));
		Set (m, "coin nos1num nos2num", n => Label (c, n));
		m.giftBg1 = Add<UITexture> (m.gift1, "giftBg");
		m.giftBg2 = Add<UITexture> (m.gift2, "giftBg");
		m.giftBgs = Texs (4);
		m.upgradeUI = Add<CarportShow> (cp, "upgradeUI", false).gameObject;
		m.driverUI = Add<CarportShow> (cp, "driverUI", false).gameObject;
		m.chooseMapUI = map;
	}

	// Press indices of the shop: 0 back, 1 left, 2 right, 3 buy or select.
	static void CarShop () {
		GameObject ui = Go ("UI Root");
		Itv (ui, 4);
		GameObject s = Go ("shop", ui);
		CarShop c = s.AddComponent<CarShop> ();
		Set (c, "backButtton arrow_left arrow_right buyCar taizi", n => Go (n, s));
		c.booth = Go ("booth", c.taizi);
		Animation a = c.taizi.AddComponent<Animation> ();
		a.length = 0.5f;
		a.AddEvent (0.25f, c.changeCar);
		c.carsPrefab = cars;
		Set (c, "carName carInfo level cost curSpeed maxSpeed curA maxA curCtrl maxCtrl", n => Label (s, n));
		Set (c, "icon type costIcon", n => Add<UISprite> (s, n));
		string[] t = { "select", "buy car2", "buy car8", "buy pack" };
		Set (c, "btnLabel1 btnLabel2 btnLabel3 btnLabel4", n => Label (s, n, t[n[8] - '1']).gameObject);
	}
}
