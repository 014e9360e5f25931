using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Net = MultiplayerConnectionController;

namespace Game.Tests {
    /// <summary>One phone of the Bluetooth game; the test plays the other phone through the plugin's events.</summary>
    public class MultiplayerTests : SceneTest {
        readonly Bluetooth bt = Bluetooth.Instance();
        readonly Frog frog;
        readonly Gui3dButton board;
        readonly GuiBoardjumpMarker create, join, ready, pauseS, pauseC;
        readonly goTo2dWindow to2d;
        readonly Gui2dMultiplayer gui2d;
        readonly Camera cam2d;
        readonly GameObject cam3d, flyPlane;
        readonly Gui2dbutton btButton, discButton;
        readonly List<Gui2dDevice> devices;
        readonly Net net;
        readonly MultiplayerController game;
        readonly MultiplayerGamePlayGui score;

        public MultiplayerTests() {
            bt.Sent.Clear();
            bt.DisableBluetooth();
            var flow = Make<FlowController>("flow");
            flow.gameObject.AddComponent<UnitsController>().flowController = flow;
            flow.gameObject.AddComponent<ObjectsController>().flowController = flow;
            frog = flow.player = Make<Frog>("frog");
            frog.gameObject.AddComponent<BoxCollider>();
            frog.skine = frog.gameObject.AddComponent<MeshRenderer>();
            frog.myAnimator = frog.gameObject.AddComponent<Animator>();
            frog.eatSound = frog.gameObject.AddComponent<AudioSource>();
            frog.fakeFly = Host.NewChild(frog.gameObject, "fakeFly");

            net = Make<Net>("net");
            net.canLostConnection = true;
            net.Go321 = Host.NewPrefab("321");
            net.flyPlane = flyPlane = Inactive("flyPlane");
            game = net.mtpc = Make<MultiplayerController>("game");
            game.mtpcc = net;
            game.playerObject = frog.gameObject;
            game.playerObjectRoot = frog.transform;
            game.serverSapunPoint = new GameObject("serverPoint").transform;
            game.clientSapunPoint = new GameObject("clientPoint").transform;
            game.serverSapunPoint.position = new Vector3(0, 0, 10);
            var netFrog = Host.NewPrefab("netFrog").AddComponent<NetPlayerConroller>();
            netFrog.tongue = netFrog.gameObject.AddComponent<Animator>();
            netFrog.fly = Host.NewChild(netFrog.gameObject, "fly");
            netFrog.head = Host.NewChild(netFrog.gameObject, "head");
            game.netPlayerPrefab = netFrog.gameObject;
            game.minusOne = Host.NewPrefab("minusOne");
            game.gameObject.SetActive(false);
            score = game.multiGui = Make<MultiplayerGamePlayGui>("score");
            score.mcc = net;
            score.frog = frog;
            score.leftFlyes = Enumerable.Range(0, 3).Select(i => new GameObject("left")).ToList();
            score.rightFlyes = Enumerable.Range(0, 3).Select(i => new GameObject("right")).ToList();
            score.win = Sign("win");
            score.lose = Sign("lose");

            board = Make<Gui3dButton>("board");
            create = Board("create", Gui3dButton.buttonsAction.createMulti, "StartAsServer");
            join = Board("join", Gui3dButton.buttonsAction.joinMulti, "StartAsClient");
            ready = Board("ready", Gui3dButton.buttonsAction.Ready, "GetReady");
            pauseS = Board("pauseS", Gui3dButton.buttonsAction.Pause, "OnPaused");
            pauseC = Board("pauseC", Gui3dButton.buttonsAction.Pause, "OnPaused");
            var ui = new GameObject("ui").AddComponent<MultiplayerUI>();
            ui.serverReady = ui.clientReady = ready;
            ui.serverPause = pauseS;
            ui.clientPause = pauseC;

            cam3d = new GameObject("cam3d");
            cam2d = Make<Camera>("cam2d");
            cam2d.gameObject.AddComponent<RayCast2dButtons>().myCamera = cam2d;
            cam2d.gameObject.SetActive(false);
            gui2d = Make<Gui2dMultiplayer>("gui2d");
            gui2d.main3dCameraController = cam3d;
            gui2d.main2dCameraController = cam2d.gameObject;
            gui2d.windows = Enumerable.Range(0, 5).Select(i => Host.NewChild(gui2d.gameObject, "window" + i)).ToList();
            (gui2d.outWindow, gui2d.blueToothWindow, gui2d.discoverableWindow, gui2d.waitWindowOthrPlayer, gui2d.nextWindowIfJoint) = (0, 1, 2, 3, 4);
            btButton = Button<Gui2dBlueTooth>(1, 0, "EnableNetwork");
            discButton = Button<Gui2dMakeDiscoverable>(2, 0, "PrepairServer");
            gui2d.buttons = devices = new List<Gui2dDevice> { Button<Gui2dDevice>(4, -2, null), Button<Gui2dDevice>(4, 2, null) };
            foreach (var d in devices) {
                d.tm = d.gameObject.AddComponent<TextMesh>();
                d.maxLetterCount = 8;
                d.gameObject.SetActive(false);
            }
            gui2d.windows.ForEach(w => w.SetActive(false));
            board.objectForbutton = new Gui3dButton.ObjectsForButton { goTo2d = to2d = Countdown(goTo2dWindow.type.to2d), frog = frog };
            gui2d.GoTo3d = Countdown(goTo2dWindow.type.to3d);
            gui2d.gameObject.SetActive(false);
            Host.Step();
        }

