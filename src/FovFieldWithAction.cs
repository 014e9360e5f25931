/*
 * While the player is in the zone, this marker asks Events for a narrowed field of view and
 * listens for FovEnd. FovEnd shows activeObject. Leaving the zone restores 110, hides the object
 * and stops listening.
 */
using UnityEngine;

public class FovFieldWithAction : Marker {

	public GameObject activeObject;
	public float MyfovMin;
	
	public override void MarkerStart ()
	{
		base.MarkerStart ();
		Events.FovCoef(MyfovMin, this, true);
		Events.FovEnd+=EndFov;
		
	}
	
	public override void MarkerStop ()
	{
		base.MarkerStop ();
		Events.FovCoef(110f, this, false);
		if(activeObject!=null) activeObject.SetActive(false);
		Events.FovEnd-=EndFov;
	}
	
	/// <summary>
	/// Unsubscribes itself, so each start reveals the object at most once.
	/// </summary>
	public void EndFov() {
		if(activeObject!=null) activeObject.SetActive(true);
		Events.FovEnd-=EndFov;
	}
	
	protected override void ShowVizual () {
		
	}

	/// <summary>
	/// Drops the handler so the event never calls a destroyed marker.
	/// </summary>
	void OnDestroy() {
		Events.FovEnd-=EndFov;
	}
}
