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

    public void AddNewAimFunction(Func<Unit, Vector3> function) {
        newAimFunction = function;
    }

    public void AddNewRunAimFunction(Func<Unit, Vector3> function) {
        newRunAimFunction = function;
    }

    public void SetCurrentBehaviour(Type behaviour, Action returnFunction, float liveTime) {
    }

    protected virtual void AfterStart() {
    }
    protected virtual void AfterUpdate() {
    }
}
