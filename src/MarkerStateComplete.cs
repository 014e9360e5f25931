/*
 * Marker carrying a stateOff reference; its action is the plain base action.
 */
using UnityEngine;

public class MarkerStateComplete : Marker {
	public State stateOff;
	
	
	protected override void MakeAction ()
	{
		base.MakeAction ();
	}
}
