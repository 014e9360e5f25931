/*
 * Sets up gaze markers with radial timers, way indicators, tasks, eye blur effects, water
 * splashes, rising labels and mouse look on a level. It advances the host by set times, moves the
 * view with Look or Input.Axes, and checks mesh shape, positions, activity, blur values, audio
 * play counts and which clones exist. Times are picked a little past each threshold, such as 3.1 s
 * for a 3 s gaze. Near compares vectors within 0.02, which absorbs frame-stepped drift.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using E = EffectOnOffController;

namespace Game.Tests;
/// <summary>Markers' radial timers and way indicators, tasks, focus blur, splashes, up labels
/// and mouse look, in a level whose frog gazes and hunts.</summary>
public class EffectsTests : LevelTest {
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.02f, $"{expected} != {actual}");

    /// <summary>The camera-front objects with the lists a level gives them.</summary>
    static CamerafrontObjects Front() {
        var f = Make<CamerafrontObjects>("front");
        (f.showMarkersWay, f.exploreStateShow, f.hunterStateShow, f.hunterStateShowUnderWater) = (L<ShowMarkerWay>(), L<GameObject>(), L<GameObject>(), L<GameObject>());
        return f;
    }

    static List<T> L<T>(params T[] items) => items.ToList();

    [Fact]
    public void RadialTimerFillsWhileGazedEmptiesWhenLookedAwayAndGoesWithItsMarker() {
        Level();
        var marker = Put<MarkerChangeSizeTongue>(new Vector3(0, 0, 2));
        marker.newSize = 1;
        var radial = Host.NewChild(marker.gameObject, "radial");
        Mesh mesh = radial.AddComponent<MeshFilter>().mesh = new Mesh();
        radial.AddComponent<ScrollRadialImageSimple>();
        radial.AddComponent<LookAtCamera>();

        Host.Run(1.5f);
        // Half of the 3 s: the fan runs from the bottom centre round the left to the top.
        Assert.Equal(9, mesh.triangles.Length);
        Near(new Vector3(0, -0.5f, 0), mesh.vertices[1]);
        // Forward must be Vector3.back, pointing from the marker at z 2 back toward the origin.
        Near(Vector3.back, radial.transform.forward);

        Look(180);
        Host.Step();
        Assert.Empty(mesh.triangles);

        Look(0);
        // The timer starts again from empty, so the whole 3 s must pass before the marker and its
        // radial go.
        Host.Run(3.1f);
        Assert.False(radial.activeInHierarchy);
    }

    [Fact]
    public void WayIndicatorPointsToTheClosestMarkerAndToTheNextWhenItFires() {
        Level();
        var way = Host.NewPrefab("way");
        var show = way.AddComponent<ShowMarkerWay>();
        (show.distanseToVirtualPlane, show.radius, show.myRenderer) = (1, 0.5f, way.AddComponent<MeshRenderer>());
        var front = Front();
        var near = Put<Bonus>(new Vector3(-2, 0, 0));
        var far = Put<Bonus>(new Vector3(0, 0, -4));
        near.markerShowWay = far.markerShowWay = way;
        near.showlabel = far.showlabel = "";
        var look = frog.rotator.AddComponent<MouseLook>();
        (look.cfo, look.mouse_on) = (front, true);
        Make<GUIText>("fps").gameObject.AddComponent<Fps>();
        frog.gameObject.AddComponent<MyForward>();

        Host.Run(0.2f);
        ShowMarkerWay toNear = front.showMarkersWay.Single(w => w.IWatch == near.gameObject);
        ShowMarkerWay toFar = front.showMarkersWay.Single(w => w.IWatch == far.gameObject);
        Assert.True(toNear.gameObject.activeSelf && toNear.myRenderer.enabled);
        // Facing +z, the indicator sits on the plane 1 ahead and 0.5 toward the near marker at x
        // -2, giving (-0.5, 0, 1). The far marker, at distance 4, stays hidden while the nearer
        // one exists.
        Near(new Vector3(-0.5f, 0, 1), toNear.transform.position);
        Assert.False(toFar.gameObject.activeSelf);

        // The host turns the head a quarter left: the near marker is in view and gazed.
        Input.Axes["Mouse X"] = -1;
        Host.Run(0.1f);
        Input.Axes["Mouse X"] = 0;
        // The axis goes back to 0 and one more frame runs, so the turn has stopped before the
        // check. With the marker now in view, its indicator's renderer is off.
        Host.Step();
        Assert.False(toNear.myRenderer.enabled);

        Host.Run(3.1f);
        Assert.False(near.gameObject.activeSelf || toNear.gameObject.activeSelf);
        Assert.True(toFar.gameObject.activeSelf && toFar.myRenderer.enabled);
        // Now facing -x, the far marker at (0, 0, -4) lies to the left, so its indicator is 1
        // ahead and 0.5 toward -z.
        Near(new Vector3(-1, 0, -0.5f), toFar.transform.position);
    }

    [Fact]
    public void TasksGoOnAndOffByIndexAndStandBeforeTheHead() {
        Level();
        var front = Front();
        front.tasks = Enumerable.Range(0, 3).Select(i => {
            var task = Make<TaskShow>("task" + i);
            (task.distanseToVirtualPlane, task.radius, task.myRenderer) = (1, 0.3f, task.gameObject.AddComponent<MeshRenderer>());
            task.myRenderer.enabled = false;
            task.gameObject.SetActive(i == 2);
            return task;
        }).ToList();
        var onOff = Make<OnOffTasks>("tasks");
        // Task 1 is in both lists and ends off; there is no task 5.
        (onOff.cfo, onOff.On, onOff.Off) = (front, L(0, 1, 5), L(1, 2));
        Look(90);
        // Looking along +x, task 0 stands 1 ahead on the plane and 0.07 up, at (1, 0.07, 0).
        Host.Run(0.05f);

        Assert.Equal(new[] { true, false, false }, front.tasks.Select(t => t.gameObject.activeSelf));
        Assert.True(front.tasks[0].myRenderer.enabled);
        Near(new Vector3(1, 0.07f, 0), front.tasks[0].transform.position);
        Look(0);
        // Without another Host.Step, task 0 must already stand 1 ahead of the new view along +z.
        Near(new Vector3(0, 0.07f, 1), front.tasks[0].transform.position);
    }

    [Fact]
    public void FocusBlurFollowsAHeldFlyAndClearsWhenItIsLetGo() {
        Level();
        var eyes = L("left", "right").Select(n => {
            var eye = Host.NewChild(frog.gameObject, n);
            eye.AddComponent<Camera>();
            return eye.AddComponent<FocusEffectController>();
        }).ToArray();
        // Without a shader the right eye's effect turns itself off; its values are still set.
        eyes[0].FocusEffectShader = Shader.Find("FocusEffect");
        (cameraEffects.FEC_l, cameraEffects.FEC_r, cameraEffects._focus) = (eyes[0], eyes[1], true);
        cameraEffects.curve = AnimationCurve.Linear(0, 0, 1, 1);
        var explore = new GameObject("explore");
        Front().exploreStateShow.Add(explore);
        var plane = Plane(new Vector3(0, 0, 1.5f));

        Host.Run(1f);
        // The fly on the plane 1.5 ahead sets the expected blur: its focus coefficient less 0.05.
        // With the linear curve, each eye's GreyScale must be 0.8 times that, within 0.01.
        float focus = plane.GetComponentInChildren<Fly>().getFocusCoef() - 0.05f;
        Assert.InRange(focus, 0.3f, 0.6f);
        foreach (var eye in eyes) Assert.InRange(eye.GreyScale, focus * 0.8f - 0.01f, focus * 0.8f + 0.01f);
        Assert.True(eyes[0].enabled);
        Assert.False(eyes[1].enabled || explore.activeSelf);

        Look(180);
        Host.Run(0.5f);
        Assert.Equal(new[] { 0f, 0f }, eyes.Select(e => e.GreyScale));
        // Blur clears within 0.5 s of looking away, but the explore objects return only after 2.1
        // s in all.
        Host.Run(1.6f);
        Assert.True(explore.activeSelf);
    }

    [Fact]
    public void DivingSplashFiresItsItemsByDelayBubblesLoopAndTheSurfacingSplashGoes() {
        Level();
        var water = new GameObject("lake") { tag = "Water" }.AddComponent<BoxCollider>();
        (water.isTrigger, water.center, water.size) = (true, new Vector3(0, -6, 0), new Vector3(100, 10, 100));
        var effects = Make<EffectsController>("effects");
        var splash = (effects.WaterIn = Host.NewPrefab("splash in")).AddComponent<E>();
        GameObject go = splash.gameObject;
        splash.AnimationItems = L<E.AnimationControllerItem>();
        splash.ObjectsOnOff = L(new E.ObjectOnOff { gameObject = Host.NewChild(go, "drops"), delay = 0.5f });
        splash.AudioItem = L(new E.AudioOnOff { audioObject = go.AddComponent<AudioSource>(), on = true, delay = 1 });
        // Under water, bubble sounds take turns, each after its own delay, as long as it lasts.
        var bubbles = (effects.InWaterAllTime = Host.NewPrefab("bubbles")).AddComponent<E>();
        (bubbles.AnimationItems, bubbles.ObjectsOnOff, bubbles.LoopAllAudios) = (L<E.AnimationControllerItem>(), L<E.ObjectOnOff>(), true);
        bubbles.AudioItem = L(0.3f, 0.5f).Select(d => new E.AudioOnOff {
            audioObject = Host.NewChild(bubbles.gameObject, "bubble").AddComponent<AudioSource>(), on = true, delay = d }).ToList();
        (effects.WaterOut = Host.NewPrefab("splash out")).AddComponent<Destroy>().time = 0.5f;
        var volume = effects.WaterOut.AddComponent<VolumeController>();
        (volume.audio, volume.volume) = (effects.WaterOut.AddComponent<AudioSource>(), 0.3f);

        Host.Run(0.1f);
        Root.position = new Vector3(0, -2, 0);
        Host.Run(2f / 60);
        var splashed = GameObject.Find("splash in(Clone)");
        var drops = splashed.GetComponent<E>().ObjectsOnOff[0].gameObject;
        var sound = splashed.GetComponent<AudioSource>();
        var bubbled = GameObject.Find("bubbles(Clone)").GetComponentsInChildren<AudioSource>();
        Assert.True(drops.activeSelf);

        Host.Run(0.6f);
        Assert.False(drops.activeSelf);
        Assert.True(splashed && !sound.isPlaying);
        // Bubbles take turns from the dive: the first at 0.3 s, the second 0.5 s later at 0.8, the
        // first again at 1.1 and the second at 1.6. So about 0.63 s in the counts are 1 and 0, and
        // about 1.23 s in they are 2 and 1.
        Assert.Equal(new[] { 1, 0 }, bubbled.Select(a => a.playCount));
        Host.Run(0.6f);
        // The splash's own sound, delayed 1 s, plays by now, while the splash object itself is
        // gone.
        Assert.True(sound.isPlaying && !splashed);
        Assert.Equal(new[] { 2, 1 }, bubbled.Select(a => a.playCount));

        Root.position = Vector3.zero;
        Host.Run(2f / 60);
        Assert.Equal(0.3f, GameObject.Find("splash out(Clone)").GetComponent<AudioSource>().volume);
        Host.Run(0.55f);
        // After 0.55 s, the clone's Destroy time of 0.5 s has passed, so it is gone.
        Assert.Null(GameObject.Find("splash out(Clone)"));
    }

    /// <summary>
    /// With notActive the sign is only deactivated, and StartDestroy restarts the full 1 s. So the
    /// sign still shows at 0.9 s and is hidden by 1.1 s, with no level needed.
    /// </summary>
    [Fact]
    public void SignThatOnlyHidesHidesAfterItsTimeAndAgainWhenRestarted() {
        var sign = Make<Destroy>("sign");
        (sign.time, sign.notActive) = (1, true);
        Host.Run(1.1f);
        Assert.False(sign.gameObject.activeSelf);
        sign.gameObject.SetActive(true);
        sign.StartDestroy();
        Host.Run(0.9f);
        Assert.True(sign.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(sign.gameObject.activeSelf);
    }

    [Fact]
    public void UpLabelRisesGrowsFadesAndGoes() {
        Level();
        var prefab = Make<GuiController>("gui").collectionLabel = Host.NewPrefab("label");
        var up = prefab.AddComponent<UpSimpleMessage>();
        up.text = Host.NewChild(prefab, "text");
        up.text.AddComponent<TextMesh>();
        up.text.AddComponent<MeshRenderer>();
        (up.liveTime, up.startLoseVisibleTime, up.upSpeed, up.scaleCoef) = (1, 0.5f, 1, 2);
        var bonus = Put<Bonus>(new Vector3(0, 0, 2));
        (bonus.time, bonus.showlabel) = (0.5f, "Bonus!");

        Host.Run(1.4f);
        var label = GameObject.Find("label(Clone)");
        // The label came 0.1 above the bonus; its age is how far it has risen.
        float age = label.transform.position.y - 0.1f;
        Assert.InRange(age, 0.6f, 0.95f);
        // At age 0.8, for example, the scale is 1.8 and the alpha is (1 - 0.8) / 0.5 = 0.4. The
        // fade runs from the 0.5 s start to the end of the 1 s life.
        Assert.Equal(1 + age, label.transform.localScale.x, 3);
        Assert.Equal((1 - age) / 0.5f, label.GetComponent<UpSimpleMessage>().text.GetComponent<Renderer>().material.color.a, 3);
        Host.Run(0.3f);
        // Another 0.3 s takes every possible age past the 1 s life, so the label is destroyed.
        Assert.Null(GameObject.Find("label(Clone)"));
    }

    [Fact]
    public void MouseLookTurnsByTheAxesAndHoldsThePitchAtItsLimit() {
        Level();
        var look = frog.rotator.AddComponent<MouseLook>();
        (look.cfo, look.mouse_on) = (Front(), true);
        (Input.Axes["Mouse X"], Input.Axes["Mouse Y"]) = (1, 10);
        Host.Run(0.1f);
        // Mouse X of 1 for 0.1 s turns a quarter to +x. Mouse Y of 10 would carry the pitch far
        // past its limit, so it stops at -60.
        Near(Quaternion.Euler(-60, 90, 0) * Vector3.forward, frog.transform.forward);
        // The pitch kept is the clamped one: one step down leaves the limit at once.
        (Input.Axes["Mouse X"], Input.Axes["Mouse Y"]) = (0, -1);
        Host.Step();
        Near(Quaternion.Euler(-45, 90, 0) * Vector3.forward, frog.transform.forward);
    }
}
