/*
 * Marker carrying a newSize value; its action is the plain base action.
 */
using UnityEngine;

public class MarkerChangeSizeTongue : Marker {

	public float newSize;
	
	
	protected override void MakeAction ()
	{
		base.MakeAction ();
	}
}
