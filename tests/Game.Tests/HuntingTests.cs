using UnityEngine;
using Xunit;

namespace Game.Tests {
    public class HuntingTests : SceneTest {
        Frog frog;
        Inventory inventory;
        FlyPlane plane;

        /// <summary>A level's hunting part: the frog with its gaze collider looking along +z, the
        /// controllers, and a fly plane in front of the frog, inside its gaze.</summary>
        void Level(Fly.flyAnimal animal = Fly.flyAnimal.fly, int flies = 1) {
            var root = new GameObject("player");
            var rotator = Host.NewChild(root, "rotator");
            rotator.tag = "Rotator";
            var head = Host.NewChild(rotator, "head");
            var gaze = head.AddComponent<BoxCollider>();
            gaze.isTrigger = true;
            gaze.center = new Vector3(0, 0, 1.5f);
            gaze.size = new Vector3(1, 1, 3);
            frog = head.AddComponent<Frog>();
            frog.allPlayer = root;
            frog.rotator = rotator;
            frog.skine = head.AddComponent<MeshRenderer>();
            frog.myAnimator = head.AddComponent<Animator>();
            frog.tongueSound = head.AddComponent<AudioSource>();
            frog.eatSound = head.AddComponent<AudioSource>();
            frog.eatFishSound = head.AddComponent<AudioSource>();
            frog.fakeFly = Host.NewChild(Host.NewChild(head, "mouth"), "fake");
            frog.fakeFly.SetActive(false);

            var flow = Make<FlowController>("flow");
            Make<UnitsController>("units").flowController = flow;
            inventory = Make<Inventory>("inventory");
            inventory.flowController = flow;
            inventory.flyScoreCoef = new float[] { 1, 2 };

            var fly = Host.NewPrefab("fly");
            var f = fly.AddComponent<Fly>();
            f._flyAnimal = animal;
            f.subtype = 1;
            f.speed = 0.2f;
            fly.AddComponent<SphereCollider>().radius = 0.05f;
            fly.AddComponent<FlyBySinBehaviour>();
            fly.AddComponent<FlyByLine>();
            if (animal == Fly.flyAnimal.fish) fly.AddComponent<FlyStraif>();
            plane = new GameObject("plane").AddComponent<FlyPlane>();
            plane.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
            plane.transform.position = new Vector3(0, 0, 1.5f);
            plane.fly = fly;
            plane.flyCount = flies;
            plane.infinity = false;
        }

        Fly[] Flies() => plane.GetComponentsInChildren<Fly>();

        [Fact]
        public void FlyInTheGazeDiesIsEatenAndCountedBySubtype() {
            Level(flies: 2);
            Host.Run(1f);
            Fly held = (Fly)frog.unitIDetected;
            Assert.Equal(frog, held.FrogDetected);
            Assert.InRange(held.getFocusCoef(), 0.4f, 0.6f);
            Assert.Equal(0, inventory.flyCounts[1]);

            Host.Run(1.6f);
            Assert.Equal(new[] { 0, 1 }, inventory.flyCounts);
            Assert.Equal(held.gameObject, frog.fakeFly);
            Assert.False(held.enabled);
            Assert.Equal(1, frog.eatSound.playCount);
            Assert.Equal("Tongue", frog.myAnimator.lastTrigger);

            // The second fly stayed in the gaze while the frog was busy; after the bite it is seen
            // again and eaten in turn.
            Host.Run(3f);
            Assert.Equal(new[] { 0, 2 }, inventory.flyCounts);
            Assert.Equal("2", inventory.flyEatedStr);
            Assert.Empty(Flies());
        }

        [Fact]
        public void FishGoesToFishDeathAndTheFishScore() {
            Level(Fly.flyAnimal.fish);
            Host.Run(1.5f);
            // Caught, it strafes before the frog, nearer than the plane it came from.
            Assert.InRange(Flies()[0].transform.position.z, 0.3f, 0.8f);
            Host.Run(1.1f);
            Assert.Equal("50", inventory.fishScoreStr);
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
            Assert.Equal(1, frog.eatFishSound.playCount);
            Assert.Equal(0, frog.eatSound.playCount);
        }

        [Fact]
        public void BadFlyTakesTheFrogFromAFly() {
            Level();
            Host.Run(1f);
            Fly fly = Flies()[0];
            Assert.Equal(frog, fly.FrogDetected);

            var bad = Host.NewPrefab("bad");
            bad.AddComponent<BadFly>();
            bad.AddComponent<SphereCollider>().radius = 0.05f;
            BadFly badFly = (BadFly)Object.Instantiate(bad, new Vector3(0, 0, 1f), Quaternion.identity).GetComponent<BadFly>();
            Host.Run(3f);
            Assert.Equal(badFly, frog.unitIDetected);
            Assert.Null(fly.FrogDetected);
            Assert.Equal(0f, fly.getFocusCoef());
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
            Assert.True(fly.enabled);
        }

        [Fact]
        public void LeavingTheGazeStopsTheDeath() {
            Level();
            Host.Run(1.5f);
            Fly fly = Flies()[0];
            frog.rotator.transform.rotation = Quaternion.Euler(0, 180, 0);
            Host.Step();
            Assert.Null(fly.FrogDetected);
            Assert.False(frog.busy);
            Assert.Equal(0f, fly.getFocusCoef());

            Host.Run(3f);
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
            Assert.True(fly.enabled);
        }

        [Fact]
        public void FrogThatCannotEatEatsNothingUntilItCan() {
            Level();
            frog.iCanEatFly = false;
            Host.Run(4f);
            Assert.Equal(new[] { 0, 0 }, inventory.flyCounts);
            Assert.Equal(0, frog.eatSound.playCount);

            frog.iCanEatFly = true;
            Host.Run(0.6f);
            Assert.Equal(new[] { 0, 1 }, inventory.flyCounts);
        }
    }
}
