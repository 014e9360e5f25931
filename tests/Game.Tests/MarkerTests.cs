/*
 * Exercises gazed markers in a test level built by LevelTest. Each test places markers with Put,
 * advances simulated time with Host.Run, then checks the frog root's position, renderer and
 * collider flags, inventory strings and the event hooks the markers call. The timings follow what
 * the assertions require: a marker looked at without a break for about three seconds fires, and a
 * jump it starts lands about a second later. Event delegates are replaced with lambdas that record
 * their arguments or do nothing, so the markers' calls can be seen without any windows being
 * built.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    public class MarkerTests : LevelTest {
        /// <summary>
        /// Hides the base Level with new, so calls from these tests build the base level and then
        /// replace MakeGuiWindow with a no-op. Markers that open a window therefore do nothing
        /// visible here. Each test, or each scene loader, calls it first so every scene starts from
        /// a fresh level.
        /// </summary>
        new void Level() {
            base.Level();
            // GuiController, which makes the windows, is another branch's work.
            Events.MakeGuiWindow = (t, info) => { };
        }

        /// <summary>
        /// Returns an inactive object, so a test can later check whether a marker switched it on.
        /// </summary>
        static GameObject Off(string name) {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        [Fact]
        public void GazedJumpMarkerJumpsTheFrogToItsPointAndOnlyTheClosestShows() {
            // Both fields are assigned inside the Stage2 loader, so they stay null until
            // LoadScene("Stage2") runs that lambda and can't be touched before it.
            MoveMarker near = null, far = null;
            // The jump markers of the level before are gone from the closest-marker choice.
            Host.RegisterScene("Stage1", () => { Level(); Put<MoveMarker>(new Vector3(0, 0, 1)); });
            Host.RegisterScene("Stage2", () => {
                Level();
                near = Put<MoveMarker>(new Vector3(0, 0, 2));
                far = Put<MoveMarker>(new Vector3(3, 0, 6));
            });
            Host.LoadScene("Stage1");
            Host.Run(0.2f);
            Host.LoadScene("Stage2");
            // Set after the scene loads but before any time passes, so it is in place before the
            // marker can fire; the later position checks expect this kind to jump the frog.
            near.moveType = 1;
            Host.Run(0.2f);
            // Near sits 2 from the frog and far sqrt(3² + 6²) ≈ 6.7 away, so only near shows. The
            // Stage1 marker at distance 1 would be closer, but it no longer takes part in the
            // choice.
            Assert.True(near.GetComponent<Renderer>().enabled);
            Assert.False(far.GetComponent<Renderer>().enabled);
            Assert.False(far.GetComponent<Collider>().enabled);

            // After 3.2 s of gaze, near has fired and switched itself off, far is now the closest
            // marker left and shows, and the frog is partway along the jump.
            Host.Run(3f);
            Assert.False(near.gameObject.activeSelf);
            Assert.True(far.GetComponent<Renderer>().enabled);
            Assert.InRange(Root.position.z, 0.01f, 1.9f);

            // One second later the jump has landed on near's point at z = 2, and near's collider
            // is enabled again.
            Host.Run(1f);
            Assert.Equal(2f, Root.position.z, 2);
            Assert.True(near.GetComponent<Collider>().enabled);
        }

        [Fact]
        public void RepeatableJumpMarkerReArmsAfterLanding() {
            Level();
            var board = Make<Gui3dButton>("board");
            var shown = Off("shown");
            board.objectForbutton = new Gui3dButton.ObjectsForButton { frog = frog, showWhenOn = new List<GameObject> { shown } };
            // The marker is at z = 2 and its jump point is 1 further along in local space, so a
            // landing puts the frog at z = 3.
            var marker = Put<GuiBoardjumpMarker>(new Vector3(0, 0, 2));
            marker.once = false;
            marker.moveType = 1;
            marker.myGuiBoard = board;
            marker.action = Gui3dButton.buttonsAction.Pause;
            marker.pointToJump = Host.NewChild(marker.gameObject, "point").transform;
            marker.pointToJump.localPosition = new Vector3(0, 0, 1);

            // 3.1 s of gaze fires the marker; its Pause action on the board turns on the objects
            // in showWhenOn.
            Host.Run(3.1f);
            Assert.True(shown.activeSelf);
            Host.Run(1.5f);
            Assert.Equal(3f, Root.position.z, 2);
            // The test expects the frog to be unable to eat flies after this board jump.
            Assert.False(frog.iCanEatFly);

            // Back before the marker, it is gazed again and fires again; a frog with no start sound
            // lands all the same.
            Root.position = Vector3.zero;
            frog.GetComponent<FrogMoveBehaviour>().jumpStartSound = null;
            // Because once is false, the marker fires again after another 3.1 s of gaze from the
            // origin. The frog is then in flight below z = 3 and lands there 1.5 s later.
            Host.Run(3.1f);
            Assert.InRange(Root.position.z, 0.01f, 2.9f);
            Host.Run(1.5f);
            Assert.Equal(3f, Root.position.z, 2);
        }

        [Fact]
        public void EachMarkerKindReachesItsEvent() {
            Level();
            // Every marker shares this one point, so the single 3.1 s gaze below is expected to
            // fire all of them.
            Vector3 at = new Vector3(0, 0, 2);
            Put<Bonus>(at);
            var item = Put<CollectionItem>(at);
            item.rewardId = 7;
            item.rewardName = "Gold";
            // Ten seconds of bonus time are expected to reach sendTimes as the time-to-end text
            // "00:00:10".
            Put<BonusTimeMarker>(at).bonusTime = 10;
            var state = Make<State>("state");
            state.nextState = Make<State>("next");
            Put<MarkerStateComplete>(at).stateOff = state;
            // With newSize 2, the assertion expects the frog's box collider to be 6 long in z.
            Put<MarkerChangeSizeTongue>(at).newSize = 2;
            Put<MarkerChangeFlySpeedTest>(at).newSpeed = 3;
            // Placed far from the gazed point so that the frog never looks at it; it is only
            // checked for the new speed of 3.
            var fly = Make<Fly>("fly");
            fly.transform.position = new Vector3(10, 10, 10);
            var door = Make<Animator>("door");
            Put<AnimationMarkerControl>(at).AnimationItems = new List<AnimationMarkerControl.AnimationControllerMarker> {
                new AnimationMarkerControl.AnimationControllerMarker { animator = door, trigger = "Open" } };
            var board = Make<Gui3dButton>("board");
            Put<GuiBoardMarker>(at).myGuiBoard = board; // ExitBoard
            // Stage hand-over is FlowController's, on another branch.
            State activated = null;
            // Records the state passed as the next one; the marker completing state is expected to
            // hand over state.nextState.
            Events.ActivateNewState = (last, next) => activated = next;
            string timeToEnd = null;
            Events.sendTimes = (total, toEnd) => timeToEnd = toEnd;

            Host.Run(3.1f);
            Assert.Equal("1", inventory.bonusesCollectCountStr);
            Assert.Equal("Gold", inventory.getLocalColectionNameById(7));
            Assert.Equal("00:00:10", timeToEnd);
            Assert.Equal(state.nextState, activated);
            Assert.Equal(6f, frog.GetComponent<BoxCollider>().size.z);
            Assert.Equal(3f, fly.speed);
            Assert.Equal("Open", door.lastTrigger);
            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // that the exit-board marker destroyed the board.
            Assert.True(board == null);
        }

        [Fact]
        public void UnderWaterSwitchesFogParticlesSoundsAndHunterListsAndBack() {
            // The water trigger is centred at y = -6 with height 10, so it spans y -11 to -1. The
            // root at y = -2 is inside it, and at y = 0 it is outside.
            Level();
            var fog = cameraEffects.fog;
            fog.fogEndUnderWater = 20;
            fog.UnderWater = new GameObject("under water");
            var effects = Make<EffectsController>("effects");
            effects.WaterIn = Host.NewPrefab("splash in");
            effects.WaterOut = Host.NewPrefab("splash out");
            effects.InWaterAllTime = Host.NewPrefab("bubbles");
            var sounds = Make<SoundController>("sounds");
            var birds = new GameObject("birds");
            var bubbling = new GameObject("bubbling");
            sounds.soundNormalAmbient = new List<GameObject> { birds };
            sounds.soundUnderWaterAmbient = new List<GameObject> { bubbling };
            var front = Make<CamerafrontObjects>("front");
            var aim = new GameObject("aim");
            var aimInWater = new GameObject("aim in water");
            front.showMarkersWay = new List<ShowMarkerWay>();
            front.exploreStateShow = new List<GameObject>();
            front.hunterStateShow = new List<GameObject> { aim };
            front.hunterStateShowUnderWater = new List<GameObject> { aimInWater };
            var water = new GameObject("lake") { tag = "Water" }.AddComponent<BoxCollider>();
            water.isTrigger = true;
            water.center = new Vector3(0, -6, 0);
            water.size = new Vector3(100, 10, 100);
            // The fish plane is behind the frog (z = -1.5) at the underwater depth, so it is
            // reached only after Look(180).
            Plane(new Vector3(0, -2, -1.5f), Fly.flyAnimal.fish);
            Host.Run(0.5f);
            // A single Step after moving is enough for the test to expect every switch: fog end
            // 20, the UnderWater object on, bubbles spawned and the ambient lists swapped.
            Root.position = new Vector3(0, -2, 0);
            Host.Step();
            Assert.Equal(20f, RenderSettings.fogEndDistance);
            Assert.True(fog.UnderWater.activeSelf);
            Assert.NotNull(GameObject.Find("bubbles(Clone)"));
            Assert.False(birds.activeSelf);
            Assert.True(bubbling.activeSelf);
            // A fish caught under water shows the underwater hunter aim.
            Look(180);
            Host.Run(0.5f);
            Assert.True(aimInWater.activeSelf);
            Assert.False(aim.activeSelf);

            // Back at the surface, everything is expected to return: fog end 0, the spawned
            // bubbles gone (Find returns null), birds on and the underwater aim off.
            Root.position = Vector3.zero;
            Host.Step();
            Assert.Equal(0f, RenderSettings.fogEndDistance);
            Assert.False(fog.UnderWater.activeSelf);
            Assert.Null(GameObject.Find("bubbles(Clone)"));
            Assert.True(birds.activeSelf);
            Assert.False(bubbling.activeSelf);
            Assert.False(aimInWater.activeSelf);
        }

        [Fact]
        public void MarkerLookedAwayFromBeforeItsTimeDoesNotFire() {
            // Gaze time must be unbroken. Here 2 s, a 1 s look away, then 2 s more add up to 4 s,
            // yet nothing fires.
            Level();
            var bonus = Put<Bonus>(new Vector3(0, 0, 2));
            Host.Run(2f);
            Look(180);
            Host.Run(1f);
            Look(0);
            Host.Run(2f);
            Assert.Equal("0", inventory.bonusesCollectCountStr);
            // Only when the gaze since looking back reaches 3.1 s does the bonus count and the
            // marker switch itself off.
            Host.Run(1.1f);
            Assert.Equal("1", inventory.bonusesCollectCountStr);
            Assert.False(bonus.gameObject.activeSelf);
        }

        [Fact]
        public void FovNarrowsInAFieldAndOpensWhenNoFieldIsLeft() {
            Level();
            // Two fields lie in line ahead: a wide one at z = 1 with a minimum of 60 and a narrow
            // one at z = 2.5 with a minimum of 40.
            var wide = Put<FovFieldWithAction>(new Vector3(0, 0, 1));
            wide.MyfovMin = 60;
            var narrow = Put<FovFieldWithAction>(new Vector3(0, 0, 2.5f));
            narrow.MyfovMin = 40;
            narrow.activeObject = Off("shown in the field");
            // Both timers are set long so that neither field finishes its timed action during this
            // test.
            wide.time = narrow.time = 100;

            // After 4 s the narrower minimum wins, giving a field of view of 40, and the narrow
            // field's object is shown.
            Host.Run(4f);
            Assert.Equal(40f, frog.playerCamera.fieldOfView);
            Assert.True(narrow.activeObject.activeSelf);

            // Out of one field while still in the other, the view stays narrow.
            Root.position = new Vector3(0, 0, 1.3f);
            Host.Run(1f);
            Assert.Equal(40f, frog.playerCamera.fieldOfView);

            // Looking back leaves every field. After 0.5 s the view is partway open (between 55
            // and 70) and the field's object is off; after another second it reaches the full 90.
            Look(180);
            Host.Run(0.5f);
            Assert.InRange(frog.playerCamera.fieldOfView, 55f, 70f);
            Assert.False(narrow.activeObject.activeSelf);
            Host.Run(1f);
            Assert.Equal(90f, frog.playerCamera.fieldOfView);
        }
    }
}
