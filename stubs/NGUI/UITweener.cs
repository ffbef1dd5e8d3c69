// Stand-in for NGUI: tweens that move a transform's value from `from` to `to` over `duration`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop }
	public Style style;
	public float duration = 1f;
	float time;

	/// <summary>
	/// Gets or adds the tween on go and plays it from the beginning.
	/// </summary>
	public static T Begin<T> (GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T> ();
		if (tween == null) {
			tween = go.AddComponent<T> ();
		}
		tween.duration = duration;
		tween.ResetToBeginning ();
		tween.PlayForward ();
		return tween;
	}

	public void ResetToBeginning () {
		time = 0;
		Sample (0);
	}

	public void PlayForward () {
		enabled = true;
	}

	// An enabled tween plays: Once stops at `to`, Loop starts over.
	void Update () {
		time += Time.deltaTime;
		float f = duration > 0 ? time / duration : 1;
		if (style == Style.Once && f >= 1) {
			f = 1;
			enabled = false;
		} else if (style == Style.Loop) {
			f = Mathf.Repeat (f, 1);
		}
		Sample (f);
	}

	protected abstract void Sample (float f);
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float f) {
		transform.localScale = Vector3.Lerp (from, to, f);
	}
}

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float f) {
		transform.localEulerAngles = Vector3.Lerp (from, to, f);
	}
}
