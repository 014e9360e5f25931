/*
 * A jump marker tied to a GUI board. Triggering it fires the board's first action, and finishing
 * the jump fires the configured action and messages notifyTarget.
 */
using UnityEngine;

public class GuiBoardjumpMarker : MoveMarker {
	public GameObject notifyTarget;
	public string methodName;
	public Gui3dButton.buttonsAction action;
	public Gui3dButton myGuiBoard;

	/// <summary>
	/// Lets other objects trigger the action directly, without waiting for the dwell timer.
	/// </summary>
	public void Make() {
		MakeAction();
	}

	public override void finishWork ()
	{
		base.finishWork ();
		// Runs after the base has re-enabled the collider and renderers. SendMessage calls
		// methodName on notifyTarget's components.
		myGuiBoard.MakeButtonAction(action);
		if(notifyTarget!=null)
		notifyTarget.SendMessage(methodName);
	}

	protected override void MakeAction ()
	{
		myGuiBoard.MakeButtonFirstAction();
		base.MakeAction ();
	}
}
