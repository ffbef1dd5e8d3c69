// Stand-in for the Unity player: the prefabs and the Resources assets, with blank art.
using UnityEngine;

public static partial class Scenes {
	static GameObject[] cars;
	static GameObject effect, missile, bomb, shadow, coin, star, defend, wudi, jiasu;

	static void Prefabs () {
		cars = new GameObject[8];
		for (int i = 0; i < 8; i++) cars[i] = Car ("car" + (i + 1));
		effect = Host.Prefab ("explosion");
		star = Host.Prefab ("star");
		defend = Host.Prefab ("defend");
		wudi = Host.Prefab ("wudi");
		jiasu = Host.Prefab ("jiasu");
		missile = Host.Prefab ("missile");
		missile.AddComponent<Missile> ();
		bomb = Host.Prefab ("bomb");
		bomb.AddComponent<Bomb> ().hitEffect_prefab = effect;
		shadow = Host.Prefab ("shadow");
		shadow.AddComponent<CarShadow> ();
		coin = Host.Prefab ("coin");
		coin.AddComponent<Item> ().type = Item.ItemType.coin;

		GameObject b = Host.Prefab ("Barrel");
		b.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
		CapsuleCollider cc = b.AddComponent<CapsuleCollider> ();
		cc.radius = 0.5f;
		cc.height = 1.2f;
		b.AddComponent<Barrel> ().explosion = effect;
		Host.AddResource ("Barrel", b);

		GameObject f = Host.Prefab ("FreeNosPopup");
		f.AddComponent<Action> ();
		f.AddComponent<AutoDestroy> ().delayTime = 2;
		f.AddComponent<UILabel> ().text = "nitro +1";
		Host.AddResource ("FreeNosPopup", f);

		Popup<GiftPanel> (2, "gift offer", g => {
			g.giftBg = Add<UITexture> (g.gameObject, "giftBg");
			g.giftBgs = Texs (4);
		});
		Popup<CoinPopupPanel> (2, "coin offer");
		Popup<ExitPopupPanel> (3, "exit", e => e.time = Label (e.gameObject, "time"));
		Popup<BuyAllCarsPopupPanel> (3, "buy all cars");
		Popup<GamePopupPanel> (2, "nitro pack");
		Popup<RebornPopupPanel> (3, "car broken");
		Popup<RookiePopupPanel> (2, "rookie gift");
		foreach (string s in new[] { "Celebration", "boost" }) Host.AddResource ("sound/" + s, new AudioClip { name = s });
	}

	// The popup's panel and its scale-in on the root, a title label, a controller on a child "itv".
	static void Popup<T> (int points, string title, System.Action<T> fill = null) where T : Component {
		GameObject p = Host.Prefab (typeof (T).Name);
		T t = p.AddComponent<T> ();
		p.AddComponent<Action> ();
		p.AddComponent<UILabel> ().text = title;
		Itv (p, points);
		fill?.Invoke (t);
		Host.AddResource (p.name, p);
	}

	// A car: body (with a renderer), its root with the collider and the wheels that Car turns, on the
	// car layer. The collider sits three levels below the car, where Barrel looks for the role tag.
	static GameObject Car (string name) {
		GameObject c = Host.Prefab (name), body = Go ("body", c), root = Go ("root", body), w = Go ("wheel", root);
		Go ("FL", Go ("DIR_FL", w));
		Go ("FR", Go ("DIR_FR", w));
		Go ("RL", w);
		Go ("RR", w);
		BoxCollider box = Add<BoxCollider> (root, "carcollider");
		box.size = new Vector3 (2, 1, 4.7f);
		body.AddComponent<MeshRenderer> ();
		c.layer = body.layer = box.gameObject.layer = 9;
		return c;
	}
}
