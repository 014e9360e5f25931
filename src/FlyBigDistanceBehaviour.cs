/*
 * Flies a unit along a randomly curved path. The target point moves along the start direction with
 * progress and is pushed sideways along a normal by distance times a random Trajectory curve
 * value. Each frame the fly steps toward that point at speed aps, then turns toward its actual
 * movement.
 */
using UnityEngine;
using System;

public class FlyBigDistanceBehaviour : UnitsBehaviour {


    private Fly meFly;
    Vector3 lastPosition;
    private Vector3 normal;
    private AnimationCurve curve;

	
    protected override void AfterUpdate()
    {
        myMoveUpdate();
        myRotateUpdate();
    }
    private void myMoveUpdate()
    {
        lastPosition = myTransform.position;
        float p = progress;
        // For example, distance 10, progress 0.5 and curve value 0.2 put the target 5 units along
        // the start direction and 2 units along the normal.
        Vector3 direction = (pointStart + startDirrection * distance * p + normal * distance * curve.Evaluate(p) - myTransform.position).normalized;
        if (myTransform.position.y <= meFly.minY && direction.y < 0)
            direction = new Vector3(direction.x, -direction.y, direction.z);
        myTransform.position += direction * Time.deltaTime * aps;
    }

    private void myRotateUpdate()
    {
        Vector3 movement = myTransform.position - lastPosition;
        if (myTransform.forward != movement.normalized)
        {
            myTransform.forward = Vector3.RotateTowards(myTransform.forward, movement.normalized, Time.deltaTime * meFly.rotateSpeed, 0.01f);
        }
    }

    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;
        if (meFly.sworm != null)
        {
            // The normal points away from the swarm centre; without a swarm it stays zero and the
            // path is straight. liveTime is halved before it is passed to the base.
            normal = (transform.position - meFly.sworm.transform.position).normalized;
        }
        curve = Trajectory.getRandomCurve();
        base.SetStartParametrs(action, _liveTime * 0.5f, _meUnit);
        start = true;
    }

}