        static GameObject Inactive(string name) {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Sign(string name) {
            var d = Make<Destroy>(name);
            d.time = 2;
            d.notActive = true;
            d.gameObject.SetActive(false);
            return d.gameObject;
        }

        GuiBoardjumpMarker Board(string name, Gui3dButton.buttonsAction action, string method) {
            var m = Make<GuiBoardjumpMarker>(name);
            m.gameObject.AddComponent<BoxCollider>();
            (m.doNotCheckClosestMarker, m.once, m.time, m.action, m.myGuiBoard, m.notifyTarget, m.methodName) = (true, false, 1, action, board, net.gameObject, method);
            return m;
        }

        T Button<T>(int window, float x, string method) where T : Gui2dbutton {
            var b = Host.NewChild(gui2d.windows[window], typeof(T).Name).AddComponent<T>();
            b.gameObject.AddComponent<BoxCollider>();
            b.transform.position = new Vector3(x, 0, 5);
            (b.gui2d, b.notifyTarget, b.methodName) = (gui2d, net.gameObject, method);
            return b;
        }

        goTo2dWindow Countdown(goTo2dWindow.type type) {
            var w = Make<goTo2dWindow>(type.ToString());
            (w.textTimer, w.time, w.changeType, w.gui2d, w.frog) = (w.gameObject.AddComponent<TextMesh>(), 3, type, gui2d, frog);
            w.gameObject.SetActive(false);
            return w;
        }

        /// <summary>The frog gazes at a board marker until it fires, then lands from its jump.</summary>
        void Press(Marker m) {
            Events.FrogDetectedObject(frog, m);
            Host.Run(m.time + 0.1f);
            Events.FinishJump();
            Host.Step();
        }

        /// <summary>A tap on the phone's screen over the button.</summary>
        void Tap(Component b) {
            Input.mousePosition = cam2d.WorldToScreenPoint(b.transform.position);
            Input.MouseButtonsDown.Add(0);
            Host.Step();
            Input.MouseButtonsDown.Clear();
        }

        static void Receive(string message) {
            BluetoothEventListener.RaiseDoneReading(message);
            Host.Step();
        }

        void Catch() {
            var fly = Inactive("fly").AddComponent<Fly>();
            fly.FrogDetected = frog;
            Events.FlyDeath(fly);
            Host.Run(0.6f);
        }

        bool Shown(int window) => gui2d.windows[window].activeSelf;
        int Lit(List<GameObject> flies) => flies.Count(f => f.activeSelf);

        /// <summary>Create from the board, the countdown, the windows, the handshake and the game to Go.</summary>
        void StartAsServer() {
            Press(create);
            Assert.False(frog.GetComponent<Collider>().enabled);
            Assert.Equal("3", to2d.textTimer.text);
            Host.Run(4.1f);
            Assert.True(Shown(1));
            Assert.True(cam2d.gameObject.activeSelf);
            Tap(btButton);
            Assert.True(Shown(2));
            Tap(discButton);
            Assert.True(Shown(3) && bt.Visible);
            Assert.Equal(Net.State.NotConnected, net.state);
            bt.SetConnected(true);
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
            Assert.True(flyPlane.activeSelf);
            Assert.Equal(Net.State.Go, net.state);
        }

        [Fact]
        public void ServerCreatesFromTheBoardPlaysAndWins() {
            StartAsServer();
            Assert.StartsWith("upd:", bt.Sent.Last());
            Receive("upd:0:0:0:0:10");
            Receive("upd:10:20:0:0:10");
            var other = Object.FindObjectOfType<NetPlayerConroller>();
            Assert.Equal(20f, other.head.transform.eulerAngles.y, 2);
            Assert.Equal(10f, other.head.transform.eulerAngles.x, 2);
            Catch();
            Assert.Contains("hit:1", bt.Sent);
            Assert.Equal(1, Lit(score.leftFlyes));
            Catch();
            Catch();
            Assert.Equal(3, Lit(score.leftFlyes));
            Assert.True(score.win.activeSelf);
            Host.Run(4.1f);
            Assert.Equal(Net.State.Paused, net.state);
            Assert.False(score.gameObject.activeSelf);
        }

        [Fact]
        public void ClientJoinsAFoundDeviceAndLoses() {
            Press(join);
            Host.Run(4.1f);
            Tap(btButton);
            Assert.True(Shown(4) && bt.Searching);
            BluetoothEventListener.RaiseFoundDevice("Phone-A");
            BluetoothEventListener.RaiseFoundDevice("Phone-A");
            BluetoothEventListener.RaiseFoundDevice("Phone-B");
            Assert.Equal(new[] { "Phone-A", "Phone-B" }, devices.Select(d => d.tm.text));
            Tap(devices[1]);
            Assert.Equal("Phone-B", bt.ConnectAddress);
            bt.SetConnected(true);
            Host.Run(2.1f);
            Assert.Equal("Init:0:" + bt.DeviceName(), bt.Sent.Last());
            Receive("Init:42.5");
            Assert.Equal(Net.State.GameConnectionReady, net.state);
            Assert.True(Shown(0));
            Host.Run(4.1f);
            Press(ready);
            Receive("Steady:42.5");
            Host.Run(3.1f);
            Assert.Equal(Net.State.Go, net.state);
            Receive("hit:1");
            Assert.Equal(1, Lit(score.rightFlyes));
            Receive("hit:2");
            Receive("hit:3");
            Assert.True(score.lose.activeSelf);
        }

        [Fact]
        public void PauseLostConnectionAndItsReturn() {
            StartAsServer();
            Press(pauseS);
            Assert.Equal("Pause:" + net.gameSession, bt.Sent.Last());
            Assert.Equal(Net.State.Paused, net.state);
            Assert.False(score.gameObject.activeSelf);
            Press(ready);
            Assert.Equal("ReadyRestore:" + net.gameSession, bt.Sent.Last());
            Receive("Steady:" + net.gameSession);
            Host.Run(3.1f);
            Receive("upd:0:0:0:0:10");
            bt.SetConnected(false);
            Host.Run(5.1f);
            Assert.Equal(Net.State.Paused, net.state);
            Assert.False(ready.gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<NetPlayerConroller>());
            Receive("Ping:" + net.gameSession);
            Assert.True(ready.gameObject.activeSelf);
            Assert.False(pauseS.gameObject.activeSelf);
        }
    
        [Fact]
        public void ADeviceNameLongerThanTheButtonIsCutButConnectsByItsFullName() {
            gui2d.gameObject.SetActive(true);
            gui2d.ShowWindow(4);
            Host.Step();
            BluetoothEventListener.RaiseFoundDevice("Galaxy-S7-of-Ann");
            BluetoothEventListener.RaiseFoundDevice("Pixel\nAA:BB");
            Assert.Equal(new[] { "Galaxy-S", "Pixel" }, devices.Select(d => d.tm.text));
            devices[0].makeButtonAction();
            devices[0].makeButtonAction();
            Assert.Equal("Galaxy-S7-of-Ann", bt.ConnectAddress);
            Host.Run(2.1f);
            Assert.Single(bt.Sent, m => m.StartsWith("Init:0:"));
        }

        [Fact]
        public void TheHandshakeAnswersOnlyInTheRightState() {
            gui2d.gameObject.SetActive(true);
            net.StartAsServer();
            net.EnableNetwork();
            Receive("Init:0:Early");
            Assert.Empty(bt.Sent);
            net.PrepairServer();
            Receive("Init:0:OtherPhone");
            Receive("Init:0:Again");
            Assert.Single(bt.Sent, m => m.StartsWith("Init:"));
            Receive("Ready:" + net.gameSession);
            Assert.Equal(Net.State.GameConnectionReady, net.state);
            net.GetReady();
            Receive("Ready:another-session");
            Assert.Equal(Net.State.Ready, net.state);
            Receive("Ready:" + net.gameSession);
            Assert.Equal(Net.State.Steady, net.state);
            Assert.Equal("Steady:" + net.gameSession, bt.Sent.Last());
        }

        [Fact]
        public void ScoresStopAtMaxScore() {
            net.role = Net.Role.Server;
            game.gameObject.SetActive(true);
            Host.Step();
            for (int i = 0; i < 4; i++) Catch();
            Assert.Equal(new[] { "hit:1", "hit:2", "hit:3" }, bt.Sent.Where(m => m.StartsWith("hit")));
            Assert.Equal(3, game.myScore);
            Assert.Equal(3, Lit(score.leftFlyes));
        }
    }
}
