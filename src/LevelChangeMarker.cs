/*
 * A marker that reports a successful level finish to the analytics events and then runs the base
 * marker action.
 */
using UnityEngine;
using Assets.SyranexAPI.Scripts;

public class LevelChangeMarker : Marker {
	public FlowController.StageNames goToStage;
	public int levelId;
	
	protected override void MakeAction ()
	{
        // The data are the scene name, "Success", an empty field and the seconds since
        // Frog.startLevelTime. They are sent before the base action, which may deactivate this
        // object.
        SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.LevelFinish, new string[]{ Application.loadedLevelName, "Success", "", (Time.time - Frog.startLevelTime).ToString() });
		base.MakeAction ();
	}
}
