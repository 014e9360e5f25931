/*
 * A Fly variant that begins as the normal fly type, changes behaviour at once and turns off death
 * checking; its death hooks do nothing.
 */
using UnityEngine;


using Assets.SyranexAPI.Scripts;

public class BadFly : Fly {

    protected override void AfterStart ()
    {
        currentFlyType = flyType.normalFly;
        
        ChangeBehaviour();
        
        _CheckDeath = false;
    }

    protected override void AfterUpdate (){

    }

    public void SetNormalFlyType(){
        SetNewPoint();
    }

    protected override void CheckDeath ()
    {

    }

    public override void StartDeath ()
    {

    }

    public override void StopDeath ()
    {

    }
}
