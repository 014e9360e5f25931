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
    //the gaze's start offset, turned with the head
    public Vector3 ColliderStartPoint => transform.rotation * colliderStartCenter;
    [HideInInspector]
    public bool busy;
    [HideInInspector]
    public bool iCanEatFly = true;
    [HideInInspector]
    public bool checkOnTriggerStay;
    [HideInInspector]
    public BaseOject unitIDetected;

    //the gaze collider's centre and depth as the level starts
    private Vector3 colliderStartCenter;
    private float colliderStartSize;
    private bool underWater;

    void Awake() {
        Events.GetPlayer += GetPlayer;
        Events.NewTongueSize += NewTongueSize;
    }

    private Frog GetPlayer() {
        return this;
    }

    protected override void AfterStart() {
        startLevelTime = Time.time;
        //the gaze (the tongue's reach) as the level starts
        BoxCollider gaze = GetComponent<BoxCollider>();
        if (gaze != null) {
            colliderStartCenter = gaze.center;
            colliderStartSize = gaze.size.z;
        }
    }

    protected override void AfterUpdate() {
        //what stays in the gaze was checked again this frame
        checkOnTriggerStay = false;
        CheckWater();
    }

    //the frog is under water while its head is inside a collider tagged Water
    private void CheckWater() {
        bool under = false;
        foreach (GameObject water in GameObject.FindGameObjectsWithTag("Water")) {
            Collider c = water.GetComponent<Collider>();
            if (c != null && c.enabled && c.bounds.Contains(transform.position)) {
                under = true;
            }
        }
        if (under != underWater) {
            underWater = under;
            if (underWater && Events.ChangeWaterUnder != null) {
                Events.ChangeWaterUnder();
            }
            if (!underWater && Events.ChangeWaterNormal != null) {
                Events.ChangeWaterNormal();
            }
        }
    }

    //a longer tongue reaches further: the gaze grows forward by the new size
    private void NewTongueSize(float newSize) {
        BoxCollider gaze = GetComponent<BoxCollider>();
        if (gaze != null) {
            gaze.center = colliderStartCenter * newSize;
            gaze.size = new Vector3(gaze.size.x, gaze.size.y, colliderStartSize * newSize);
        }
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

    //jumps toward newAim with the move behaviour of that type
    public void MakeMove(int type) {
        foreach (FrogMoveBehaviour move in GetComponents<FrogMoveBehaviour>()) {
            if (move.moveType == type) {
                StartBehaviour(move, null, 0f);
                return;
            }
        }
    }

    void OnDestroy() {
        Events.GetPlayer -= GetPlayer;
        Events.NewTongueSize -= NewTongueSize;
    }
}
