/*
 * Checks that path-following behaviours carry a fly spawned by a FlyPlane along a MegaShape spline
 * or a Bezier path until they disable themselves. Each test configures the behaviour on the prefab
 * through Fly, then steps the scene at 1/30 s under a time cap, so a behaviour that never finishes
 * fails the test instead of hanging it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class PathsTests : SceneTest {
    /// <summary>A FlyPlane spawns one fly carrying the behaviour; the fly starts it through the UnitsController.</summary>
    T Fly<T>(System.Action<T> setUp) where T : UnitsBehaviour {
        Make<UnitsController>("units");
        var plane = Make<FlyPlane>("plane");
        plane.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        plane.flyRadius = 1;
        plane.flyCount = 1;
        plane.fly = Host.NewPrefab("fly");
        plane.fly.AddComponent<Fly>();
        // setUp runs on the prefab's component before any step, so the fly spawned during the
        // steps below carries those settings.
        setUp(plane.fly.AddComponent<T>());
        Host.Step();
        Host.Step();
        // The component is looked up on the spawned child, not on the prefab.
        var move = plane.GetComponentInChildren<Fly>().GetComponent<T>();
        return move;
    }

    [Fact]
    public void FlySplineMoveFliesAFlyRoundItsMegaShapeLoopToTheEnd() {
        var move = Fly<FlySplineMove>(m => (m.splineObject, m.distanceSmooth, m.rotateSpeed) = (Host.NewPrefab("spline").AddComponent<MegaShape>().gameObject, 0.01f, 1));
        var shape = Object.FindObjectOfType<MegaShape>();
        Assert.Equal(5, shape.splines[0].knots.Count);
        Vector3 start = move.transform.position;
        float far = 0;
        while (move.enabled && Time.time < 60) {
            Host.Step(1 / 30f);
            far = Mathf.Max(far, Vector3.Distance(start, move.transform.position));
        }
        Assert.False(move.enabled);
        // A peak distance between 0.5 and 6 plus a return within 0.1 of the start shows the fly
        // went round a closed loop.
        Assert.InRange(far, 0.5f, 6f);
        Assert.InRange(Vector3.Distance(start, move.transform.position), 0, 0.1f);
        // Unity's overloaded equality makes a destroyed MegaShape compare equal to null.
        Assert.True(shape == null);
    }

    [Fact]
    public void TestBezierFliesAFlyAlongItsBezierPathToTheEnd() {
        var path = Host.NewPrefab("path").AddComponent<Bezier>();
        path.AddPoint();
        path.AddPoint();
        path.AddPoint();
        var move = Fly<TestBezier>(m => (m.bezierObject, m.distanceSmooth, m.rotateSpeed) = (path.gameObject, 0.01f, 1));
        float nearMiddle = 100;
        while (move.enabled && Time.time < 120) {
            Host.Step(1 / 30f);
            // The expected positions assume the three added points lie along y, with the middle
            // one near (0,10,0) and the last near (0,20,0).
            nearMiddle = Mathf.Min(nearMiddle, Vector3.Distance(new Vector3(0, 10, 0), move.transform.position));
        }
        Assert.False(move.enabled);
        Assert.InRange(nearMiddle, 0, 0.5f);
        Assert.InRange(Vector3.Distance(new Vector3(0, 20, 0), move.transform.position), 0, 0.5f);

        // The fly takes the next path and flies on.
        Vector3 end = move.transform.position;
        Host.Run(4f, 1 / 30f);
        Assert.InRange(Vector3.Distance(end, move.transform.position), 0.2f, 10f);
    }

    [Fact]
    public void TestBezierFlyAtRestWithinAWideSmoothingRangeWaitsForItsSpeed() {
        var path = Host.NewPrefab("path").AddComponent<Bezier>();
        path.AddPoint();
        path.AddPoint();
        // With speed 0, a fly placed 1.5 units out, inside the smoothing distance of 4, must stay
        // exactly where it is.
        var move = Fly<TestBezier>(m => (m.bezierObject, m.distanceSmooth, m.GetComponent<Fly>().speed) = (path.gameObject, 4, 0));
        move.transform.position = new Vector3(1.5f, 0, 0);
        Host.Run(1f);
        Assert.Equal(new Vector3(1.5f, 0, 0), move.transform.position);
    }
}
