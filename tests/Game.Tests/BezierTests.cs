using System.IO;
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
            Assert.Equal(0f, start.y, 3);
            Assert.InRange(middle.y, 1f, 19f);

            bezier.bezierName = "test-path";
            bezier.SaveBezer();
            string file = Path.Combine(Application.dataPath, "test-path.bez");
            Assert.True(File.Exists(file));

            var loaded = Make<Bezier>("loaded");
            loaded.loadBezierName = "test-path";
            loaded.LoadBezer();
            File.Delete(file);
            Assert.Equal(3, loaded.bezierPoints.Count);
            Assert.Equal(bezier.bezierPoints[2].P0, loaded.bezierPoints[2].P0);
            Assert.Equal("test-path", loaded.bezierName);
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
