/*
 * Builds a level that LevelTest's helpers share with the other tests: a player of root, rotator
 * and head, where the head is the frog and its trigger box is the gaze. It adds the flow, unit and
 * object controllers, the inventory and camera effects. HuntingTests then puts fly planes, bad
 * flies, swarms and a bonus creator before the frog and turns it with Look or the rotator. Each
 * test runs time and reads back what the frog holds, each fly's focus, and the inventory's counts
 * by subtype.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    /// <summary>A level: the player (root, rotator, and the camera that is the frog, its gaze 3
    /// long along +z, a jump of type 1), the controllers, and fly planes.</summary>
    public abstract class LevelTest : SceneTest {
        protected Frog frog;
        protected Inventory inventory;
        protected CameraEffectController cameraEffects;
        protected Transform Root => frog.allPlayer.transform;

        protected void Level() {
            var root = new GameObject("player");
            var rotator = Host.NewChild(root, "rotator");
            // The tags are set so that code finding the rotator and camera by tag can reach this
            // player.
            rotator.tag = "Rotator";
            var head = Host.NewChild(rotator, "head");
            head.tag = "MainCamera";
            var gaze = head.AddComponent<BoxCollider>();
            gaze.isTrigger = true;
            // The gaze box covers 0 to 3 along +z and 0.5 to each side, so anything put on the z
            // axis within 3 is in view.
            gaze.center = new Vector3(0, 0, 1.5f);
            gaze.size = new Vector3(1, 1, 3);
            frog = head.AddComponent<Frog>();
            frog.allPlayer = root;
            frog.rotator = rotator;
            frog.playerCamera = head.AddComponent<Camera>();
            frog.skine = head.AddComponent<MeshRenderer>();
            frog.myAnimator = head.AddComponent<Animator>();
            frog.tongueSound = head.AddComponent<AudioSource>();
            frog.eatSound = head.AddComponent<AudioSource>();
            frog.eatFishSound = head.AddComponent<AudioSource>();
            // The fake fly is the mouth's child and starts off; the tests expect the eaten fly's
            // object to take its place.
            frog.fakeFly = Host.NewChild(Host.NewChild(head, "mouth"), "fake");
            frog.fakeFly.SetActive(false);
            var jump = head.AddComponent<FrogMoveBehaviour>();
            jump.moveType = 1;
            jump.timeSpeed = 0.5f;
            jump.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0));
            jump.jumpDownRotate = new AnimationCurve(new Keyframe(0, 0));
            jump.jumpStartSound = head.AddComponent<AudioSource>();

            var flow = Make<FlowController>("flow");
            Make<UnitsController>("units").flowController = flow;
            Make<ObjectsController>("objects").flowController = flow;
            inventory = Make<Inventory>("inventory");
            inventory.flowController = flow;
            // Subtype 1 scores 2 with these defaults; tests that need other scores set their own
            // coefficients.
            inventory.flyScoreCoef = new float[] { 1, 2 };
            cameraEffects = Make<CameraEffectController>("camera effects");
            cameraEffects.fog = new CameraEffectController.ChangeFogUnderWater();
        }

        /// <summary>A fly plane 0.2 across at that point, with flies (or fish) of subtype 1.</summary>
        protected static FlyPlane Plane(Vector3 at, Fly.flyAnimal animal = Fly.flyAnimal.fly, int flies = 1) {
            var fly = Host.NewPrefab("fly");
            var f = fly.AddComponent<Fly>();
            // Fish also get FlyStraif, which the fish tests rely on for the strafe before the
            // frog.
            f._flyAnimal = animal;
            f.subtype = 1;
            f.speed = 0.2f;
            fly.AddComponent<SphereCollider>().radius = 0.05f;
            fly.AddComponent<FlyBySinBehaviour>();
            fly.AddComponent<FlyByLine>();
            if (animal == Fly.flyAnimal.fish) fly.AddComponent<FlyStraif>();
            var plane = new GameObject("plane").AddComponent<FlyPlane>();
            // The plane's box is 0.2 across and each unit's sphere has a radius of 0.05, which
            // keeps a plane's units inside the 1-wide gaze.
            plane.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
            plane.transform.position = at;
            plane.fly = fly;
            plane.flyCount = flies;
            // Set false so the plane releases only flyCount units, and a plane that has been eaten
            // out stays empty.
            plane.infinity = false;
            return plane;
        }

        /// <summary>A marker at that point with a small collider and a renderer, gazed for its time before it fires.</summary>
        protected static T Put<T>(Vector3 at, float time = 3f) where T : Marker {
            var marker = Make<T>(typeof(T).Name);
            marker.transform.position = at;
            // A 0.2 box is enough for the gaze to meet the marker, and the renderer is there for
            // marker code that shows or hides it.
            marker.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
            marker.gameObject.AddComponent<MeshRenderer>();
            marker.time = time;
            return marker;
        }

        /// <summary>
        /// Only the rotator turns; the root and the frog's head stay put, so yaw 0 faces +z and 180
        /// faces -z.
        /// </summary>
        protected void Look(float yaw) { frog.rotator.transform.rotation = Quaternion.Euler(0, yaw, 0); }
    }

    public class HuntingTests : LevelTest {
        FlyPlane plane;

        void Hunt(Fly.flyAnimal animal = Fly.flyAnimal.fly, int flies = 1) {
            Level();
            plane = Plane(new Vector3(0, 0, 1.5f), animal, flies);
        }

        Fly[] Flies() => plane.GetComponentsInChildren<Fly>();

        [Fact]
        public void FlyInTheGazeDiesIsEatenAndCountedBySubtype() {
            Hunt(flies: 2);
            Host.Run(1f);
            Fly held = (Fly)frog.unitIDetected;
            Assert.Equal(frog, held.FrogDetected);
            // After 1 s of a focus the test expects to take about 2 s, the coefficient is near
            // 0.5.
            Assert.InRange(held.getFocusCoef(), 0.4f, 0.6f);

            Host.Run(1.6f);
            // The count is kept by subtype, so one fly of subtype 1 shows as { 0, 1 }.
            Assert.Equal(new[] { 0, 1 }, inventory.flyCounts);
            Assert.Equal(held.gameObject, frog.fakeFly);
            Assert.Equal(1, frog.eatSound.playCount);
            Assert.Equal("Tongue", frog.myAnimator.lastTrigger);

            // The second fly stayed in the gaze while the frog was busy; after the bite it is seen
            // again and eaten in turn.
            Host.Run(3f);
            Assert.Equal(new[] { 0, 2 }, inventory.flyCounts);
            Assert.Empty(Flies());
        }

        [Fact]
        public void FishGoesToFishDeathAndTheFishScore() {
            Hunt(Fly.flyAnimal.fish);
            Host.Run(1.5f);
            // Caught, it strafes before the frog, nearer than the plane it came from.
            Assert.InRange(Flies()[0].transform.position.z, 0.3f, 0.8f);
            Host.Run(1.1f);
            Assert.Equal("50", inventory.fishScoreStr);
            Assert.Equal(1, frog.eatFishSound.playCount);
        }

        [Fact]
        public void FishCaughtToTheSideStrafesBeforeTheFrogsFace() {
            Level();
            // Turning to -90 faces -x, where the plane at x -1.5 sits in the gaze.
            Look(-90);
            plane = Plane(new Vector3(-1.5f, 0, 0), Fly.flyAnimal.fish);
            Host.Run(2.6f);
            Assert.Equal("50", inventory.fishScoreStr);
        }

        [Fact]
        public void FrogWithNoFakeFlyEatsOneFlyAfterAnother() {
            Hunt(flies: 2);
            // Without a fake fly, the frog should still eat both flies in turn.
            frog.fakeFly = null;
            Host.Run(5.6f);
            Assert.Equal(new[] { 0, 2 }, inventory.flyCounts);
        }

        [Fact]
        public void BadFlyTakesTheFrogFromAFly() {
            Hunt();
            Host.Run(1f);
            Fly fly = Flies()[0];
            Assert.Equal(frog, fly.FrogDetected);

            var bad = Host.NewPrefab("bad");
            bad.AddComponent<BadFly>();
            bad.AddComponent<SphereCollider>().radius = 0.05f;
            // The bad fly is put at z 1, nearer than the fly at 1.5, and within 3 s it holds the
            // frog instead.
            var badFly = Object.Instantiate(bad, new Vector3(0, 0, 1f), Quaternion.identity).GetComponent<BadFly>();
            Host.Run(3f);
            Assert.Equal(badFly, frog.unitIDetected);
            Assert.Null(fly.FrogDetected);
            // The fly that loses the frog drops its focus to 0 and is never counted.
            Assert.Equal(0f, fly.getFocusCoef());
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
        }

        [Fact]
        public void LeavingTheGazeStopsTheDeath() {
            Hunt();
            Host.Run(1.5f);
            Fly fly = Flies()[0];
            // At 180 the frog faces -z, so the fly at +1.5 leaves the gaze; one step releases it
            // and frees the frog.
            Look(180);
            Host.Step();
            Assert.Null(fly.FrogDetected);
            Assert.False(frog.busy);
            Assert.Equal(0f, fly.getFocusCoef());
            Host.Run(3f);
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
        }

        [Fact]
        public void FrogThatCannotEatEatsNothingUntilItCan() {
            Hunt();
            frog.iCanEatFly = false;
            Host.Run(4f);
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);

            frog.iCanEatFly = true;
            // Once it can eat again the fly is counted within 0.6 s.
            Host.Run(0.6f);
            Assert.Equal(new[] { 0, 1 }, inventory.flyCounts);
        }

        // A swarm as a level holds it: its paths (Trajectory) in the scene, a fly prefab (and a bad
        // fly) with their behaviours, heaps 0.1-0.2 from it, flies 0.02-0.05 from their heap.
        static Sworm Swarm(Vector3 at, int badFlies, bool onlyBigDistance = false) {
            var paths = Make<Trajectory>("paths");
            // Sets every AnimationCurve field of Trajectory to the same rise-and-fall curve, so
            // the swarm has every path it may use.
            foreach (var f in typeof(Trajectory).GetFields())
                if (f.FieldType == typeof(AnimationCurve)) f.SetValue(paths, new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.5f), new Keyframe(1, 0)));
            var fly = Host.NewPrefab("fly");
            var f1 = fly.AddComponent<Fly>();
            (f1.subtype, f1.speed) = (1, onlyBigDistance ? 1 : 0.2f);
            fly.AddComponent<SphereCollider>().radius = 0.05f;
            // The sound starts disabled; the swarm test then expects only the first fly of each
            // heap to have it enabled.
            fly.AddComponent<AudioSource>().enabled = false;
            if (!onlyBigDistance) fly.AddComponent<FlyBySinBehaviour>();
            fly.AddComponent<FlyBigDistanceBehaviour>();
            if (!onlyBigDistance) fly.AddComponent<FlyByLine>();
            var bad = Host.NewPrefab("bad");
            bad.AddComponent<BadFly>().speed = 0.3f;
            bad.AddComponent<SphereCollider>().radius = 0.05f;
            bad.AddComponent<FlyBigDistanceBehaviour>();
            var swarm = new GameObject("swarm").AddComponent<Sworm>();
            swarm.transform.position = at;
            (swarm.unit, swarm.badUnit, swarm.badFlyCounts) = (new() { fly }, bad, badFlies);
            (swarm.minMaxBigSphere, swarm.minMaxSmallSphere) = (new Vector2(0.1f, 0.2f), new Vector2(0.02f, 0.05f));
            (swarm.minUnitsCount, swarm.unitsCountInTheHeap, swarm.heapsTimeToChangePlace) = (2, new Vector2(2, 2), new Vector2(1, 1));
            // A flat height curve, so a swarm's flies stay at its height.
            swarm.hight = new AnimationCurve(new Keyframe(0, 0));
            return swarm;
        }

        Fly[] Flies(Sworm swarm) => swarm.GetComponentsInChildren<Fly>();

        [Fact]
        public void SwarmFlyIsHuntedUnderAnAimThatGrowsWithFocusAndEaten() {
            Level();
            var aimPrefab = Host.NewPrefab("aim");
            var aim = aimPrefab.AddComponent<Aim>();
            (aim.flyAim, aim.fishAim) = (Host.NewChild(aimPrefab, "fly aim"), Host.NewChild(aimPrefab, "fish aim"));
            aim.flyAim.AddComponent<MeshRenderer>();
            aim.fishAim.AddComponent<MeshRenderer>();
            (aim.distanseToVirtualPlane, aim.minSacle, aim.normalScale) = (1, Vector3.one * 0.2f, Vector3.one);
            var front = Make<CamerafrontObjects>("front");
            (front.exploreStateShow, front.hunterStateShow, front.hunterStateShowUnderWater) = (new(), new(), new());
            (front.aim, front.aimRadius) = (aim, Make<AimRadius>("radius"));
            var swarm = Swarm(new Vector3(0, 0, 1.5f), 0);
            var pool = Make<UnitPool>("pool");
            pool.sworms = new() { swarm };
            // Facing away first lets the pool build the swarm's 2 flies without the frog catching
            // one.
            Look(180);
            Host.Run(1.5f);
            Assert.Equal(2, Flies(swarm).Length);
            Assert.Null(frog.unitIDetected);

            Look(0);
            Host.Run(1f);
            Fly held = (Fly)frog.unitIDetected;
            Assert.Equal(swarm, held.sworm);
            aim = Object.FindObjectOfType<Aim>();
            Assert.True(aim.flyAim.activeSelf && aim.flyAim.GetComponent<Renderer>().enabled);
            Assert.False(aim.fishAim.activeSelf);
            Assert.InRange(aim.flyAim.transform.localScale.x, 0.55f, 0.65f);
            Vector3 eye = frog.rotator.transform.position;
            // The aim is placed on the line from the eye to the held fly, within one degree.
            Assert.InRange(Vector3.Angle(aim.transform.position - eye, held.transform.position - eye), 0, 1);
            // The aim radius's scale times its distance to the fly stays at 0.01, so it scales
            // with distance.
            Assert.InRange(front.aimRadius.transform.localScale.x * Vector3.Distance(held.transform.position, front.aimRadius.transform.position), 0.0098f, 0.0102f);

            Host.Run(1.1f);
            Assert.Equal(new[] { 0, 1 }, inventory.flyCounts);
            // Once the fly is eaten, the fly aim's renderer is switched off.
            Assert.False(aim.flyAim.GetComponent<Renderer>().enabled);
            Host.Run(0.3f);
            Assert.Equal(held.gameObject, frog.fakeFly);

            // A unit the pool makes is named after its prefab's clone with a suffix after "_".
            pool.makeUnit(swarm.unit[0]);
            Assert.StartsWith("fly(Clone)_", Assert.Single(pool.poolObjects).name);
        }

        [Fact]
        public void BadFliesOfASwarmBesideTheFrogComeBeforeItsEyesOnlyWhileItLooksUp() {
            Level();
            var swarm = Swarm(Vector3.zero, 2);
            // With a minimum of 0, the swarm makes no heaps of its own, so only the 2 bad flies
            // are in it.
            swarm.minUnitsCount = 0;
            // How far a bad fly is along the frog's forward, with the swarm and the frog both at
            // the origin.
            float Ahead(BadFly bad) => Vector3.Dot(bad.transform.position, frog.transform.forward);
            // A pitch of -30 tilts the frog's view up.
            frog.rotator.transform.rotation = Quaternion.Euler(-30, 0, 0);
            Host.Run(4f);
            var bad = swarm.GetComponentsInChildren<BadFly>();
            Assert.Equal(2, bad.Length);
            // Looking up, both bad flies come 0.2 to 0.4 ahead, and one of them holds the frog.
            Assert.All(bad, b => Assert.InRange(Ahead(b), 0.2f, 0.4f));
            Assert.IsType<BadFly>(frog.unitIDetected);

            // Looking down behind, the heap stays where it was; looking up there, it follows.
            frog.rotator.transform.rotation = Quaternion.Euler(30, 180, 0);
            Host.Run(4f);
            // The frog now faces -z, so flies left ahead of its old facing read as behind.
            Assert.All(bad, b => Assert.InRange(Ahead(b), -1, -0.1f));
            frog.rotator.transform.rotation = Quaternion.Euler(-30, 180, 0);
            Host.Run(4f);
            Assert.All(bad, b => Assert.InRange(Ahead(b), 0.2f, 0.4f));
        }

        [Fact]
        public void SwarmAddsAHeapASecondUpToItsMinimumAndItsFliesFlyBentOutwardBetweenHeapPoints() {
            Level();
            var at = new Vector3(3, 1, 3);
            var swarm = Swarm(at, 1, onlyBigDistance: true);
            // Heaps on the circle of radius 1 round the swarm, their flies right at the heap's point.
            (swarm.minMaxBigSphere, swarm.minMaxSmallSphere, swarm.minUnitsCount, swarm.unitsCountInTheHeap) = (Vector2.one, Vector2.zero, 5, new Vector2(3, 3));
            Host.Run(1.5f);
            // Four flies after 1.5 s; with one heap a second, after 8 s more there are 4 + 3 = 7,
            // which reaches the minimum of 5, and no more heaps are added.
            Assert.Equal(4, Flies(swarm).Length);
            float far = 0;
            // Tracks the greatest distance any fly reaches from the swarm's centre over the 8 s.
            for (float end = Time.time + 8; Time.time < end; Host.Step())
                foreach (Fly f in Flies(swarm)) far = Mathf.Max(far, Vector3.Distance(f.transform.position, at));
            Assert.Equal(7, Flies(swarm).Length);
            // Only the first fly of each heap keeps its sound, on.
            Assert.Equal(new[] { true, true }, swarm.GetComponentsInChildren<AudioSource>().Select(a => a.enabled));
            // From heap point to heap point the flies' paths bend outward from the swarm, not further.
            Assert.InRange(far, 1.15f, 1.6f);

            // Remade, the swarm starts again from its bad fly and adds a heap a second, not more.
            swarm.CanRemakeSwarm();
            swarm.RemakeSwarm();
            Host.Run(1.5f);
            Assert.Equal(4, Flies(swarm).Length);
        }

        [Fact]
        public void BonusCreatorSpawnsEachSlotsBonusByItsTimerAndProbabilityInItsRectangle() {
            var prefabs = new[] { Host.NewPrefab("never"), Host.NewPrefab("bonus") };
            prefabs[1].AddComponent<Bonus>();
            var creator = Make<BonusCreator>("bonuses");
            creator.transform.position = new Vector3(2, 1, 3);
            (creator.bonusPrefabs, creator.bonusesWork, creator.bonusTimes, creator.bonusProbabilites) = (prefabs, new[] { 1, 0 }, new[] { 1f, 0.5f }, new[] { 1f, 0f });
            (creator.WHalfDistance, creator.HHalfDistance) = (0.5f, 0.2f);
            var wrong = Make<BonusCreator>("wrong bonuses");
            (wrong.bonusPrefabs, wrong.bonusesWork, wrong.bonusTimes, wrong.bonusProbabilites) = (prefabs, new[] { 1 }, new[] { 1f }, new[] { 1f, 1f });
            Host.Run(3.5f);
            // In 3.5 s the 1 s timer spawns three bonuses as children.
            Assert.Equal(3, creator.transform.childCount);
            Assert.All(creator.GetComponentsInChildren<Bonus>(), b => {
                Assert.Equal("Bonus_1", b.name);
                Vector3 d = b.transform.position - creator.transform.position;
                // Each bonus is offset within ±0.5 in x and ±0.2 in z, at the creator's height.
                Assert.True(Mathf.Abs(d.x) <= 0.5f && d.y == 0 && Mathf.Abs(d.z) <= 0.2f);
            });
            Assert.Equal(0, wrong.transform.childCount);
            Assert.Contains("Bonuses wrong bonuses does not work: not correct settings", Debug.Lines);
        }
    }
}
