/*
 * Moves a cursor object across a set of anchor points with the arrow keys and reports a confirm
 * press to a handler. Each enabled instance joins a static list, and only the last one added
 * reacts to input, so a popup opened over a menu takes focus until it is disabled. Indices marked
 * as skipped are stepped over in both directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ITVCtrl : MonoBehaviour {

	private KeyCode DPAD_CENTER = (KeyCode)10;//OK
	private int BUTTON_COUNT;//按钮个数
	public GameObject[] points;//描点位置
	private bool[] skip;
	public int index;

	public delegate void PressHandle(int index);
	private PressHandle handle;

	/// <summary>
	/// Shared focus stack; order of OnEnable calls decides which instance is on top.
	/// </summary>
	private static ArrayList itvFoucus = new ArrayList();

	void Awake(){
		BUTTON_COUNT = points.Length;
		skip = new bool[BUTTON_COUNT];
		for(int i = 0; i < BUTTON_COUNT; i ++){
			skip[i] = false;
		}
		// Places the cursor on the starting point before the first frame.
		resetPosition();
	}
	public void setPressHandle(PressHandle handle){
		this.handle = handle;
	}
	
	void OnEnable(){
		itvFoucus.Add(this);
	}
	
	void OnDisable(){
		itvFoucus.Remove(this);
	}
	
	void Update () {
		int size = itvFoucus.Count;
		// Any instance other than the newest enabled one ignores input.
		if(size > 0 && (ITVCtrl)itvFoucus[size - 1] != this){
			return;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
			getLast();
			resetPosition();
		} else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
			getNext();
			resetPosition();
		}
		
		if (Input.GetKeyDown(DPAD_CENTER) || 
			Input.GetKeyDown(KeyCode.KeypadEnter) || 
			Input.GetKeyDown(KeyCode.Return) || 
			Input.GetKeyDown(KeyCode.JoystickButton0) || 
			Input.GetMouseButtonDown(0)) {
			// Reports the highlighted index, which belongs to the points array.
			handle(index);
		}
	}
	
	private void getLast()
	{
		index--;
		// Wraps around: going back from index 0 lands on the last point.
		if (index < 0) {
			index = BUTTON_COUNT - 1;
		}
		// Recurses until it reaches a point that is not skipped.
		if(skip[index]){
			getLast();
		}
	}
	
	private void getNext()
	{
		index++;
		if (index >= BUTTON_COUNT) {
			index = 0;
		}
		if(skip[index]){
			getNext();
		}
	}

	public void resetPosition(){
		Vector3 target = points[index].transform.position;
		gameObject.transform.position = new Vector3(target.x, target.y, gameObject.transform.position.z);
	}

	public void setSkip(int index, bool skipValue){
		skip[index] = skipValue;
		// When the selected point becomes skipped, the cursor moves back to the previous allowed
		// point.
		if(this.index == index){
			getLast();
			resetPosition();
			Debug.Log(this.index);
		}
	}

}
