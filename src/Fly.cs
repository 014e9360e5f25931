using UnityEngine;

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

    public float getFocusCoef() {
        return 0f;
    }

    public void ChangeBehaviour() {
    }

    public void SetNewPoint() {
    }

    public void SetNormalFlyType() {
    }

    public void RunFly() {
    }

    protected virtual void CheckDeath() {
    }
    public virtual void StartDeath() {
    }
    public virtual void StopDeath() {
    }
}
