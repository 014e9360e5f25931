/*
 * A marker whose action sends its configured button action to the board before the base marker
 * action.
 */
using UnityEngine;

public class GuiBoardMarker : Marker {

	public Gui3dButton.buttonsAction action;
	public Gui3dButton myGuiBoard;
	
	protected override void MakeAction ()
	{
		myGuiBoard.MakeButtonAction(action);
		base.MakeAction ();
	}
}
