/*
 * A State that enters itself once, after the player comes within distanceToEnterStay. It then
 * counts each fly eaten by that player frog and completes when flyCountEated reaches zero. Exit
 * restores the starting count and clears both flags, so the state can run again after a later
 * Activate.
 */
using UnityEngine;

public class FlyCountState : State {

    public float flyCountEated;
    float startflyCountEated;

    bool enterOn;

    void Start(){
        // The inspector value is saved here so Exit can restore it after the countdown has
        // consumed it.
        startflyCountEated = flyCountEated;
    }

    public override void Enter ()
    {
        base.Enter ();
        Events.FrogEatFly += FrogEat;
    }

    public override void Complete ()
    {
        base.Complete ();
        Events.FrogEatFly -= FrogEat;
    }

    void FrogEat(Unit _unit, Frog _frog){
        if(_frog== player){
            flyCountEated -= 1;
            if(flyCountEated <= 0){
                Complete();
            }
        }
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
        else if(!enterOn){
            Enter();
            enterOn = true;
        }
    }

    public override void Exit ()
    {
        base.Exit ();
        flyCountEated = startflyCountEated;
        enterStay = false;
        enterOn = false;
    }

    /// <summary>
    /// Unsubscribes in case the object is destroyed while entered, so Events.FrogEatFly keeps no
    /// handler for a destroyed object.
    /// </summary>
    void OnDestroy(){
        Events.FrogEatFly -= FrogEat;
    }
}
