/*
 * A State that completes once the player is within distanceToEnterStay and markerDetected reports
 * detected. Each completion sends a checkpoint event, and timing is shared by all instances.
 */
using UnityEngine;

using System.Text.RegularExpressions;

using Assets.SyranexAPI.Scripts;

public class StateMarkerDetected : State {

    public Marker markerDetected;
    /// <summary>
    /// Static, so it holds the time of the latest checkpoint in any instance; -1 means none yet,
    /// which makes the first report 0 seconds.
    /// </summary>
    static float timeFromLastCheckpoint = -1;

    bool complete;
    public override void Activate ()
    {
        enterStay = false;
        base.Activate ();
    }
    public override void Enter ()
    {
        base.Enter ();

        if(markerDetected != null && markerDetected.detected){
            Complete();
            complete = true;
        }
    }

    public override void Complete ()
    {
        float timeFromCheckpoint = 0;
        if(timeFromLastCheckpoint != -1){
            timeFromCheckpoint = Time.time - timeFromLastCheckpoint;
        }
        timeFromLastCheckpoint = Time.time;
        // The checkpoint number is every digit in the object name; a name without digits gives an
        // empty string.
        string checkpointNumber = Regex.Replace(name, "[^0-9]+", string.Empty);
        // The data array holds the level name, the checkpoint digits, an empty field, and the
        // seconds since the previous checkpoint.
        string[] data = new string[] {Application.loadedLevelName, checkpointNumber, "", timeFromCheckpoint.ToString()};
        SyranexAPIEvents.Instance.SendCustomEvent (SyranexAPIEvents.EventType.Checkpoint, data, "");
        SyranexAPIDebug.LogMessage(this, string.Format("Complete: {0}", checkpointNumber));

        base.Complete ();
    }

    void Update(){
        if(!enterStay){
            if(player == null){
                player = Events.GetPlayer();
            }
            if(Vector3.Distance(player.transform.position, transform.position) < distanceToEnterStay){
                enterStay = true;
            }
        }
        else if(!complete){
            // Called each frame while near and not complete, so Enter keeps polling
            // markerDetected.detected until it is set.
            Enter();
        }
          

    }
}
