// The start of the game here, doing the Unity player's part and no more: it registers a builder
// for each scene the code loads by name, made of the game's own scripts as the scene holds them,
// loads the start scene, runs frames, turns the frog's head toward targets, and prints what the
// game does. Progress is kept in the PlayerPrefs file, so a second run goes on from the first.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Stage = FlowController.StageNames;

static class Program {
    static Frog frog;
    static Inventory inventory;
    static Sworm swarm;
    static readonly Queue<Marker> targets = new Queue<Marker>();

    static void Main() {
        Host.RegisterScene("StartScene", () => new GameObject("start").AddComponent<StartScene>());
        Host.RegisterScene("MainMenuScene", Menu);
        Host.RegisterScene("Stage1", Stage1);
        Host.RegisterScene("Stage2", Stage1);
        Host.RegisterScene("AdsScene", () => new GameObject("ads").AddComponent<VirtualSkyLaunch>().VirtualSkySceneIndex = Host.SceneIndex("AdsScene"));
        Console.WriteLine("progress file: " + PlayerPrefs.FilePath);
        Events.MarkerAction += m => {
            Console.WriteLine("  marker fired: " + m.name);
            if (targets.Count > 0 && targets.Peek() == m) targets.Dequeue();
        };
        Events.FinishJump += () => Console.WriteLine("  frog landed at " + frog.allPlayer.transform.position);
        Events.ActivateNewState += (last, next) => Console.WriteLine("  " + last.name + " done, " + next.name + " begins");
        Events.MakeGuiWindow += (place, info) => Console.WriteLine("  window: " + info.GetType().Name + ", flies eaten " + inventory.flyEatedStr);
        Events.FrogEatFly += (fly, f) => Console.WriteLine("  frog ate " + fly.name);

        Host.LoadScene("StartScene");
        string scene = "", ads = null;
        for (int frame = 0; frame < 60 * 90 && ads != "MainMenuScene"; frame++) {
            if (Host.ActiveScene != scene) {
                scene = Host.ActiveScene;
                Console.WriteLine("scene loaded: " + scene);
                if (ads != null || scene == "AdsScene") ads = scene;
            }
            Look();
            Host.Step(1f / 60f);
        }
    }

    /// <summary>The player's head: toward the flies while there are any, then toward each marker in turn.</summary>
    static void Look() {
        if (!frog) return;
        Fly fly = swarm ? swarm.GetComponentsInChildren<Fly>().FirstOrDefault(x => x.enabled) : null;
        Component at = fly && inventory.flyEated < 2 ? fly : targets.Count > 0 && targets.Peek().gameObject.activeInHierarchy ? targets.Peek() : null;
        if (at) frog.rotator.transform.rotation = Quaternion.LookRotation(at.transform.position - frog.transform.position);
    }

