/*
 * Builds Bezier paths by adding points and checks the measured length and evaluated points. It
 * also checks the round trip through a .bez file under Application.dataPath, a missing file, a
 * path remade from another's points, and that the points follow the object's transform.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    public class BezierTests : SceneTest {
        [Fact]
        public void PathIsBuiltEvaluatedSavedAndLoadedBack() {
            var bezier = Make<Bezier>("path");
            bezier.AddPoint();
            bezier.AddPoint();
            bezier.AddPoint();
            Host.Step();

            Assert.True(bezier.totalDistance > 0);
            Vector3 start = bezier.EvaluateFromDistance(0f);
            Vector3 middle = bezier.Evaluate(0.5f);
            // The path starts at height 0, and its halfway point must lie between 1 and 19 units
            // up.
            Assert.Equal(0f, start.y, 3);
            Assert.InRange(middle.y, 1f, 19f);

            bezier.bezierName = "test-path";
            bezier.SaveBezer();
            string file = Path.Combine(Application.dataPath, "test-path.bez");
            Assert.True(File.Exists(file));

            var loaded = Make<Bezier>("loaded");
            loaded.loadBezierName = "test-path";
            loaded.LoadBezer();
            // The file is deleted before the asserts, so a failing assert leaves no file behind.
            File.Delete(file);
            Assert.Equal(3, loaded.bezierPoints.Count);
            Assert.Equal(bezier.bezierPoints[2].P0, loaded.bezierPoints[2].P0);
            Assert.Equal("test-path", loaded.bezierName);
        }

        [Fact]
        public async Task AnotherPathIsMeasuredWhenItIsGivenAndThePathFollowsItsObject() {
            var bezier = Make<Bezier>("path");
            bezier.AddPoint();
            bezier.AddPoint();
            bezier.AddPoint();
            Host.Step();
            var other = Make<Bezier>("other");
            other.transform.position = new Vector3(5, 0, 0);
            other.AddPoint();
            other.AddPoint();
            bezier.makeBezierByPoints(other.bezierPoints);
            // Evaluate runs on another task with a two-second limit, so a hang after
            // makeBezierByPoints fails the test instead of stalling the run.
            var middle = Task.Run(() => bezier.Evaluate(0.5f));
            // WhenAny returns the middle task only when it finished first.
            Assert.Same(middle, await Task.WhenAny(middle, Task.Delay(2000)));
            Assert.True(Vector3.Distance(new Vector3(1.25f, 5, 0), await middle) < 0.01f);

            // Moved from the origin and turned from no rotation, the object carries its points along.
            bezier.transform.position = new Vector3(0, 0, 2);
            bezier.transform.rotation = Quaternion.Euler(0, 90, 0);
            bezier.OnDrawGizmosSelected();
            // The rotation Euler(0, 90, 0) carries (5, 0, 0) to (0, 0, -5). Adding the position
            // (0, 0, 2) gives the expected start of (0, 0, -3).
            Vector3 start = bezier.transform.position + bezier.transform.rotation * new Vector3(5, 0, 0);
            Assert.True(Vector3.Distance(start, bezier.bezierPoints[0].P0) < 0.001f);
        }

        [Fact]
        public void LoadingAMissingFileLeavesThePathAsItWas() {
            var bezier = Make<Bezier>("path");
            bezier.AddPoint();
            bezier.bezierName = "kept";
            bezier.loadBezierName = "no-such-path";
            bezier.LoadBezer();
            Assert.Single(bezier.bezierPoints);
            Assert.Equal("kept", bezier.bezierName);
        }
    }
}
