/*
 * Shows a countdown on textTimer and, when it runs out, switches to or from the Gui2dMultiplayer
 * window, as changeType sets. RefreshWindow activates this object, resets timer to time and starts
 * timeCheck, which waits a second, decrements, redraws and repeats.
 */
using UnityEngine;
using System.Collections;

public class goTo2dWindow : MonoBehaviour {
	
	public enum type {
		to2d,
		to3d
	}

	public type changeType;
	public TextMesh textTimer;
	public int time;
	public Gui2dMultiplayer gui2d;
	
	// timer
	private int timer;
	
	public Frog frog;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// count down once per second, then switch the window
	IEnumerator timeCheck() 
	{
		yield return new WaitForSeconds(1);
		timer--;
		textTimer.text = timer.ToString();
		// The switch happens only once timer drops below zero: with time 3 the text reads 3, 2, 1,
		// 0, -1, and the switch comes about four seconds after RefreshWindow.
		if (timer >=0) {
			StartCoroutine(timeCheck());
		}else {
			if (changeType == type.to2d) {
				ChangeWindowTo2d();
			} 
			
			if (changeType == type.to3d) {
				ChangeWindowTo3d();
			}
		}
	}
	
	public void ChangeWindowTo2d ()
	{
			
		
		gameObject.SetActive(false);
		
		if (gui2d != null && !gui2d.gameObject.active) {   
			gui2d.gameObject.SetActive(true);}
		
		if (gui2d != null)   {
			gui2d.SwitchTo2d();}
		
	}   
	
	public void ChangeWindowTo3d ()
	{
		
		// Going to 3D turns the frog collider back on after the create and join buttons turned it
		// off.
		if (frog != null)  {
			frog.gameObject.GetComponent<Collider>().enabled = true;}
		
		gameObject.SetActive(false);
		
		if (gui2d != null)   {
			gui2d.SwitchTo3d();}
		
		if (gui2d != null && gui2d.gameObject.active) {   
			gui2d.gameObject.SetActive(false);}
		
	}  
	
	public void RefreshWindow ()
	{
		gameObject.SetActive(true);
		timer = time;
		textTimer.text = timer.ToString();
		StartCoroutine(timeCheck());
	}
}
