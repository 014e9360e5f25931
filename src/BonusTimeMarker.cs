using UnityEngine;

/// <summary>
/// Holds bonusTime for code that handles the MarkerAction event. The action itself only runs the
/// base.
/// </summary>
public class BonusTimeMarker : Marker {
	public float bonusTime;
	
	protected override void MakeAction ()
	{
		base.MakeAction ();
	}
}
