/*
 * Plays one phone's side of a two-phone Bluetooth match inside a test level; the test plays the
 * other phone. The fixture wires a connection controller (Net), a match controller, a score
 * display, a 3D board of gazed jump buttons and a 2D window menu, leaving most of them inactive.
 * Tests press board buttons by turning the frog toward them and tap 2D buttons by faking a mouse
 * click through cam2d. They feed the other phone's messages through BluetoothEventListener and
 * read outgoing messages from bt.Sent. Messages are colon-separated, such as "Init:", "Ready:",
 * "Steady:", "upd:", "hit:", "Pause:" and "Ping:", most carrying net.gameSession. Net.state is
 * expected to move through GameConnectionReady, Steady, Go and Paused.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Net = MultiplayerConnectionController;
using Act = Gui3dButton.buttonsAction;

namespace Game.Tests;

/// <summary>One phone of the Bluetooth game in a level; the test plays the other phone through the plugin's events.</summary>
public class MultiplayerTests : LevelTest {
    /// <summary>
    /// Tests read Sent, Visible, Searching and ConnectAddress on this object and change the link
    /// with SetConnected.
    /// </summary>
    readonly Bluetooth bt = Bluetooth.Instance();
    readonly Gui3dButton board;
    readonly GuiBoardjumpMarker create, join, ready, pause;
    readonly Gui2dMultiplayer gui2d;
    readonly Camera cam2d;
    readonly GameObject cam3d;
    readonly FlyPlane flies;
    readonly Gui2dbutton btButton, discButton, cancel;
    readonly List<Gui2dDevice> devices;
    readonly Net net;
    readonly MultiplayerController game;
    readonly MultiplayerGamePlayGui score;

    /// <summary>
    /// xUnit builds a new instance for each test, so this whole setup runs again before every test.
    /// Sent is cleared first so assertions see only the current test's messages.
    /// </summary>
    public MultiplayerTests() {
        bt.Sent.Clear();
        bt.DisableBluetooth();
        Level();
        // The flies float 1.5 above the frog. Net receives the plane switched off, and the tests
        // expect it to turn on once the match reaches Go.
        flies = Plane(Vector3.up * 1.5f, flies: 4);
        net = Make<Net>("net");
        (net.canLostConnection, net.Go321, net.flyPlane) = (true, Host.NewPrefab("321"), Off(flies.gameObject));
        // The network and match controllers hold references to each other, and the match
        // controller gets the frog and its root as the local player.
        game = net.mtpc = Make<MultiplayerController>("game");
        (game.mtpcc, game.playerObject, game.playerObjectRoot, game.minusOne) = (net, frog.gameObject, Root, Host.NewPrefab("-1"));
        (game.serverSapunPoint, game.clientSapunPoint) = (new GameObject("serverPoint").transform, new GameObject("clientPoint").transform);
        var other = Host.NewPrefab("otherFrog").AddComponent<NetPlayerConroller>();
        (other.tongue, other.fly, other.head) = (other.gameObject.AddComponent<Animator>(), Host.NewChild(other.gameObject, "fly"), Host.NewChild(other.gameObject, "head"));
        game.netPlayerPrefab = other.gameObject;
        // Starts inactive; ScoresStopAtMaxScore switches it on by hand.
        Off(game.gameObject);
        score = game.multiGui = Make<MultiplayerGamePlayGui>("score");
        (score.mcc, score.frog, score.win, score.lose) = (net, frog, Sign("win"), Sign("lose"));
        // Three fly icons per side; Lit counts the active ones to read each player's score.
        score.leftFlyes = Enumerable.Range(0, 3).Select(i => new GameObject("left")).ToList();
        score.rightFlyes = Enumerable.Range(0, 3).Select(i => new GameObject("right")).ToList();

        // Must exist before the Board calls below, because Board stores it in each button's
        // myGuiBoard.
        board = Make<Gui3dButton>("board");
        // A button to each side of the frog; the two it never gazes are far off.
        (create, join, ready, pause) = (Board(Act.createMulti, "StartAsServer", Vector3.forward), Board(Act.joinMulti, "StartAsClient", Vector3.right),
            Board(Act.Ready, "GetReady", Vector3.back), Board(Act.Pause, "OnPaused", Vector3.left));
        var ui = Make<MultiplayerUI>("ui");
        (ui.serverReady, ui.clientReady, ui.serverPause, ui.clientPause) = (ready, ready, pause, Board(Act.Pause, "OnPaused", new Vector3(-5, 0, 5)));

        // The 2D camera starts off. RayCast2dButtons reads taps through it, and Tap projects
        // button positions with it.
        cam2d = Make<Camera>("cam2d");
        cam2d.gameObject.AddComponent<RayCast2dButtons>().myCamera = cam2d;
        Off(cam2d.gameObject);
        gui2d = Make<Gui2dMultiplayer>("gui2d");
        (gui2d.main3dCameraController, gui2d.main2dCameraController) = (cam3d = new GameObject("cam3d"), cam2d.gameObject);
        // Five child windows, whose indexes are given roles on the next line: 0 out, 1 Bluetooth,
        // 2 discoverable, 3 waiting, 4 device list.
        gui2d.windows = Enumerable.Range(0, 5).Select(i => Host.NewChild(gui2d.gameObject, "window" + i)).ToList();
        (gui2d.outWindow, gui2d.blueToothWindow, gui2d.discoverableWindow, gui2d.waitWindowOthrPlayer, gui2d.nextWindowIfJoint) = (0, 1, 2, 3, 4);
        (btButton, discButton, cancel) = (Button<Gui2dBlueTooth>(1, 0, "EnableNetwork"), Button<Gui2dMakeDiscoverable>(2, 0, "PrepairServer"), Button<Gui2dCancel>(1, 2, null));
        // The way home lies at (10, 0, 10), well away from the four board buttons.
        gui2d.jumpBackMarker = Board(Act.BackToHomeMulti, "LeftGame", new Vector3(5, 0, 5));
        // Two device slots in the device-list window, at x = -2 and x = 2.
        gui2d.buttons = devices = new List<Gui2dDevice> { Button<Gui2dDevice>(4, -2, null), Button<Gui2dDevice>(4, 2, null) };
        // Each slot shows at most 8 letters, so "Galaxy-S7-of-Ann" is expected to show as
        // "Galaxy-S".
        foreach (var d in devices) (d.tm, d.maxLetterCount) = (Off(d.gameObject).AddComponent<TextMesh>(), 8);
        gui2d.windows.ForEach(w => Off(w));
        // Both the switch into 2D and the switch back use a 3 s countdown, which is why the tests
        // wait 4.1 s after a press or a connection.
        board.objectForbutton = new Gui3dButton.ObjectsForButton { goTo2d = Countdown(goTo2dWindow.type.to2d), frog = frog };
        gui2d.GoTo3d = Countdown(goTo2dWindow.type.to3d);
        Off(gui2d.gameObject);
        // Looking straight down leaves every button ungazed, so nothing fires until a test turns
        // the frog.
        Turn(Vector3.down);
        Host.Step();
    }

    /// <summary>
    /// Returns its argument so that it can be used inline in the tuple assignments.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// A win or lose sign with a Destroy component set to 2 and notActive, starting hidden.
    /// </summary>
    static GameObject Sign(string name) {
        var d = Make<Destroy>(name);
        (d.time, d.notActive) = (2, true);
        return Off(d.gameObject);
    }

    // A board button at 2 * at; its jump lands 0.1 from the frog's place toward it.
    GuiBoardjumpMarker Board(Act action, string method, Vector3 at) {
        var m = Make<GuiBoardjumpMarker>(action.ToString());
        m.gameObject.AddComponent<BoxCollider>();
        // For example, Vector3.right puts the button at (2, 0, 0) and its stand at (0.1, 0, 0).
        // Each button uses once = false so it can fire on every Press, and a gaze time of 1. It
        // names the Net method it is expected to reach, such as StartAsServer for createMulti.
        m.transform.position = at * 2;
        (m.pointToJump = Host.NewChild(m.gameObject, "stand").transform).position = at.normalized * 0.1f;
        (m.doNotCheckClosestMarker, m.once, m.time, m.moveType, m.action, m.myGuiBoard, m.notifyTarget, m.methodName) = (true, false, 1, 1, action, board, net.gameObject, method);
        return m;
    }

    /// <summary>
    /// Places a 2D button in the given window at (x, 0, 5) so that Tap can project it through
    /// cam2d. A null method name is used for the cancel and device buttons.
    /// </summary>
    T Button<T>(int window, float x, string method) where T : Gui2dbutton {
        var b = Host.NewChild(gui2d.windows[window], typeof(T).Name).AddComponent<T>();
        b.gameObject.AddComponent<BoxCollider>();
        b.transform.position = new Vector3(x, 0, 5);
        (b.gui2d, b.notifyTarget, b.methodName) = (gui2d, net.gameObject, method);
        return b;
    }

    goTo2dWindow Countdown(goTo2dWindow.type type) {
        // A countdown of 3 with a TextMesh for its text, of the given direction, starting
        // inactive.
        var w = Make<goTo2dWindow>(type.ToString());
        (w.textTimer, w.time, w.changeType, w.gui2d, w.frog) = (w.gameObject.AddComponent<TextMesh>(), 3, type, gui2d, frog);
        Off(w.gameObject); return w;
    }

    void Turn(Vector3 dir) => frog.rotator.transform.rotation = Quaternion.LookRotation(dir);

    // The frog gazes at a board button until it fires and the jump lands, then looks away.
    void Press(Marker m) {
        // Runs the button's gaze time plus 0.3 s, then looks down again; because the buttons have
        // once = false, staying on one would fire it again.
        Turn(m.transform.position - frog.transform.position);
        Host.Run(m.time + 0.3f);
        Turn(Vector3.down);
    }

    void Tap(Component b) {
        // Clicks for exactly one frame: the button is added, one Step runs, and the list is
        // cleared so the press doesn't carry into later steps.
        Input.mousePosition = cam2d.WorldToScreenPoint(b.transform.position);
        Input.MouseButtonsDown.Add(0);
        Host.Step();
        Input.MouseButtonsDown.Clear();
    }

    static void Receive(string message) {
        // One Step after the event gives the handlers a frame to act before the test checks the
        // result.
        BluetoothEventListener.RaiseDoneReading(message);
        Host.Step();
    }

    // The frog looks up at the flies while one dies and is eaten.
    void Catch() {
        Turn(Vector3.up);
        Host.Run(2.5f);
    }

    bool Shown(int window) => gui2d.windows[window].activeSelf;
    static int Lit(List<GameObject> flies) => flies.Count(f => f.activeSelf);

    /// <summary>
    /// Runs the full server path: the board button, the Bluetooth and discoverable windows, the
    /// other phone's Init, the trip back to 3D, Ready and Steady, then the 3.1 s count to Go.
    /// </summary>
    void ServerToGo() {
        Press(create);
        // The frog's collider is off while the menus are up; the test expects it back on once the
        // 3D view returns.
        Assert.False(frog.GetComponent<Collider>().enabled);
        Host.Run(4.1f);
        Assert.True(Shown(1) && cam2d.gameObject.activeSelf);
        Tap(btButton);
        Assert.True(Shown(2));
        Tap(discButton);
        Assert.True(Shown(3) && bt.Visible);
        bt.SetConnected(true);
        // The client opens with a session of 0 and its name, and the server answers "Init:" with
        // its own session value.
        Receive("Init:0:OtherPhone");
        Assert.Contains("Init:" + net.gameSession, bt.Sent);
        Assert.Equal(Net.State.GameConnectionReady, net.state);
        Host.Run(4.1f);
        Assert.True(cam3d.activeSelf && frog.GetComponent<Collider>().enabled && !gui2d.gameObject.activeSelf);
        Press(ready);
        Assert.Equal("Ready:" + net.gameSession, bt.Sent.Last());
        Receive("Steady:" + net.gameSession);
        Assert.Equal(Net.State.Steady, net.state);
        Host.Run(3.1f);
        Assert.True(flies.gameObject.activeSelf && net.state == Net.State.Go);
    }

    [Fact]
    public void ServerCreatesFromTheBoardPlaysAndWins() {
        ServerToGo();
        // Once at Go, the server's latest message is its own pose update.
        Assert.StartsWith("upd:", bt.Sent.Last());
        // The fields are read as head angles 10 and 20, then position (1, 2, 3), as the two checks
        // below show.
        Receive("upd:10:20:1:2:3");
        var other = Object.FindObjectOfType<NetPlayerConroller>();
        Assert.Equal(new Vector3(1, 2, 3), other.transform.position);
        Assert.InRange(Vector3.Distance(new Vector3(10, 20, 0), other.head.transform.eulerAngles), 0, 0.01f);
        Catch();
        // Each caught fly sends a running score, so the first catch sends "hit:1" and lights one
        // left icon.
        Assert.Contains("hit:1", bt.Sent);
        Assert.Equal(1, Lit(score.leftFlyes));
        Catch();
        Catch();
        Assert.True(Lit(score.leftFlyes) == 3 && score.win.activeSelf);
        // 4.1 s after the win sign appears, the match is paused and the score display hidden.
        Host.Run(4.1f);
        Assert.True(net.state == Net.State.Paused && !score.gameObject.activeSelf);
    }

    [Fact]
    public void ClientCancelsJoinsAFoundDeviceAndLoses() {
        Press(join);
        Host.Run(4.1f);
        Tap(cancel);
        // Cancel returns the menu to window 0 and aims the frog at the way-home stand.
        Assert.True(Shown(0) && frog.newAim == gui2d.jumpBackMarker.pointToJump.position);
        Host.Run(4.1f);
        Assert.True(cam3d.activeSelf && !gui2d.gameObject.activeSelf);
        Press(join);
        Host.Run(4.1f);
        Tap(btButton);
        Assert.True(Shown(4) && bt.Searching);
        // The duplicate "Phone-A" is dropped and the order of discovery is kept.
        foreach (var name in new[] { "Phone-A", "Phone-A", "Phone-B" }) BluetoothEventListener.RaiseFoundDevice(name);
        Assert.Equal(new[] { "Phone-A", "Phone-B" }, devices.Select(d => d.tm.text));
        Tap(devices[1]);
        Assert.Equal("Phone-B", bt.ConnectAddress);
        bt.SetConnected(true);
        Host.Run(2.1f);
        // About 2 s after connecting, the client opens with session 0 and its own device name. The
        // server's answer "Init:42.5" sets the session that the later "Steady:42.5" must carry.
        Assert.Equal("Init:0:" + bt.DeviceName(), bt.Sent.Last());
        Receive("Init:42.5");
        Assert.True(net.state == Net.State.GameConnectionReady && Shown(0));
        Host.Run(4.1f);
        Press(ready);
        Receive("Steady:42.5");
        Host.Run(3.1f);
        Assert.Equal(Net.State.Go, net.state);
        // The other phone's scores light the right-hand icons, and its third hit shows the lose
        // sign.
        Receive("hit:1");
        Assert.Equal(1, Lit(score.rightFlyes));
        Receive("hit:2");
        Receive("hit:3");
        Assert.True(score.lose.activeSelf);
    }

    [Fact]
    public void PauseLostConnectionAndItsReturn() {
        ServerToGo();
        // A pause from the other phone shows the pause button and aims the frog at its stand.
        Receive("Pause:" + net.gameSession);
        Assert.True(net.state == Net.State.Paused && pause.gameObject.activeSelf && frog.newAim == pause.pointToJump.position);
        Press(ready);
        Receive("Steady:" + net.gameSession);
        Host.Run(3.1f);
        Press(pause);
        Assert.Equal("Pause:" + net.gameSession, bt.Sent.Last());
        Assert.True(net.state == Net.State.Paused && !score.gameObject.activeSelf);
        Press(ready);
        // After a pause, pressing ready sends "ReadyRestore:" rather than "Ready:".
        Assert.Equal("ReadyRestore:" + net.gameSession, bt.Sent.Last());
        Receive("Steady:" + net.gameSession);
        Host.Run(3.1f);
        Receive("upd:0:0:0:0:10");
        bt.SetConnected(false);
        // With the link down, 5.1 s later the match is paused, the ready button hidden and the
        // other phone's frog removed; a "Ping:" with the session then brings ready back.
        Host.Run(5.1f);
        Assert.True(net.state == Net.State.Paused && !ready.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<NetPlayerConroller>());
        Receive("Ping:" + net.gameSession);
        Assert.True(ready.gameObject.activeSelf && !pause.gameObject.activeSelf);
    }

    [Fact]
    public void ADeviceNameLongerThanTheButtonIsCutButConnectsByItsFullName() {
        // Names are cut at a line break or at the 8-letter limit for display, while
        // makeButtonAction connects with the full name.
        devices[1].setNewName("Pixel\nAA:BB");
        devices[0].setNewName("Galaxy-S7-of-Ann");
        devices[0].makeButtonAction();
        Assert.Equal(new[] { "Galaxy-S", "Pixel" }, devices.Select(d => d.tm.text));
        Assert.Equal("Galaxy-S7-of-Ann", bt.ConnectAddress);
    }

    [Fact]
    public void TheHandshakeAnswersOnlyInTheRightState() {
        gui2d.gameObject.SetActive(true);
        net.StartAsServer();
        net.EnableNetwork();
        // An Init that arrives before PrepairServer gets no answer, and a second Init after the
        // first is also ignored.
        Receive("Init:0:Early");
        Assert.Empty(bt.Sent);
        net.PrepairServer();
        Receive("Init:0:OtherPhone");
        Receive("Init:0:Again");
        Assert.Single(bt.Sent, m => m.StartsWith("Init:"));
        // A Ready before the local GetReady leaves the state at GameConnectionReady; once both
        // sides are ready, the server answers "Steady:".
        Receive("Ready:" + net.gameSession);
        Assert.Equal(Net.State.GameConnectionReady, net.state);
        net.GetReady();
        Receive("Ready:" + net.gameSession);
        Assert.Equal("Steady:" + net.gameSession, bt.Sent.Last());
        Assert.Equal(Net.State.Steady, net.state);
    }

    [Fact]
    public void ScoresStopAtMaxScore() {
        (net.role, game.maxScore) = (Net.Role.Server, 2);
        game.gameObject.SetActive(true);
        flies.gameObject.SetActive(true);
        // With maxScore 2, the third catch sends no hit and lights no icon, yet the inventory
        // still counts all three flies.
        for (int i = 0; i < 3; i++) Catch();
        Assert.Equal(new[] { "hit:1", "hit:2" }, bt.Sent.Where(m => m.StartsWith("hit")));
        Assert.True(game.myScore == 2 && Lit(score.leftFlyes) == 2 && inventory.flyCounts[1] == 3);
    }

    [Fact]
    public void PosesPassBetweenPhonesOfEitherDecimalMarkAndTheOtherFrogTurnsTheShortWay() {
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a decimal comma, but messages are expected to carry a decimal
        // point both when sent ("0.5") and when read ("1.5").
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try {
            ServerToGo();
            Root.position = new Vector3(0.5f, 0, 0);
            Host.Step();
            Assert.EndsWith(":0.5:0:0", bt.Sent.Last());
            Receive("upd:0:350:1.5:0:0");
            var other = Object.FindObjectOfType<NetPlayerConroller>();
            Assert.Equal(new Vector3(1.5f, 0, 0), other.transform.position);
            other.speed = 0.5f;
            // The head goes from 350 to 10 degrees. The short way through 0 is 20 degrees and the
            // long way is 340. After one step at speed 0.5 it is expected to be within 6 degrees
            // of identity, which only the short way allows.
            Receive("upd:0:10:1.5:0:0");
            Assert.InRange(Quaternion.Angle(Quaternion.identity, other.head.transform.rotation), 0, 6);
        } finally {
            // Restored in finally so that a failed assertion can't leave the German culture in
            // place for other tests.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
