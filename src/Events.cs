/*
 * Global event hub made of static delegate fields. The Func fields are queries answered by
 * whichever component assigns them, and the Action fields are notifications that listeners add to.
 * Because the fields are static, they are shared across the whole game and are null until
 * something assigns them. Invoking one while it is still null throws a NullReferenceException, so
 * a caller must check it first or rely on a listener already being set.
 */
using UnityEngine;
using System;


public class Events {
    public static Func<Frog> GetPlayer;
    public static Func<GameObject> AllPlayer;
    public static Func<int, int, bool> isCollection;

    public static Action EndOfTime;
    public static Action<string, string> sendTimes;

    public static Action<float> AddTime;

    public static Action<Frog, BaseOject> FrogDetectedObject;
    public static Action<Frog, BaseOject> FrogLostObject;
    public static Action<Frog, Fly> FrogDetectedFly;
    public static Action<Frog, Fly> FrogLostFly;
    public static Action<Frog, BadFly> FrogDetectedBadFly;
    public static Action<Frog, BadFly> FrogLostBadFly;
    public static Action<Frog, Marker> FrogDetectedMarker;
    public static Action<Frog, Marker> FrogLostMarker;
    
    public static Action<Fly> FlyDeath;
    public static Action<Fly> FishDeath;
    
    public static Action<Fly, Frog> FrogEatFly;
    public static Action<Fly, Frog> FrogEatFish;
    public static Action<Marker, Frog> FrogEatBonus;
    
    public static Action<Marker> MarkerAction;
    
    public static Action<Vector3, int> PlayerFrogJump;
    public static Action FinishJump;
    
    public static Action<FlowController.StageNames, int> ChangeStage;
    
    public static Action<Bonus> BonusCapture;
    public static Action<CollectionItem> CollectionCapture;  
    public static Func<Achievement, bool> AchievementCapture;

    public static Action<Unit, Type, Vector3, float> ChangeBehaviourForUnit;
    
    public static Action<State, State> ActivateNewState;
    public static Action<State> ExitState;
    
    public static Action<float> FocusCoef;
    public static Action<float, FovFieldWithAction, bool> FovCoef;
    public static Action<float> VagnetCoef;
    public static Action FovEnd;
    
    public static Action SaveLevelData;
    
    public static Action<Transform, GuiStructures.GuiBaseInformation> MakeGuiWindow;
    
    public static Action ChangeWaterNormal;
    public static Action ChangeWaterUnder;
    
    public static Action<ShowMarkerWay> AddMarkerWay;
    public static Action<ShowMarkerWay> RemoveMarkerWay;

    public static Action<float> NewTongueSize;
    public static Action<float> NewFlySpeed;

    public static Action<Fly> newAim;
}
