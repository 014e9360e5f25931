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

    public void MakeMove(int type) {
    }
}
