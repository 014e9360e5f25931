using UnityEngine;

/// <summary>
/// The player: its gaze picks targets, its tongue eats them, and it jumps between markers.
/// </summary>
public class Frog : Unit {
    public static float startLevelTime;

    public GameObject allPlayer;
    public GameObject rotator;
    public Camera playerCamera;
    public Renderer skine;
    public Animator myAnimator;
    public AudioSource tongueSound;
    public AudioSource eatSound;
    public AudioSource eatFishSound;
    public GameObject fakeFly;
    public Vector3 ColliderStartPoint;
    [HideInInspector]
    public bool busy;
    [HideInInspector]
    public bool iCanEatFly = true;
    [HideInInspector]
    public bool checkOnTriggerStay;
    [HideInInspector]
    public BaseOject unitIDetected;

    void Awake() {
        Events.GetPlayer += GetPlayer;
    }

    private Frog GetPlayer() {
        return this;
    }

    protected override void AfterStart() {
        startLevelTime = Time.time;
        //the gaze (the tongue's reach) as the level starts
        BoxCollider gaze = GetComponent<BoxCollider>();
        if (gaze != null) {
            ColliderStartPoint = gaze.center;
        }
    }

    protected override void AfterUpdate() {
        //what stays in the gaze was checked again this frame
        checkOnTriggerStay = false;
    }

    //the gaze meets something: a fly, a bad fly or a marker
    void OnTriggerEnter(Collider other) {
        BaseOject triggered = other.GetComponent<BaseOject>();
        // An eaten fly held in the mouth has its BaseOject off and is no target.
        if (triggered != null && triggered.enabled && Events.FrogDetectedObject != null) {
            Events.FrogDetectedObject(this, triggered);
        }
    }

    //after a bite what is still in the gaze is detected again
    void OnTriggerStay(Collider other) {
        if (checkOnTriggerStay) {
            OnTriggerEnter(other);
        }
    }

    void OnTriggerExit(Collider other) {
        BaseOject triggered = other.GetComponent<BaseOject>();
        if (triggered != null && triggered.enabled && Events.FrogLostObject != null) {
            Events.FrogLostObject(this, triggered);
        }
    }

    public void MakeMove(int type) {
    }

    void OnDestroy() {
        Events.GetPlayer -= GetPlayer;
    }
}
