/*
 * Runs the race start countdown. changeFrame takes "3", "2", "1" or "GO", plays the matching clip
 * when sound is on, and shows that label while hiding the one before, so calls must come in that
 * order. "GO" sets GameManager.gameBegin; readyGo later hides the start UI and unpauses.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class FrameAnimation : MonoBehaviour {

	public AudioClip three;
	public AudioClip two;
	public AudioClip one;
	public AudioClip go;	



	public GameObject startUI;
		
	private AudioSource sound;	
    public GameObject label3;
    public GameObject label2;
    public GameObject label1;
    public GameObject labelGo;

	void Awake() {	
		// A private non-looping source, so each step's clip replaces the last one.
		sound = gameObject.AddComponent<AudioSource>();
		sound.loop = false;	
		sound.playOnAwake = false;
	}
		
	public void changeFrame (string spriteName) {
        if (spriteName == "3")
        {
            playSound(three);
            label3.SetActive(true);
        }
        else if (spriteName == "2")
        {
            playSound(two);
            label3.SetActive(false);
            label2.SetActive(true);
        }
        else if (spriteName == "1")
        {
            playSound(one);
            label2.SetActive(false);
            label1.SetActive(true);
        }
        else if (spriteName == "GO")
        {
            playSound(go);
            label1.SetActive(false);
            labelGo.SetActive(true);
            GameManager.gameBegin = true;
        }
	}

	public void readyGo() {
		startUI.SetActive(false);
        GameManager.isPaused = false;
	}
		
	private void playSound(AudioClip clip) {
		if (!Global.soundOpen) {
			return;
		}
		sound.clip = clip;
		sound.Play ();
	}
}
