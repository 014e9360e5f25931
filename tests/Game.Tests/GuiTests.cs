/*
 * Builds each window prefab that GuiController instantiates, then drives Events.MakeGuiWindow,
 * through ShowGuiObject requests or directly, and reads the TextMesh of each clone. Window fills
 * every public GameObject field of a window script with a text child by reflection, so any window
 * can be built the same way. Level gives the inventory fixed coefficients (2 and 5 by fly subtype,
 * 10 a bonus, 50 a fish), and the tests check the totals they make. Made finds a window by the
 * name Unity gives an instantiated clone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// The windows that Events.MakeGuiWindow makes through GuiController, in a level (LevelTest)
    /// whose frog hunts and gazes markers.
    /// </summary>
    public class GuiTests : LevelTest {
        GuiController gui;

        void Level(bool timeMode = false) {
            base.Level();
            inventory.flowController.timeMode = timeMode;
            // The 60 s countdown is shown by the time window as its first whole-second strings, 59
            // and then 58.
            inventory.flowController.timerToDeath = 60;
            inventory.flyScoreCoef = new float[] { 2, 5 };
            inventory.bonusScoreCoef = 10;
            inventory.rewardScoreCoef = 20;
            inventory.scoreToStar = 100;
            // Every window field is given a prefab before the Step that starts GuiController.
            gui = Make<GuiController>("gui");
            gui.inventory = inventory;
            gui.totalScoreWindow = Window<TotalScore>("small");
            gui.bigTotalScoreWindow = Window<BigTotalScore>("big");
            gui.scoreWithStarsWindow = Window<ScoreWithStars>("stars");
            gui.rewardWindow = Window<ShowRegardAchievment>("reward");
            gui.rewardCollectionWindow = Window<ShowRewardCollection>("rewardCollection");
            gui.timeWindow = Window<TimeMessage>("time");
            gui.deathLabel = Window<UpMessage>("death");
            gui.fishDeathLabel = Window<UpMessage>("fishDeath");
            gui.stateLabel = Window<UpSimpleMessage>("state");
            gui.collectionLabel = Window<UpSimpleMessage>("collection");
            Host.Step();
        }

        /// <summary>A window prefab: its script with a TextMesh child for each of its GameObject fields.</summary>
        static GameObject Window<T>(string name) where T : Component {
            GameObject prefab = Host.NewPrefab(name);
            T window = prefab.AddComponent<T>();
            // Only public GameObject fields are filled, each with a child of the same name
            // carrying a TextMesh and a MeshRenderer, so the tests can read every text the window
            // writes.
            foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject))) {
                GameObject text = Host.NewChild(prefab, f.Name);
                text.AddComponent<TextMesh>();
                text.AddComponent<MeshRenderer>();
                f.SetValue(window, text);
            }
            if (window is UpItem up) {
                // Up labels get one second of life and fade from halfway, so a label found within
                // a second is still there.
                up.liveTime = 1f;
                up.startLoseVisibleTime = 0.5f;
                up.upSpeed = 1f;
                up.scaleCoef = 1f;
            }
            if (window is ScoreWithStars stars) {
                // Five stars, all off, so that the lit count shows only what the window turned on.
                stars.stars = Enumerable.Range(0, 5).Select(i => Host.NewChild(prefab, "star" + i)).ToList();
                stars.stars.ForEach(s => s.SetActive(false));
            }
            return prefab;
        }

        static ShowGuiObject Show(ShowGuiObject.guiElements element, float x) {
            var show = Make<ShowGuiObject>(element.ToString());
            show.element = element;
            // Each request sits at its own x with y 1 and z 2, so a window's position shows which
            // request made it.
            show.transform.position = new Vector3(x, 1, 2);
            return show;
        }

        /// <summary>
        /// Unity names an instantiated prefab with "(Clone)" after its name, so this finds the
        /// window GuiController made from that prefab.
        /// </summary>
        static T Made<T>(string prefab) where T : Component => GameObject.Find(prefab + "(Clone)").GetComponent<T>();
        static string Text(GameObject o) => o.GetComponent<TextMesh>().text;

        /// <summary>Flies of subtype 1 counted dead by hand, where a test needs only the counts.</summary>
        static void Die(int flies) {
            var fly = Host.NewPrefab("fly").AddComponent<Fly>();
            // Subtype 1 scores 5 with Level's coefficients, so Die(5) adds 25.
            fly.subtype = 1;
            for (int i = 0; i < flies; i++) Events.FlyDeath(fly);
        }

        [Fact]
        public void LevelEndWindowShowsTheInventorysCountsAndTotal() {
            Level();
            // In the gaze, one behind the other: a fish, two flies and a bonus.
            Plane(new Vector3(0, 0, 1), Fly.flyAnimal.fish);
            // Two flies of subtype 1 at 5 each score 10, the fish scores 50 and the bonus 10, so
            // the total is 10 + 50 + 10 = 70.
            Plane(new Vector3(0, 0, 2), flies: 2);
            Put<Bonus>(new Vector3(0, 0, 2.7f), 0.5f).showlabel = "Bonus!";
            // Nine seconds lets the fish, both flies and the bonus, one behind another in the
            // gaze, finish in turn.
            Host.Run(9f);

            Show(ShowGuiObject.guiElements.totalBigResults, 3);
            Host.Step();
            var window = Made<BigTotalScore>("big");
            // The window is put where its ShowGuiObject stands.
            Assert.Equal(new Vector3(3, 1, 2), window.transform.position);
            Assert.Equal("2", Text(window.flyCount));
            Assert.Equal("10", Text(window.flyScore));
            Assert.Equal("1", Text(window.fishCount));
            Assert.Equal("x 50 =", Text(window.fishCoef));
            Assert.Equal("50", Text(window.fishScore));
            Assert.Equal("1", Text(window.bonusCount));
            Assert.Equal("x 10 =", Text(window.bonusCoef));
            Assert.Equal("10", Text(window.bonusScore));
            Assert.Equal("0", Text(window.collectionsCount));
            Assert.Equal("70", Text(window.total));

            // Its Start writes the total again from the inventory it was handed.
            Host.Step();
            Assert.Equal("70", Text(window.total));
        }

        [Fact]
        public void EachArgumentTypeReachesItsOwnWindow() {
            Level(timeMode: true);
            Show(ShowGuiObject.guiElements.deathFly, 1);
            Show(ShowGuiObject.guiElements.totalResults, 2);
            // The text set on the request is what the state label should show.
            Show(ShowGuiObject.guiElements.stateLabel, 4).stateLabelText = "Stage 2";
            Show(ShowGuiObject.guiElements.scoreWithStars, 5);
            Show(ShowGuiObject.guiElements.simpleReward, 6).rewardId = 7;
            Show(ShowGuiObject.guiElements.reward, 7).rewardId = 7;
            Show(ShowGuiObject.guiElements.timeFromStart, 8);
            Show(ShowGuiObject.guiElements.timeToEnd, 9);
            Die(1);
            Host.Step(0.5f);
            // A fish death label raised directly, with an empty info, should show the fish score
            // of +50.
            Events.MakeGuiWindow(new GameObject("fish place").transform, new GuiStructures.GuiDeathLabelFishInfo());

            Assert.Equal(new Vector3(1, 1, 2), Made<UpMessage>("death").transform.position);
            Assert.Equal("+2", Text(Made<UpMessage>("death").text));
            Assert.Equal("+50", Text(Made<UpMessage>("fishDeath").text));
            Assert.Equal("1", Text(Made<TotalScore>("small").flyCount));
            Assert.Equal("Stage 2", Text(Made<UpSimpleMessage>("state").text));
            Assert.Equal(new Vector3(5, 1, 2), Made<ScoreWithStars>("stars").transform.position);
            // Nothing is saved under reward 7: the reward window is cleared.
            var reward = Made<ShowRegardAchievment>("reward");
            Assert.Equal(new[] { "", "", "" }, new[] { reward.rewardName, reward.rewardDescription, reward.nextCondition }.Select(Text));
            Assert.Equal(new Vector3(6, 1, 2), Made<ShowRewardCollection>("rewardCollection").transform.position);
            // No request asked for the big total or the collection label, so neither window was
            // made.
            Assert.Null(GameObject.Find("big(Clone)"));
            Assert.Null(GameObject.Find("collection(Clone)"));

            // The time windows follow the inventory's clock; each whole second it sends the strings
            // it made at the second before, and the countdown's first string is a second short.
            var times = GameObject.FindObjectsOfType<TimeMessage>().OrderBy(t => t.transform.position.x).ToArray();
            // timeFromStart sits at x 8 and timeToEnd at 9, so in x order the first window is the
            // clock and the second the countdown.
            Host.Step(0.5f);
            Assert.Equal("00:00:00", Text(times[0].text));
            Assert.Equal("00:00:59", Text(times[1].text));
            // In half-second steps, one more second moves each clock by one second.
            Host.Run(1f, 0.5f);
            Assert.Equal("00:00:01", Text(times[0].text));
            Assert.Equal("00:00:58", Text(times[1].text));
        }

        [Fact]
        public void ABonusLabelShowsItsLabelAndACollectionLabelTheCollectionsName() {
            Level();
            // The item and the bonus are 0.3 to each side of the gaze's centre line, inside its
            // width of 1, so both are gazed together.
            var item = Put<CollectionItem>(new Vector3(-0.3f, 0, 2), 0.5f);
            item.rewardId = 7;
            item.rewardName = "Golden shell";
            Put<Bonus>(new Vector3(0.3f, 0, 2), 0.5f).showlabel = "Bonus!";
            // 0.7 s is past both markers' 0.5 s, but within the labels' one-second life.
            Host.Run(0.7f);

            var labels = GameObject.FindObjectsOfType<UpSimpleMessage>();
            Assert.Equal(2, labels.Length);
            Assert.Equal("Golden shell", Text(labels.Single(l => l.transform.position.x < 0).text));
            Assert.Equal("Bonus!", Text(labels.Single(l => l.transform.position.x > 0).text));
        }

        [Fact]
        public void TheStarsWindowLightsAsManyStarsAsWereSaved() {
            Level();
            FlowController.CurrentLevelId = 3;
            // At 10 a star, 25 points give 25 / 10 = 2.5, saved as 2 stars.
            inventory.scoreToStar = 10;
            Die(5);
            // Saving by hand fills currentlevelProgressToSave with the score and stars under level
            // 3.
            Events.SaveLevelData();
            Assert.Equal(2, inventory.currentlevelProgressToSave.stars);

            // The stars window reads level 3's saved stars and score.
            Show(ShowGuiObject.guiElements.scoreWithStars, 0).levelId = 3;
            Host.Step();
            var window = Made<ScoreWithStars>("stars");
            Assert.Equal(2, window.stars.Count(s => s.activeSelf));
            Assert.Equal("25", Text(window.score));
        }
    }
}
