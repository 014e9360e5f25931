using UnityEngine;
using System;

/// <summary>
/// The base of the frog and the flies: where it aims next, the swarm that made it, and the
/// behaviour it runs. Start and Update call AfterStart and AfterUpdate for subclasses.
/// </summary>
public class Unit : BaseOject {
    //fly or fish
    public enum flyAnimal {
        fly, fish
    }

    [HideInInspector]
    public Vector3 newAim;
    [HideInInspector]
    public int swormId;
    [HideInInspector]
    public Sworm sworm;
    [HideInInspector]
    public float minY;
    [HideInInspector]
    public UnitsMoveController unitMoveController;

    protected Func<Unit, Vector3> newAimFunction;
    protected Func<Unit, Vector3> newRunAimFunction;

    //the behaviour started last; it is off again once it has ended
    protected UnitsBehaviour currentBehaviour;

    public void AddNewAimFunction(Func<Unit, Vector3> function) {
        newAimFunction = function;
    }

    public void AddNewRunAimFunction(Func<Unit, Vector3> function) {
        newRunAimFunction = function;
    }

    //the behaviour of that type goes on toward newAim, every other behaviour of the unit goes off
    public void SetCurrentBehaviour(Type behaviour, Action returnFunction, float liveTime) {
        UnitsBehaviour chosen = null;
        foreach (UnitsBehaviour b in GetComponents<UnitsBehaviour>()) {
            if (chosen == null && b.GetType() == behaviour) {
                chosen = b;
            }
        }
        StartBehaviour(chosen, returnFunction, liveTime);
    }

    protected void StartBehaviour(UnitsBehaviour chosen, Action returnFunction, float liveTime) {
        foreach (UnitsBehaviour b in GetComponents<UnitsBehaviour>()) {
            if (b != chosen) {
                b.enabled = false;
            }
        }
        currentBehaviour = chosen;
        if (chosen != null) {
            chosen.enabled = true;
            chosen.SetStartParametrs(returnFunction, liveTime, this);
        }
    }

    private void Start() {
        this.AfterStart();
    }
    private void Update() {
        //the behaviour has ended: pick the next one (also for a bad fly, whose AfterUpdate is empty)
        if (currentBehaviour != null && !currentBehaviour.enabled) {
            ChangeBehaviour();
        }
        this.AfterUpdate();
    }

    public virtual void ChangeBehaviour() {
    }

    protected virtual void AfterStart() {
    }
    protected virtual void AfterUpdate() {
    }
}
