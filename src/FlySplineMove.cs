/*
 * Flies a unit along a spline. Each start instantiates a fresh spline object, whose MegaShape the
 * unit move controller fills with a random Bezier path. Movement chases a point bPoint on the
 * curve, which advances by arc length as the fly nears it or overshoots it, while rotation slerps
 * toward the curve heading. EndBehaviour destroys the spline copy once the walked length exceeds
 * the curve length.
 */
using UnityEngine;
using System;

public class FlySplineMove : UnitsBehaviour
{
    private MegaShape ms;
    public GameObject splineObject;
    private GameObject _splineObject;
    private float dist;
    private Vector3 bPoint;
    private Vector3 myDirrection;
    private float distanceToPoint = 0.0005f;

    private Fly meFly;
    Vector3 lastPosition;
    private float accel = 0.1f;
    public float distanceSmooth;
    private float lastDist;
    private Vector3 rotate = Vector3.zero;
    private float aPassProgress;
    private Quaternion to;
    public float rotateSpeed;
    private float waitTime;
    public Vector2 waitCoef;
    private bool stop;

    void Start()
    {
        
        // Runs only if SetStartParametrs has already set ms; a ddist of 0 never triggers the extra
        // recursive steps.
        if (ms != null)
        {
            makeStep(0, 0);
        }
    }

    protected override void AfterUpdate()
    {
        if(!stop)
            myMoveUpdate();
        myRotateUpdate();
    }

    private void myMoveUpdate()
    {
        if(meFly.speed > aps)
            aps += accel * Time.deltaTime;
        lastPosition = myTransform.position;
            // Squared distance, which is compared with distanceSmooth; its root limits the step
            // length.
            distanceToPoint = Vector3.SqrMagnitude(myTransform.position - bPoint);
        // A growing distance means bPoint was passed, so the point is advanced then as well as
        // when the fly is close.
        if (distanceToPoint < distanceSmooth || lastDist < distanceToPoint)
        {
            makeStep(distanceToPoint, 0);
        }
        lastDist = distanceToPoint;
        // Capping the step at the remaining distance keeps the fly from passing bPoint within one
        // frame.
        myTransform.position += Mathf.Min(aps * Time.deltaTime, Mathf.Sqrt(distanceToPoint)) * myDirrection;
    }

    /// <summary>
    /// Adds aps·deltaTime to the walked length and samples the curve at that fraction of its
    /// length. If the new point is nearer than ddist, it advances again, up to three extra times
    /// (iter 0 to 3), so one call can make at most four advances.
    /// </summary>
    private void makeStep(float ddist, int iter)
    {
        dist += Time.deltaTime * aps;
        if (dist > ms.GetCurveLength(0))
        {
            EndBehaviour();
        }
        else
        {
            float t = 0;
            aPassProgress = dist / ms.GetCurveLength(0);
            bPoint = ms.InterpCurve3D(0, aPassProgress, ms.normalizedInterp, ref t);
            distanceToPoint = Vector3.SqrMagnitude(bPoint - transform.position);
            myDirrection = (bPoint - transform.position).normalized;
            if (iter < 3)
            {
                if (ddist > distanceToPoint)
                {
                    makeStep(ddist, iter + 1);
                }
            }
        }
    }

    protected void myRotateUpdate()
    {
        // Converts 0.01 into a fraction of curve length so the look-ahead point lies 0.01 units
        // further along the curve. The heading from bPoint to that point is combined with the
        // spline's rotation and the rotate offset.
        float step = 0.01f / ms.GetCurveLength(0);
        Vector3 ahead = ms.InterpCurve3D(0, aPassProgress + step, ms.normalizedInterp);
        Quaternion extraRotation = Quaternion.Euler(rotate);
        Quaternion heading = Quaternion.LookRotation(ahead - bPoint);
        transform.rotation = Quaternion.Slerp(transform.rotation, ms.transform.rotation * heading * extraRotation, rotateSpeed);
    }


    public override void EndBehaviour()
    {
        Destroy(_splineObject);
        dist = 0;
        base.EndBehaviour();
    }




    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;
        base.SetStartParametrs(action, 0, _meUnit);
        start = true;
        aps = 0;
        stop = false;
        _splineObject = Instantiate(splineObject);
        ms = _splineObject.GetComponent<MegaShape>();
        if (meFly.unitMoveController != null)
        {
            meFly.unitMoveController.makeRandomBesier(5, meFly, ms);
        }
    }


}
