/*
 * Flies a unit straight along startDirrection. It accelerates from zero by 0.2 per second until
 * aps exceeds the fly's speed, and eases its rotation 5% per frame toward a heading toward
 * pointAim fixed at start.
 */
using UnityEngine;
using System;

public class FlyByLine : UnitsBehaviour {

    private Fly meFly;
    Vector3 lastPosition;
    private float accel = 0.2f;
    private Quaternion to;
    private float minDistToCheck = 0.02f;
    private float lastDist;
    private bool stop;

    protected override void AfterUpdate()
    {
        if(!stop)
            myMoveUpdate();
        myRotateUpdate();

        if (!stop)
            checkEnd();
    }

    protected void myMoveUpdate()
    {
        if (meFly.speed > aps)
            aps += accel * Time.deltaTime;
        lastPosition = myTransform.position;

            myTransform.position += startDirrection * Time.deltaTime * aps * 2;
    }



    protected void myRotateUpdate()
    {
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, to,  0.05f);
    }

    protected void checkEnd()
    {
        // The behaviour ends within 0.02 units of pointAim, or as soon as the distance grows
        // between frames, meaning the fly has passed its closest approach. lastDist is seeded with
        // the start distance, so the first frame does not end it.
        float dist = Vector3.Distance(pointAim, transform.position);
        if (dist < minDistToCheck)
        {
            EndBehaviour();
        }
        if (lastDist < dist)
        {
            EndBehaviour();
        }
        lastDist = dist;
        
    }


    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;
        base.SetStartParametrs(action,0, _meUnit);
        lastDist = distance;
        stop = false;
        start = true;
        aps = 0;
        to = Quaternion.LookRotation(pointAim - myTransform.position);
    }

}
