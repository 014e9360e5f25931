/*
 * A State that, once the player is within distanceToEnterStay, calls Enter each frame and adds the
 * frame time until it passes time, then completes. A time of 0 makes the timer stay at zero, so it
 * never completes.
 */
using UnityEngine;

public class TimeState : State {

    public float time;
    float timer;

    bool infinity;

    public override void Activate (State _lastState)
    {
        if(time == 0){
            infinity = true;
        }
        timer = 0;
        enterStay = false;
        base.Activate (_lastState);
    }

    public override void Enter ()
    {
        base.Enter ();

        if(!infinity){
            timer += Time.deltaTime;
        }

        if(timer > time){
            Complete();
        }
    }

    public override void Complete ()
    {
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
        else{
            Enter();
        }
            
        
    }
}
