/*
 * Flies a unit along a sine-shaped path. The target point advances along the start direction with
 * progress and swings along a normal by distance/2 times sin(1.5·π·progress). Each frame the fly
 * steps toward it, turning toward its movement only when off by more than 2°.
 */
using System;
using UnityEngine;

public class FlyBySinBehaviour : UnitsBehaviour
{
    private Vector3 normal;
    private Vector3 lastNormal;
    private Fly meFly;
    Vector3 lastPosition;
    private float sinCoef = 1.5f;

    protected override void AfterUpdate()
    {
        myMoveUpdate();
        myRotateUpdate();
    }
    protected void myMoveUpdate()
    {
        lastPosition = myTransform.position;
        float p = progress;
        // For example, distance 4 at progress 1/3 gives the peak offset of 2; at progress 1 the
        // sine is −1, ending 2 units on the opposite side.
        Vector3 direction = (pointStart + startDirrection * distance * p + normal * distance / 2 * Mathf.Sin(Mathf.PI * p * sinCoef) - myTransform.position).normalized;
        if (myTransform.position.y <= meFly.minY && direction.y < 0)
            direction = new Vector3(direction.x, -direction.y, direction.z);
        myTransform.position += direction * Time.deltaTime * aps;
    }

    protected void myRotateUpdate()
    {
        Vector3 movement = myTransform.position - lastPosition;
        if (myTransform.forward != movement.normalized && Vector3.Angle(myTransform.forward, movement.normalized) > 2)
        {
            myTransform.forward = Vector3.RotateTowards(myTransform.forward, movement.normalized, Time.deltaTime * meFly.rotateSpeed, 0.1f);
        }
    }

    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;
        base.SetStartParametrs(action, _liveTime * 2 / Mathf.PI, _meUnit);
        // The first run picks any orthogonal normal; later runs on the same component also take
        // the previous normal into account.
        if (lastNormal != Vector3.zero)
            normal = MyMath.getRandomOrtoMore90(startDirrection, lastNormal);
        else
            normal = MyMath.getRandomOrto(startDirrection);
        lastNormal = normal;
        start = true;
    }


}
