/*
 * Makes a fly hover in front of a detected frog. Points are set straifDistance in front of a look
 * point on the frog, each jittered sideways by straifRight, with the last one closer at 70% of
 * that distance. A coroutine advances the target index every liveTime/4 seconds. Meanwhile the fly
 * closes a fixed fraction of the gap each frame and turns to face the look point; losing the frog
 * returns it to normal flight.
 */
using UnityEngine;
using System.Collections;
using System;

public class FlyStraif : UnitsBehaviour
{
    private Vector3 normal;
    private Vector3 lastNormal;
    private Fly meFly;
    Vector3 lastPosition;
    private Frog frog;
    private Vector3 lookPoint;
    private int straifpoints = 4;
    private Vector3[] points;
    private Vector3 pointCenter;
    private float straifDistance = 0.34f;
    private float straifRight = 0.05f;
    public int nextN;
    private float timeCoef;

    protected override void AfterUpdate()
    {
        myMoveUpdate();
        myMoveRotateToFrog();
    }
    private void myMoveUpdate()
    {
        lastPosition = myTransform.position;
        Vector3 nextPoint = points[Mathf.Min(nextN, points.Length - 1)];
        // Each frame closes deltaTime/timeCoef of the remaining gap; for example, timeCoef 0.5
        // with a 0.02 s frame moves the fly 4% of the way.
        myTransform.position += (nextPoint - myTransform.position) * (1f/timeCoef) * Time.deltaTime;
        if (meFly.FrogDetected == null)
        {
            meFly.SetNormalFlyType();
        }
    }

    private void myMoveRotateToFrog()
    {
        Vector3 toLookPoint = -(myTransform.position - lookPoint);
        if (myTransform.forward != toLookPoint.normalized && Vector3.Angle(myTransform.forward, toLookPoint.normalized) > 2)
        {
            myTransform.forward = Vector3.RotateTowards(myTransform.forward, toLookPoint.normalized, Time.deltaTime * 3 * meFly.rotateSpeed, 0.01f);
        }
    }

    public override void SetStartParametrs(Action action, float _liveTime, Unit _meUnit)
    {
        meFly = (Fly)_meUnit;

        frog = meFly.FrogDetected;
        if (frog != null)
        {
            lookPoint = frog.transform.position + frog.ColliderStartPoint / 2;
        }
        else
        {
            meFly.SetNormalFlyType();
        }
        nextN = 0;
        base.SetStartParametrs(action, _liveTime, _meUnit);
        points = new Vector3[straifpoints];
        // For example, liveTime 2 with 4 points switches the target every 0.5 s.
        timeCoef = liveTime / straifpoints;
        calculateStraifPoints();
        StartCoroutine(NextPoint());
        start = true;
    }

    private IEnumerator NextPoint()
    {
        yield return new WaitForSeconds(timeCoef);
        nextN++;
        if(meFly.FrogDetected != null)
            if(straifpoints - 1 <= nextN)
                calculateStraifPoints();
        StartCoroutine(NextPoint());
    }

    private void calculateStraifPoints()
    {
        if (meFly.FrogDetected != null)
        {
            pointCenter = lookPoint - meFly.FrogDetected.transform.forward * straifDistance;
            for (int i = 0; i < straifpoints; i++)
            {
                points[i] = pointCenter + MyMath.getRandomOrto(lookPoint - pointCenter) * straifRight;
            }

            points[straifpoints - 1] = lookPoint - meFly.FrogDetected.transform.forward * straifDistance * 0.7f;
        }
    }
}
