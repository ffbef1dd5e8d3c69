// Stand-in for NGUI: widgets that hold what they show (label text, sprite name, texture) and the slider.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public void MakePixelPerfect () {
	}
}

public class UILabel : UIWidget {
	public string text = string.Empty;
}

public class UISprite : UIWidget {
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour {
	float sliderValue;
	public float value {
		get { return sliderValue; }
		set { sliderValue = Mathf.Clamp01 (value); }
	}
}
