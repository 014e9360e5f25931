using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A fly or a fish that the frog hunts.
/// </summary>
public class Fly : Unit {
    public enum flyType {
        normalFly, runFly, straifFly
    }

    public flyAnimal _flyAnimal;
    public int subtype;
    public float speed = 1f;
    public float rotateSpeed = 1f;
    [HideInInspector]
    public Frog FrogDetected;
    [HideInInspector]
    public flyType currentFlyType;
    protected bool _CheckDeath;

    //how long the frog must hold the fly before it dies
    private float timeToDeath = 2f;
    private float deathTimer;
    private bool death;
    //how long one strafe before the frog lasts
    private float straifTime = 2f;

    void Awake() {
        Events.NewFlySpeed += NewFlySpeed;
    }

    protected override void AfterStart() {
        ChangeBehaviour();
    }

    protected override void AfterUpdate() {
        if (_CheckDeath) {
            CheckDeath();
        }
    }

    //0 when the frog has just caught the fly, 1 when it dies
    public float getFocusCoef() {
        if (!death) {
            return 0f;
        }
        return deathTimer / timeToDeath;
    }

    //next point and behaviour by the fly type
    public override void ChangeBehaviour() {
        _CheckDeath = true;
        SetNewPoint();
        UnitsBehaviour behaviour = ChooseBehaviour();
        if (behaviour == null) {
            return;
        }
        float liveTime = straifTime;
        if (currentFlyType != flyType.straifFly) {
            liveTime = Mathf.Max(Vector3.Distance(newAim, transform.position), 0.01f) / speed;
        }
        if (Events.ChangeBehaviourForUnit != null) {
            Events.ChangeBehaviourForUnit(this, behaviour.GetType(), newAim, liveTime);
        }
    }

    public void SetNewPoint() {
        if (currentFlyType == flyType.runFly && newRunAimFunction != null) {
            newAim = newRunAimFunction(this);
        }
        else if (currentFlyType == flyType.straifFly && FrogDetected != null) {
            newAim = FrogDetected.transform.position + FrogDetected.ColliderStartPoint / 2;
        }
        else if (newAimFunction != null) {
            newAim = newAimFunction(this);
        }
        else {
            newAim = transform.position;
        }
    }

    public void SetNormalFlyType() {
        currentFlyType = flyType.normalFly;
        ChangeBehaviour();
    }

    //the frog has caught the fly: a fly that can strafe strafes before the frog, any other runs
    public void RunFly() {
        if (GetComponent<FlyStraif>() != null) {
            currentFlyType = flyType.straifFly;
        }
        else {
            currentFlyType = flyType.runFly;
        }
        ChangeBehaviour();
    }

    //strafing for a strafe, a line for a run, else any wandering behaviour the fly carries
    private UnitsBehaviour ChooseBehaviour() {
        List<UnitsBehaviour> wander = new List<UnitsBehaviour>();
        UnitsBehaviour straif = null;
        UnitsBehaviour line = null;
        foreach (UnitsBehaviour b in GetComponents<UnitsBehaviour>()) {
            if (b is FlyStraif) {
                straif = b;
            }
            else if (b is FlyByLine) {
                line = b;
            }
            else {
                wander.Add(b);
            }
        }
        if (currentFlyType == flyType.straifFly && straif != null) {
            return straif;
        }
        if (currentFlyType == flyType.runFly && line != null) {
            return line;
        }
        if (wander.Count > 0) {
            return wander[UnityEngine.Random.Range(0, wander.Count)];
        }
        return line;
    }

    protected virtual void CheckDeath() {
        if (!death) {
            return;
        }
        deathTimer = Mathf.Min(deathTimer + Time.deltaTime, timeToDeath);
        if (Events.FocusCoef != null) {
            Events.FocusCoef(getFocusCoef());
        }
        //the fly dies only while the frog that holds it can eat
        if (deathTimer >= timeToDeath && FrogDetected != null && FrogDetected.iCanEatFly) {
            Die();
        }
    }

    private void Die() {
        death = false;
        _CheckDeath = false;
        foreach (UnitsBehaviour b in GetComponents<UnitsBehaviour>()) {
            b.enabled = false;
        }
        currentBehaviour = null;
        if (_flyAnimal == flyAnimal.fish) {
            if (Events.FishDeath != null) {
                Events.FishDeath(this);
            }
        }
        else {
            if (Events.FlyDeath != null) {
                Events.FlyDeath(this);
            }
        }
        if (Events.newAim != null) {
            Events.newAim(null);
        }
        if (Events.FocusCoef != null) {
            Events.FocusCoef(0f);
        }
        //eaten: no frog holds it any more
        FrogDetected = null;
    }

    public virtual void StartDeath() {
        death = true;
        deathTimer = 0f;
        if (Events.newAim != null) {
            Events.newAim(this);
        }
    }

    public virtual void StopDeath() {
        if (!death) {
            return;
        }
        death = false;
        deathTimer = 0f;
        if (Events.newAim != null) {
            Events.newAim(null);
        }
        if (Events.FocusCoef != null) {
            Events.FocusCoef(0f);
        }
    }

    private void NewFlySpeed(float newSpeed) {
        speed = newSpeed;
    }

    void OnDestroy() {
        Events.NewFlySpeed -= NewFlySpeed;
    }
}
