/*
 * Drives a 3D menu button. AfterStart maps each buttonsAction value to a handler, and
 * MakeButtonAction looks up that handler and runs it. The handlers share the objectForbutton
 * bundle, which holds lists of objects to show or hide, an optional countdown window and an
 * optional frog. The create and join handlers turn off the frog's collider, store a mode in
 * Gui2dMultiplayer.CreateJoin and restart the countdown. Ready turns the collider back on and
 * starts the game, which allows fly eating and sends a multiplayer start event. The map is only
 * built in AfterStart, so no action can run before then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.SyranexAPI.Scripts;

public class Gui3dButton : GuiItem {

	/// <summary>
	/// Bundle of scene objects that a button toggles; any list left null is skipped.
	/// </summary>
	[Serializable]
	public class ObjectsForButton {
		// what objects we use with this button
		public List<GameObject> hideWhenOn;
		public List<GameObject> showWhenOn;
		public List<GameObject> showWhenFinishJump;
		public List<GameObject> hideWhenFinishJump;
		public goTo2dWindow goTo2d;
		public Frog frog;

		// call this after button pressed
		public void Execute (bool on)
		{
			// simple cicle
			// for example turn off active
			if (hideWhenOn != null) {
				// Execute(true) hides every hideWhenOn object and shows every showWhenOn object,
				// and passing false reverses both.
				foreach(GameObject hideObj in hideWhenOn) {
					hideObj.SetActive (!on);
				}
			}
			// for example show mesh
			if (showWhenOn != null)	{
				foreach(GameObject showObj in showWhenOn)	{
					showObj.SetActive (on);
				}
			}
		}

		// call this after button pressed
		public void ExecuteAfterjump (bool on)
		{
			// simple cicle
			// for example turn off active
			if (hideWhenFinishJump != null) {
				// Same toggle for the after-jump lists, which the create, join and start paths
				// below use.
				foreach(GameObject hideObj in hideWhenFinishJump) {
					hideObj.SetActive (!on);
				}
			}
			// for example show mesh
			if (showWhenFinishJump != null)	{
				foreach(GameObject showObj in showWhenFinishJump)	{
					showObj.SetActive (on);
				}
			}
		}
	}

	public enum buttonsAction {
		ExitBoard,
		NoAction,
		createMulti,
		joinMulti,
		BackToHomeMulti,
		Ready,
		Pause,
	};

	/// <summary>
	/// Null until AfterStart fills it; every enum value gets an entry, so once it is built
	/// MakeButtonAction always finds a handler.
	/// </summary>
	public Dictionary<buttonsAction, Action> actions;

	// object that this action button own
	public ObjectsForButton objectForbutton;

	protected override void AfterStart ()
	{
		actions = new Dictionary<buttonsAction, Action> () {
			{ buttonsAction.NoAction, noAction },
			{ buttonsAction.ExitBoard, ExitBoard },
			{ buttonsAction.createMulti, CreateMultiAction },
			{ buttonsAction.joinMulti, JoinMultiAction },
			{ buttonsAction.BackToHomeMulti, BackToHomeMultiAction },
			{ buttonsAction.Ready, ReadyAction },
			{ buttonsAction.Pause, PauseAction },
		};
	}

	// make button action
	public void MakeButtonAction (buttonsAction bAct)
	{
		// find in dictionary our button
		actions[bAct]();
	}
	
	/// <summary>
	/// Applies only the first-stage lists, not the after-jump ones.
	/// </summary>
	public void MakeButtonFirstAction ()
	{
		objectForbutton.Execute(true);
	}

	public void noAction ()
	{
		Debug.Log("noAction");
	}
	

	public void ExitBoard ()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public void CreateMultiAction ()
	{
		Debug.Log("Create Action");
	
		if (objectForbutton.frog != null) {
			objectForbutton.frog.GetComponent<Collider>().enabled = false;
		}
//		ok create new room in multiplayer
		Gui2dMultiplayer.CreateJoin = 1;
		if (objectForbutton.goTo2d != null) {
			objectForbutton.goTo2d.RefreshWindow();
		}

		objectForbutton.ExecuteAfterjump(true);
	}
	
	public void JoinMultiAction ()
	{
		Debug.Log("Join Actionn");
		if (objectForbutton.frog != null) {
			objectForbutton.frog.GetComponent<Collider>().enabled = false;
		}

		Gui2dMultiplayer.CreateJoin = 2;
		if (objectForbutton.goTo2d != null) {
			objectForbutton.goTo2d.RefreshWindow();
		}

		objectForbutton.ExecuteAfterjump(true);
	}
	
	public void BackToHomeMultiAction ()
	{
		Debug.Log("Back To Home Action");
	}
	
	public void ReadyAction ()
	{
		// iCanEatFly is cleared here, but StartGame sets it true right after, so a present frog
		// ends up with its collider on and eating allowed.
		if (objectForbutton.frog != null) {
			objectForbutton.frog.GetComponent<Collider>().enabled = true;
			objectForbutton.frog.iCanEatFly = false;
		}

		StartGame();

		Debug.Log("ready Action");
	}

	public void StartGame ()
	{
		objectForbutton.ExecuteAfterjump(true);

		if (objectForbutton.frog != null) {
			objectForbutton.frog.iCanEatFly = true;
		}
		
		Debug.Log("startgame");


		// Reports the multiplayer start with three string arguments, the last being "Success".
		SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.MultiplayerStart, new string[] {string.Empty, string.Empty, "Success"}, string.Empty);
	}

	public void PauseAction ()
	{
		// Pause only stops fly eating; the collider and the object lists stay as they are.
		if (objectForbutton.frog != null) {
			objectForbutton.frog.iCanEatFly = false;
		}
		Debug.Log("Pause");
	}
}