    /// <summary>The controllers and the player as every scene holds them: a root that jumps, the
    /// head's rotator, and the camera that is the frog, with its gaze collider 3 long ahead.</summary>
    static void Player() {
        var flow = new GameObject("flow").AddComponent<FlowController>();
        new GameObject("units").AddComponent<UnitsController>().flowController = flow;
        new GameObject("objects").AddComponent<ObjectsController>().flowController = flow;
        inventory = new GameObject("inventory").AddComponent<Inventory>();
        inventory.flowController = flow;
        inventory.flyScoreCoef = new float[] { 10, 20 };
        inventory.scoreToStar = 15;

        var root = new GameObject("player");
        var rotator = Host.NewChild(root, "rotator");
        var head = Host.NewChild(rotator, "head");
        var gaze = head.AddComponent<BoxCollider>();
        gaze.isTrigger = true;
        gaze.center = new Vector3(0, 0, 1.5f);
        gaze.size = new Vector3(0.5f, 0.5f, 3);
        flow.player = frog = head.AddComponent<Frog>();
        frog.allPlayer = root;
        frog.rotator = rotator;
        frog.playerCamera = head.AddComponent<Camera>();
        frog.skine = head.AddComponent<MeshRenderer>();
        frog.myAnimator = head.AddComponent<Animator>();
        frog.tongueSound = head.AddComponent<AudioSource>();
        frog.eatSound = head.AddComponent<AudioSource>();
        frog.eatFishSound = head.AddComponent<AudioSource>();
        frog.fakeFly = Host.NewChild(Host.NewChild(head, "mouth"), "fake fly");
        frog.fakeFly.SetActive(false);
        var jump = head.AddComponent<FrogMoveBehaviour>();
        jump.moveType = 1;
        jump.timeSpeed = 0.5f;
        jump.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0));
        jump.jumpDownRotate = new AnimationCurve(new Keyframe(0, 0));
        jump.jumpStartSound = head.AddComponent<AudioSource>();
        targets.Clear();
    }

    static T Put<T>(string name, Vector3 at, Component stage = null) where T : Marker {
        var go = stage ? Host.NewChild(stage.gameObject, name) : new GameObject(name);
        go.transform.position = at;
        go.AddComponent<SphereCollider>().radius = 0.2f;
        T marker = go.AddComponent<T>();
        marker.time = 1f;
        targets.Enqueue(marker);
        return marker;
    }

    /// <summary>A level in two stages: a swarm ahead whose flies the frog must eat, then a jump
    /// marker to the left, a marker that ends the level, and the window of flies eaten.</summary>
    static void Stage1() {
        Player();
        var gui = new GameObject("gui").AddComponent<GuiController>();
        gui.inventory = inventory;
        gui.totalScoreWindow = Host.NewPrefab("flies eaten window");
        gui.totalScoreWindow.AddComponent<TotalScore>().flyCount = Host.NewChild(gui.totalScoreWindow, "count");
        gui.totalScoreWindow.GetComponent<TotalScore>().flyCount.AddComponent<TextMesh>();

        var fly = Host.NewPrefab("fly");
        Fly f = fly.AddComponent<Fly>();
        f.subtype = 1;
        f.speed = 0.2f;
        fly.AddComponent<SphereCollider>().radius = 0.05f;
        fly.AddComponent<FlyBySinBehaviour>();
        fly.AddComponent<FlyByLine>();
        swarm = new GameObject("swarm").AddComponent<Sworm>();
        swarm.transform.position = new Vector3(0, 0, 1.5f);
        swarm.unit = new List<GameObject> { fly };
        swarm.minMaxBigSphere = new Vector2(0.1f, 0.2f);
        swarm.minMaxSmallSphere = new Vector2(0.02f, 0.05f);
        swarm.minUnitsCount = 2;
        swarm.unitsCountInTheHeap = new Vector2(2, 2);
        swarm.heapsTimeToChangePlace = new Vector2(1, 1);
        swarm.hight = new AnimationCurve(new Keyframe(0, 0));

        var hunt = new GameObject("stage: eat two flies").AddComponent<FlyCountState>();
        hunt.flyCountEated = 2;
        var way = new GameObject("stage: the way out").AddComponent<State>();
        hunt.nextState = way;
        way.gameObject.SetActive(false);
        MoveMarker jump = Put<MoveMarker>("jump", new Vector3(-2, 0, 0), way);
        jump.moveType = 1;
        Put<LevelChangeMarker>("level end", new Vector3(0, 0, -2), way).goToStage = Stage.MainMenuScene;
        Host.NewChild(way.gameObject, "window place").AddComponent<ShowGuiObject>().element = ShowGuiObject.guiElements.totalResults;
    }

    /// <summary>The level map: level 0 (Stage1) opens level 1 (Stage2); a gaze marker for each.</summary>
    static void Menu() {
        Player();
        swarm = null;
        new GameObject("account panel").AddComponent<Assets.SyranexAPI.Scripts.UI.FNUIBase>();
        new GameObject("levels").AddComponent<Levels>().levels = new[] {
            new Levels.Level { id = 0, levelIdThaIWillOpen = 1, state = Levels.levelState.open },
            new Levels.Level { id = 1, levelIdThaIWillOpen = 2, state = Levels.levelState.close }
        };
        LevelChangeMainMenuMarker[] markers = new[] { Stage.Stage1, Stage.Stage2 }.Select((stage, id) => {
            var m = Put<LevelChangeMainMenuMarker>("level " + id, new Vector3(id - 0.5f, 0, 2));
            m.levelId = id;
            m.goToStage = stage;
            m.inventory = inventory;
            GameObject Child(string n) => Host.NewChild(m.gameObject, n);
            m.open = Child("open");
            m.close = Child("close");
            m.complete = Child("complete");
            m.circleView = Child("circle");
            m.starsObj = Enumerable.Range(0, 6).Select(i => Child("star " + i)).ToList();
            m.name = Child("name").AddComponent<TextMesh>();
            m.score = Child("score").AddComponent<TextMesh>();
            return m;
        }).ToArray();
        // Once the markers show their state, print it and gaze the last open level.
        Host.NewChild(markers[0].gameObject, "report").AddComponent<MenuReport>().markers = markers;
    }

    class MenuReport : MonoBehaviour {
        public LevelChangeMainMenuMarker[] markers;
        System.Collections.IEnumerator Start() {
            yield return new WaitForSeconds(0.2f);
            foreach (var m in markers) {
                string state = m.complete.activeSelf ? "complete, score " + m.score.text + ", stars " + m.starsObj.Take(3).Count(s => s.activeSelf)
                    : m.open.activeSelf ? "open" : "closed";
                Console.WriteLine("  level " + m.levelId + ": " + state);
            }
            targets.Clear();
            targets.Enqueue(markers.LastOrDefault(m => m.open.activeSelf) ?? markers.First(m => m.complete.activeSelf));
        }
    }
}
