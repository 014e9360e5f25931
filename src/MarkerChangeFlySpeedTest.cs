/*
 * Marker carrying a newSpeed value; its action is the plain base action.
 */
using UnityEngine;

public class MarkerChangeFlySpeedTest : Marker {
	
	public float newSpeed;
	
	
	protected override void MakeAction ()
	{
		base.MakeAction ();
	}
}
