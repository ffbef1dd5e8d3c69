/*
 * Loads the scene named by Global.curRank in the background and holds activation until the
 * progress bar has filled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {
	
	private AsyncOperation async;
	public UISlider slider;
	
	// Use this for initialization
	IEnumerator Start () {
		slider.value = 0;
		async = SceneManager.LoadSceneAsync(Global.curRank); 
		
		async.allowSceneActivation = false;
		yield return async;
		
	}
	
	void Update () {
		// Fills at one unit per second, so the switch happens about one second in at the earliest.
		slider.value += Time.deltaTime;
		if(slider.value >= 1){
			async.allowSceneActivation= true;
		}
	}
}
