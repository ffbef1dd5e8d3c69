/*
 * Declares pause and in/out animation methods whose bodies are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class mapAnimation : MonoBehaviour {
	
	
	private void pause(){
	}
	
	public void animationOut(){
	}
	
	private void animationIn(){
	}
}
