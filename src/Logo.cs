/*
 * Shows each logo for two seconds, then loads the "race_car" save and requests the main menu.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
	public UITexture logoUI;
	public Camera uiCamera;
	private float time;
	public Texture2D[] logos;
	private int logoIndex;
	// Use this for initialization
	void Awake () {
		resetTexture();
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// Resets to zero rather than subtracting, so the leftover part of a frame is dropped.
		if (time >= 2) {
			time = 0;
			logoIndex ++;
			if(logoIndex >= logos.Length){
				Global.load("race_car");
				Global.setRank("MainMenu");
			} else {
				resetTexture();
			}
		}
	}

	void resetTexture(){
		// Only indices 0 and 1 set a background colour; later logos keep the last one.
		switch(logoIndex){
		case 0:
			uiCamera.backgroundColor = Color.white;
			break;
		case 1:
			uiCamera.backgroundColor = Color.black;
			break;
		}
	}

}
