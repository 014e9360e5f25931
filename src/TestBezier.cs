/*
 * Moves a Fly unit along a Bezier curve that it creates, steering toward a target point sampled by
 * distance along that curve. SetStartParametrs must run first: it casts the unit, builds the curve
 * object, subscribes End to the curve's end event and holds movement for a random wait. Each
 * AfterUpdate speeds up toward the unit's speed, moves the target point forward once the unit gets
 * close, and turns toward it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestBezier : UnitsBehaviour
{
    private Bezier bz;
    public GameObject bezierObject;
    private GameObject _bezierObject;
    private float dist;
    private Vector3 bPoint;
    private Vector3 myDirrection;
    private float distanceToPoint = 0.0005f;
    private float accel = 0.1f;

    private Fly meFly;
    private Vector3 lastPosition;
    private float mySpeed;
    public float distanceSmooth;

    private Quaternion to;
    public float rotateSpeed;

    private float waitTime;
    public Vector2 waitCoef;
    private bool stop;

    private void Start()
    {
        if (bz != null)
        {
            makeStep(0);
        }
    }

    protected override void AfterUpdate()
    {
        if (!stop) myMoveUpdate();
        myRotateUpdate();
    }

    private void myMoveUpdate()
    {
        if (meFly.speed > mySpeed)
        {
            mySpeed += accel * Time.deltaTime;
        }
        lastPosition = myTransform.position;

        // This is a squared distance, so distanceSmooth is in squared units; for example, 0.25
        // triggers within 0.5 units.
        distanceToPoint = Vector3.SqrMagnitude(myTransform.position - bPoint);
        if (distanceToPoint < distanceSmooth)
        {
            makeStep(distanceToPoint);
        }

        myTransform.position += mySpeed * myDirrection * Time.deltaTime;
    }

    private void makeStep(float ddist)
    {
        // The step grows with the current speed; while mySpeed is still 0 the sampled point does
        // not move.
        dist += mySpeed * Time.deltaTime / 10;
        bPoint = bz.EvaluateFromDistance(dist);
        distanceToPoint = Vector3.SqrMagnitude(bPoint - transform.position);
        myDirrection = (bPoint - transform.position).normalized;
        Debug.DrawLine(transform.position, bPoint, Color.red, 10f);
        // Keeps stepping while the new point is nearer than ddist; a call with 0 steps exactly
        // once.
        if (ddist > distanceToPoint) makeStep(ddist);
    }

    protected void myRotateUpdate()
    {
        to = Quaternion.LookRotation(bPoint - myTransform.position);
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, to, Time.deltaTime * rotateSpeed);
    }

    protected void End()
    {
        // Unsubscribes before the curve object is destroyed, so this handler is no longer
        // registered with it.
        bz.endBezier -= End;
        Destroy(_bezierObject);
        dist = 0;
        EndBehaviour();
    }

    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;
        base.SetStartParametrs(action, 0, _meUnit);

        stop = true;
        start = true;
        mySpeed = 0;
        // Movement stays stopped for a time between waitCoef.x and waitCoef.y seconds, though
        // rotation still runs.
        waitTime = UnityEngine.Random.Range(waitCoef.x, waitCoef.y);
        StartCoroutine(waitSomeTime());
        

        _bezierObject = Instantiate(bezierObject);
        bz = _bezierObject.GetComponent<Bezier>();

        if (meFly.unitMoveController != null)
        {
            _bezierObject.transform.position = meFly.unitMoveController.transform.position;
            _bezierObject.transform.parent = meFly.unitMoveController.transform;
            bz.endBezier += End;
            makeStep(0);
        }
    }

    private IEnumerator waitSomeTime()
    {
        yield return new WaitForSeconds(waitTime);
        stop = false;
    }
}
