/*
 * Runs whole scenes through FlowController, GlobalStorage and the marker, stage and achievement
 * scripts, and checks what passes from scene to scene and what outlasts a Restart. Each scene is
 * registered by name through Scene, whose builder first runs Controllers, so every scene gets the
 * frog, a 50-point fly score and a menu marker behind it. Gaze and Eat play by turning the frog
 * and running time, while Count raises fly deaths directly. Saved results are read back through
 * GlobalStorage.Init, often after Restart, to show they are still there afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SyranexAPI.Scripts;
using UnityEngine;
using Xunit;
using Stage = FlowController.StageNames;

namespace Game.Tests {
    /// <summary>Level flow, saved progress and achievements: FlowController and GlobalStorage
    /// with the scenes, stages, markers and achievements that use them.</summary>
    public class FlowTests : LevelTest {
        /// <summary>
        /// The marker 2 behind the frog that leads to the main menu; Controllers sets it anew in
        /// every scene, so it always belongs to the active one.
        /// </summary>
        LevelChangeMarker end;
        /// <summary>
        /// Only passed to Events.FlyDeath by Count; its animal is left at the default, so every
        /// counted death scores as a fly.
        /// </summary>
        readonly Fly fly = Host.NewPrefab("fly").AddComponent<Fly>();

        /// <summary>Every scene: the level, 50 a fly, and behind the frog a marker to the menu.</summary>
        void Controllers() {
            Level();
            // Both subtypes score 50, so a fly's subtype never changes a total. With scoreToStar
            // 100, two flies make one star.
            inventory.flyScoreCoef = new float[] { 50, 50 };
            inventory.scoreToStar = 100;
            // A short time of 0.5 keeps gazes brief. Vector3.back * 2 gives Gaze a yaw of Atan2(0,
            // -2) = 180 degrees.
            end = Put<LevelChangeMarker>(Vector3.back * 2, 0.5f);
            end.goToStage = Stage.MainMenuScene;
        }

        void Scene(string name, Action extra = null) {
            // The builder runs each time the scene loads, so Controllers and the extra setup
            // rebuild the level on every load, not once.
            Host.RegisterScene(name, () => { Controllers(); extra?.Invoke(); });
        }

        /// <summary>The frog turns its head to the marker until it fires.</summary>
        void Gaze(Marker m) {
            // Yaw is Atan2(x, z) of the marker's position, which assumes the frog stands at the
            // origin. For example, Vector3.right * 2 gives 90 degrees and Vector3.left * 2 gives
            // -90.
            Look(Mathf.Atan2(m.transform.position.x, m.transform.position.z) * Mathf.Rad2Deg);
            // The extra 0.1 s gives the marker a frame past its time to fire.
            Host.Run(m.time + 0.1f);
        }

        /// <summary>The frog eats a plane of flies (or a fish) ahead.</summary>
        void Eat(int flies, Fly.flyAnimal animal = Fly.flyAnimal.fly) {
            Look(0);
            // The plane sits at 1.5 ahead, in the middle of the 3-long gaze, so every fly it
            // releases passes through the gaze.
            Plane(Vector3.forward * 1.5f, animal, flies);
            // Three seconds per fly covers each fly's focus time and the bite, so the count is
            // final when Eat returns.
            Host.Run(3f * flies);
        }

        /// <summary>Flies counted dead by hand, where only the counts matter.</summary>
        void Count(int flies) {
            for (int i = 0; i < flies; i++) Events.FlyDeath(fly);
        }

        CollectionItem Item(int id, int group) {
            // Every item is put 2 to the right, so Gaze turns the frog 90 degrees for each one.
            var c = Put<CollectionItem>(Vector3.right * 2, 0.5f);
            c.rewardId = id;
            // The name is made from the id so that ShowRewardCollection can be checked to show the
            // saved name ("shell 30").
            c.rewardName = "shell " + id;
            c.collectionGroup = group;
            return c;
        }

        TextMesh Text(Component owner, string name) => Host.NewChild(owner.gameObject, name).AddComponent<TextMesh>();

        /// <summary>Levels 1 to 4, each opening the next, the first open; a marker for each.</summary>
        LevelChangeMainMenuMarker[] Menu() {
            // Each level id opens id + 1, and only level 1 starts open. Whatever else is open
            // comes from the saved progress.
            Make<Levels>("levels").levels = Enumerable.Range(1, 4).Select(id => new Levels.Level {
                id = id, levelIdThaIWillOpen = id + 1, state = id == 1 ? Levels.levelState.open : Levels.levelState.close
            }).ToArray();
            // Levels 3 and 4 to the sides, 1 and 2 above the gaze.
            return Enumerable.Range(1, 4).Select(id => {
                // Levels 1 and 2 sit 5 up, outside the gaze box, so turning toward 3 or 4 never
                // gazes them by chance.
                var m = Put<LevelChangeMainMenuMarker>(id == 3 ? Vector3.left * 2 : id == 4 ? Vector3.right * 2 : Vector3.up * 5, 0.5f);
                m.levelId = id;
                m.goToStage = Stage.Stage3;
                m.inventory = inventory;
                GameObject Child(string n) => Host.NewChild(m.gameObject, n);
                m.open = Child("open");
                m.close = Child("close");
                m.complete = Child("complete");
                m.circleView = Child("circle");
                // Six star objects; the test checks only the first three, which are lit by the
                // saved star count.
                m.starsObj = Enumerable.Range(0, 6).Select(i => Child("star" + i)).ToList();
                m.name = Text(m, "name");
                m.score = Text(m, "score");
                return m;
            }).ToArray();
        }

        [Fact]
        public void StartSceneLoadsStage1OnANewSaveAndTheMenuOnceALevelIsSaved() {
            // StartScene is the only object in its scene; the other scenes are built by Scene with
            // the usual controllers.
            Host.RegisterScene("StartScene", () => Make<StartScene>("start"));
            Scene("Stage1");
            Scene("MainMenuScene");
            Host.LoadScene("StartScene");
            // At 4.9 s the start scene is still active and 0.2 s later Stage1 has loaded, so on a
            // new save the switch comes at about 5 s.
            Host.Run(4.9f);
            Assert.Equal("StartScene", Host.ActiveScene);
            Host.Run(0.2f);
            Assert.Equal("Stage1", Host.ActiveScene);

            Gaze(end);
            Assert.Equal("MainMenuScene", Host.ActiveScene);
            // After the level's result has been saved on leaving, a fresh start goes to the menu
            // in a single step.
            Restart();
            Host.LoadScene("StartScene");
            Host.Step();
            Assert.Equal("MainMenuScene", Host.ActiveScene);
        }

        [Fact]
        public void LevelMapOpensWhatSavedLevelsUnlockAndGazingAnOpenLevelLoadsIt() {
            // Level 1 scores 250 with 2 stars and level 2 scores 100 with 1 star. Both are saved
            // before Restart, so the menu reads them back from storage.
            GlobalStorage.Init.SaveToGlobal(new LevelProgressToSave { levelId = 1, total = 250, stars = 2 });
            GlobalStorage.Init.SaveToGlobal(new LevelProgressToSave { levelId = 2, total = 100, stars = 1 });
            Restart();
            LevelChangeMainMenuMarker[] m = null;
            Scene("MainMenuScene", () => m = Menu());
            Scene("Stage3");
            // Set to 0 so that the later check for 3 can only come from gazing level 3's marker.
            FlowController.CurrentLevelId = 0;
            Host.LoadScene("MainMenuScene");
            Host.Run(0.2f);

            Assert.True(m[0].complete.activeSelf);
            Assert.Equal("250", m[0].score.text);
            // Two saved stars light star0 and star1 and leave star2 off.
            Assert.Equal(new[] { true, true, false }, m[0].starsObj.Take(3).Select(s => s.activeSelf));
            // level 1 unlocks level 2, which stays complete
            Assert.True(m[1].complete.activeSelf);
            // Level 3 shows open only because level 2 is saved. Level 4 stays closed because
            // nothing opens it.
            Assert.True(m[2].open.activeSelf);
            Assert.True(m[3].close.activeSelf);

            // A closed level's marker is gazed but the menu stays active.
            Gaze(m[3]);
            Assert.Equal("MainMenuScene", Host.ActiveScene);
            // The purchase flag is set only around the gaze at level 3, and finally clears it even
            // if the gaze throws, so no other test starts with it set.
            SyranexAPIBilling.Instance.SetPurchasedForTest(true);
            try {
                Gaze(m[2]);
            } finally {
                SyranexAPIBilling.Instance.SetPurchasedForTest(false);
            }
            Assert.Equal("Stage3", Host.ActiveScene);
            // Gazing the marker sets CurrentLevelId from its levelId before loading Stage3.
            Assert.Equal(3, FlowController.CurrentLevelId);
            // leaving the menu saves nothing
            Assert.Equal(2, GlobalStorage.Init.GetLevelCount());
        }

        [Fact]
        public void StagesHandOverOneToTheNext() {
            // Stages are plain objects made here; Controllers supplies the frog, flies and
            // FlowController they depend on.
            Controllers();
            T Stage<T>(string name, State next) where T : State {
                var s = new GameObject(name).AddComponent<T>();
                // A stage starts inactive; s1 is the only one switched on below, and each later
                // stage should become active only when its predecessor hands over.
                s.gameObject.SetActive(false);
                s.nextState = next;
                return s;
            }
            var s5 = Stage<State>("s5", null);
            var s4 = Stage<TimeState>("s4", s5);
            var done = Put<MarkerStateComplete>(Vector3.left * 2, 0.5f);
            // The completing marker is a child of s4, so it is active only while s4 is.
            done.transform.parent = s4.transform;
            done.stateOff = s4;
            var s3 = Stage<TimeState>("s3", s4);
            // s4 keeps the default time, which the test expects to be 0.
            s3.time = 1;
            // a marker stage whose name holds no number
            var s2 = Stage<StateMarkerDetected>("Checkpoint", s3);
            s2.markerDetected = Put<Marker>(Vector3.right * 2, 0.5f);
            var s1 = Stage<FlyCountState>("s1", s2);
            // Two eaten flies end s1, so after one Eat it is still active and after the second it
            // hands over to s2.
            s1.flyCountEated = 2;
            s1.gameObject.SetActive(true);
            bool[] Active() => new State[] { s1, s2, s3, s4, s5 }.Select(s => s.gameObject.activeSelf).ToArray();

            Eat(1);
            Assert.Equal(new[] { true, false, false, false, false }, Active());
            Eat(1);
            Assert.Equal(new[] { false, true, false, false, false }, Active());
            Gaze(s2.markerDetected);
            // The extra 0.1 s lets s2 hand over after its marker fires.
            Host.Run(0.1f);
            Assert.Equal(new[] { false, false, true, false, false }, Active());
            // s3 has time 1: 0.8 s in it is still on, and 0.3 s later (1.1 s) s4 is on.
            Host.Run(0.8f);
            Assert.True(s3.gameObject.activeSelf);
            Host.Run(0.3f);
            Assert.Equal(new[] { false, false, false, true, false }, Active());
            // a time of 0 never ends on time: its marker completes it
            Host.Run(3f);
            // After 3 s s4 has not passed on, which shows a time of 0 does not end it.
            Assert.False(s5.gameObject.activeSelf);
            Gaze(done);
            Assert.True(s5.gameObject.activeSelf);
        }

        [Fact]
        public void CountdownRunsATimeBonusAddsTimeAndTheEndOfTimeEndsTheLevel() {
            BonusTimeMarker bonus = null;
            TextMesh left = null, total = null;
            TextMesh Clock(GuiStructures.GuiTime.type type) {
                // Each clock is a TimeMessage whose text child gets a TextMesh after MakeGui, so
                // its strings can be read back.
                var t = Make<TimeMessage>("clock");
                t.text = Host.NewChild(t.gameObject, "text");
                t.MakeGui(new GuiStructures.GuiTime().setType(type));
                return t.text.AddComponent<TextMesh>();
            }
            Scene("MainMenuScene");
            Scene("Stage2", () => {
                inventory.flowController.timeMode = true;
                // The countdown starts at 3 s, and the bonus marker adds 5, for 8 s in all.
                inventory.flowController.timerToDeath = 3;
                bonus = Put<BonusTimeMarker>(Vector3.right * 2, 0.5f);
                bonus.bonusTime = 5;
                left = Clock(GuiStructures.GuiTime.type.timeToEnd);
                total = Clock(GuiStructures.GuiTime.type.timeTotal);
            });
            FlowController.CurrentLevelId = 2;
            Host.LoadScene("Stage2");
            // Three counted flies at 50 each give 150, which the end of the level saves as one
            // star at 100 a star.
            Count(3);

            Gaze(bonus);
            // Reads the countdown after the 5 s bonus on top of the 3 s timer, with the gaze's
            // time already spent.
            Assert.Equal("00:00:07", left.text);
            Host.Run(2f);
            Assert.Equal("00:00:01", total.text);
            Host.Run(5f);
            // At 0.6 + 2 + 5 = 7.6 s the 8 s are not yet over; 1 s later they are, and the level
            // has ended.
            Assert.Equal("Stage2", Host.ActiveScene);
            Host.Run(1f);
            Assert.Equal("MainMenuScene", Host.ActiveScene);
            // The timed-out level saved the 150 from Count(3) and one star under CurrentLevelId 2.
            Assert.Equal(150, GlobalStorage.Init.getScore(2));
            Assert.Equal(1, GlobalStorage.Init.getStars(2));
        }

        [Fact]
        public void ALevelThatEndsByItsMarkerAsTimeRunsOutSavesOnce() {
            // The window event is replaced by one that does nothing, so the collection pickup
            // raises no window here.
            Events.MakeGuiWindow = (t, info) => { };
            Scene("MainMenuScene");
            Scene("Stage1", () => {
                inventory.flowController.timeMode = true;
                // With 1.2 s and quarter-second frames, the countdown ends in a frame that also
                // completes the end marker's gaze.
                inventory.flowController.timerToDeath = 1.2f;
            });
            Host.LoadScene("Stage1");
            // Gazing the item records one pickup in group 2 during the level; the count then shows
            // how many times the level's end saved it.
            Gaze(Item(201, 2));
            // In quarter-second frames the marker behind fires in the frame the countdown runs out.
            Look(180);
            // Runs in 0.25 s steps, not the default, so that both endings fall in the same frame.
            Host.Run(3f, 0.25f);
            Assert.Equal("MainMenuScene", Host.ActiveScene);
            Assert.Equal(1, GlobalStorage.Init.CheckCountInRewardGroup(2));
        }

        [Fact]
        public void LevelResultIsSavedOnLeavingAndIsThereAfterARestart() {
            Scene("MainMenuScene");
            Scene("Stage1");
            FlowController.CurrentLevelId = 1;
            Host.LoadScene("Stage1");
            // Three flies at 50 and one fish make 200; with scoreToStar 100 that is 2 stars.
            Eat(3);
            Eat(1, Fly.flyAnimal.fish);
            Gaze(end);
            Assert.Equal("MainMenuScene", Host.ActiveScene);

            Restart();
            Assert.Equal(1, GlobalStorage.Init.GetLevelCount());
            Assert.Equal(200, GlobalStorage.Init.getScore(1));
            Assert.Equal(2, GlobalStorage.Init.getStars(1));
            // The fly and fish death counts are kept across Restart, apart from the level's score.
            Assert.Equal(3, GlobalStorage.Init.flyDeadCount);
            Assert.Equal(1, GlobalStorage.Init.fishDeadCount);
        }

        [Fact]
        public void StarsStopAtThree() {
            Scene("MainMenuScene");
            Scene("Stage1");
            FlowController.CurrentLevelId = 1;
            Host.LoadScene("Stage1");
            // Ten flies at 50 make 500, or five stars at 100 a star; the saved count is held at 3.
            Count(10);
            Gaze(end);
            Assert.Equal(3, GlobalStorage.Init.getStars(1));
        }

        [Fact]
        public void AchievementsAreCapturedOnceAndTheChecksShowWhatIsSaved() {
            Events.MakeGuiWindow = (t, info) => { };
            Scene("MainMenuScene");
            Scene("Stage1", () => {
                var flies = Make<FlyAchievment>("flies");
                // Captures after two fly deaths and names reward 10 at level 1. The shell
                // achievement below captures after two items of group 7 and names reward 20.
                flies.FlyCount = 2;
                flies.rewardId = 10;
                flies.rewadlevel = 1;
                var shells = Make<CollectionGroupAchievment>("shells");
                shells.group = 7;
                shells.CollectionCount = 2;
                shells.rewardId = 20;
                shells.rewadlevel = 1;
            });
            FlowController.CurrentLevelId = 1;
            Host.LoadScene("Stage1");
            var captured = new List<int>();
            // The handler records every capture and returns false; the test expects each
            // achievement to raise it only once.
            Events.AchievementCapture += a => { captured.Add(a.rewardId); return false; };

            Eat(1);
            // One fly is under the FlyCount of 2, so nothing is captured yet.
            Assert.Empty(captured);
            Eat(2);
            // Three items of group 7 go past the CollectionCount of 2, but reward 20 still appears
            // once.
            foreach (int id in new[] { 21, 22, 23 }) Gaze(Item(id, 7));
            Host.Run(0.2f);
            Assert.Equal(new[] { 10, 20 }, captured);
            Gaze(end);

            Restart();
            GameObject Check<T>(Action<T> set) where T : MonoBehaviour {
                var c = Make<T>(typeof(T).Name);
                set(c);
                return c.gameObject;
            }
            // Each check names one saved id, and the level where one applies, next to one that is
            // not saved or not reached, so every pair should read active then inactive.
            var checks = new[] {
                Check<CheckReward>(c => { c.Id = 10; c.Rewardlevel = 1; }),
                Check<CheckReward>(c => { c.Id = 10; c.Rewardlevel = 2; }),
                Check<CheckAchievemet>(c => c.Id = 20),
                Check<CheckAchievemet>(c => c.Id = 99),
                Check<CheckCollections>(c => c.Id = 21),
                Check<CheckCollections>(c => c.Id = 30),
            };
            // One level has been saved, so the end-level check for 1 turns on its object and the
            // check for 2 does not.
            var ends = new[] { 1, 2 }.Select(n => {
                var e = Make<CheckEndLevels>("ends" + n);
                e.levelCount = n;
                e.toActive = new GameObject("all " + n);
                e.toActive.SetActive(false);
                return e.toActive;
            }).ToArray();
            var again = Make<FlyAchievment>("again");
            // Already met by the 3 saved fly deaths when it starts.
            again.FlyCount = 2;
            Host.Run(0.4f);
            Assert.Equal(new[] { true, false, true, false, true, false }, checks.Select(o => o.activeSelf));
            Assert.Equal(new[] { true, false }, ends.Select(o => o.activeSelf));
            // met before the level starts: removed without a second capture
            Assert.True(again == null);
            Assert.Equal(new[] { 10, 20 }, captured);
        }

        [Fact]
        public void ABetterAchievementLevelReplacesALowerOneAndALowerOneChangesNothing() {
            Scene("MainMenuScene");
            Scene("Stage1");
            Achievement Ach(int level) {
                var a = Host.NewPrefab("a").AddComponent<Achievement>();
                a.rewardId = 5;
                a.rewadlevel = level;
                a.rewardName = "level " + level;
                return a;
            }
            // Reads back the level saved under reward 5 after the scene's end.
            int Kept() => GlobalStorage.Init.getRewardWithId(5).rewardLevel;
            void Play(int level) {
                Host.LoadScene("Stage1");
                // The capture happens at the start of a fresh Stage1, and the end gaze saves it.
                Events.AchievementCapture(Ach(level));
                Gaze(end);
            }

            Host.LoadScene("Stage1");
            // Captures levels 1, 2, then 1 in one scene: the first two raise the kept level and
            // return true, and the lower third returns false.
            Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 1 }.Select(l => Events.AchievementCapture(Ach(l))).ToArray());
            Gaze(end);
            Assert.Equal(2, Kept());
            // The better level replaces the name as well as the level.
            Assert.Equal("level 2", GlobalStorage.Init.getRewardWithId(5).name);
            Play(1);
            // A later level 1 leaves the saved 2 in place, while level 3 replaces it.
            Assert.Equal(2, Kept());
            Play(3);
            Assert.Equal(3, Kept());
        }

        [Fact]
        public void ARepeatCollectionPickupRaisesItsCount() {
            Events.MakeGuiWindow = (t, info) => { };
            Scene("MainMenuScene");
            Scene("Stage1");
            Host.LoadScene("Stage1");
            // The same item id is picked up twice in one level and once in another, so the group
            // count adds up to 3.
            Gaze(Item(30, 3));
            Gaze(Item(30, 3));
            Gaze(end);
            Host.LoadScene("Stage1");
            Gaze(Item(30, 3));
            Gaze(end);

            Restart();
            Assert.Equal(3, GlobalStorage.Init.CheckCountInRewardGroup(3));
            var show = Make<ShowRewardCollection>("show");
            // With useThisId set, the window shows reward 30 from storage, not the reward it would
            // otherwise take.
            show.useThisId = true;
            show.rewardId = 30;
            show.rewardName = Text(show, "name").gameObject;
            show.rewardDescription = Text(show, "description").gameObject;
            var counts = Text(show, "counts");
            show.counts = counts.gameObject;
            // One step lets the window fill its texts from storage.
            Host.Step();
            Assert.Equal("shell 30", show.rewardName.GetComponent<TextMesh>().text);
            Assert.Equal("3 Items", counts.text);
        }
    }
}
