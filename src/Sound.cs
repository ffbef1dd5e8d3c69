using UnityEngine;

/// <summary>
/// The car's boost sound. Car reports the boost every frame; the sound plays while the last report is
/// on and sound is open, and stops for good on close.
/// </summary>
public class Sound : MonoBehaviour
{
	AudioSource source;
	bool on;

	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("sound/boost");
		source.loop = true;
		source.playOnAwake = false;
	}

	public void Accelerate(bool on, int level)
	{
		this.on = on;
	}

	void LateUpdate()
	{
		if (on && Global.soundOpen) {
			if (!source.isPlaying) source.Play();
		} else if (source.isPlaying) {
			source.Stop();
		}
		on = false;
	}

	public void close()
	{
		source.Stop();
		enabled = false;
	}
}
