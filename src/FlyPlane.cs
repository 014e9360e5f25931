/*
 * Spawns flies inside the rectangle given by the BoxCollider's x and y size, centred on this
 * transform and spanned by its right and up axes. It also supplies each fly's aim points. When
 * infinity is set, a repeating check tops the flock up to flyCount. Wandering aims are random
 * points in the rectangle. Run aims sit on a circle of radius flyRadius around the fly's position
 * mirrored through the centre. makeRandomBesier builds a closed spline loop from a fly's position
 * through points on such a circle.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class FlyPlane : UnitsMoveController {
    
    public GameObject fly;
    public int flyCount;
    public float flyRadius;

    float width;
    float height;
    public bool infinity = true;
    public float startSpeed = 0.05f;
    public float minDistanceBetweenRunPoints;

    void Start () {
        width = GetComponent<BoxCollider>().size.x;
        height = GetComponent<BoxCollider>().size.y;

        for(int i = 0 ; i < flyCount; i ++){
            MakeNewUnit();
        }
        // flyRadius is clamped after the flies are made, which works because NewPoint ignores it.
        // For example, with a 3 by 1 box and flyRadius 2, 2 > 1, so the radius becomes 1/3. A
        // radius of zero or less falls back to a tenth of the shorter side.
        if(flyRadius > width || flyRadius > height){
            flyRadius = Mathf.Min(width, height) / 3;
        }
        if(flyRadius <= 0) flyRadius = Mathf.Min(width, height) / 10;
    }
    
    void OnEnable(){
        if(infinity){
            StartCoroutine(checkFlyes());
        }
    }

    void Update () {
    }

    /// <summary>
    /// Waits 3 seconds, adds at most one fly, then starts a fresh copy of itself, so the flock
    /// grows back by at most one fly per 3 seconds.
    /// </summary>
    IEnumerator checkFlyes(){
        yield return new WaitForSeconds(3);
        if(gameObject.GetComponentsInChildren<Fly>().Length < flyCount){
            MakeNewUnit();
        }
        StartCoroutine(checkFlyes());
    }

    public Fly MakeNewUnit(){
        GameObject newFly = Instantiate(fly);
        newFly.transform.position = NewPoint();
        Fly f = newFly.GetComponent<Fly>();
        // Appends a random number from 0 to 1000 to the instance name.
        f.name += "_" + ((int)(UnityEngine.Random.value * 1000)).ToString();
        f.AddNewAimFunction(NewPointForUnit);
        f.AddNewRunAimFunction(NewPointForRun);
        f.unitMoveController = this;
        newFly.transform.parent = transform;
        return f;
    }
    
    public override void makeRandomBesier (int count, Unit unit, MegaShape ms)
    {
        MegaSpline ns = ms.NewSpline();
        Vector3 center = NewCenterPoint(unit);
        // The loop centre is moved halfway from the random centre toward the unit.
        center = (unit.transform.position - center)*0.5f + center;
        for(int i = 0 ; i < count ; i ++){
            Vector3 newKnot = new Vector3();
            Vector3 newInTangent = new Vector3();
            Vector3 newOutTangent = new Vector3();

            if(i == 0){
                newKnot = unit.transform.position;
            }
            if(i > 0){
                newKnot = NewCurvePoint(center);
            }
            newInTangent = NewCurvePoint(center);
            // Mirroring the in tangent through the knot keeps the curve smooth there: a knot at
            // (1,0,0) with in tangent (2,0,0) gets out tangent (0,0,0).
            newOutTangent = 2*newKnot - newInTangent;

            ns.AddKnot(newKnot, newInTangent, newOutTangent);
        }
        ns.closed = true;
        ms.CalcLength();
        ms.gameObject.transform.position = new Vector3(0,0,0);
        ms.transform.parent = transform;
    }

    void newSpeed(float speed){
        startSpeed = speed;
    }

    protected override Vector3 NewPointForUnit(Unit fly){
        return transform.position + width * (UnityEngine.Random.value - 0.5f) * transform.right + height * (UnityEngine.Random.value - 0.5f) * transform.up; 
    }

    protected override Vector3 NewPointForRun(Unit fly){
        // Reflects the fly's position through the plane centre. Then, if the chosen circle point
        // is nearer than minDistanceBetweenRunPoints, it is pushed along the direction from the
        // fly toward the centre by the shortfall.
        Vector3 p = 2 * transform.position - fly.transform.position;
        p = NewCurvePoint(p);
        float dist = Vector3.Distance(fly.transform.position, p);
        if(dist < minDistanceBetweenRunPoints)
            p += (transform.position - fly.transform.position).normalized*(minDistanceBetweenRunPoints - dist);
        return p;
    }

    protected Vector3 NewCenterPoint(Unit unit){
        // Each extent is shrunk by 2 * flyRadius, so a circle of radius flyRadius around this
        // centre stays within the width and height spans.
        return transform.position + (width - flyRadius * 2) * (UnityEngine.Random.value - 0.5f) * transform.right + (height - flyRadius * 2) * (UnityEngine.Random.value - 0.5f) * transform.up; 
    }

    protected Vector3 NewCurvePoint(Vector3 center){
        // x is uniform in [-r, r] and y = ±sqrt(r² - x²), so the point lies on the circle, not
        // inside it. For example, r = 1 and x = 0.6 give y = ±0.8.
        float x = (UnityEngine.Random.value - 0.5f)*2 * flyRadius;
        float y = Mathf.Sqrt(flyRadius*flyRadius - x*x);
        y *= Mathf.Sign(UnityEngine.Random.value - 0.5f);
        return center + x * transform.right + y * transform.up;
    }

    protected Vector3 NewPoint(){
        return transform.position + width * (UnityEngine.Random.value - 0.5f) * transform.right + height * (UnityEngine.Random.value - 0.5f) * transform.up; 
    }

    public void OnDrawGizmosSelected(){
    }
    
    void OnDestroy(){
    }
}
