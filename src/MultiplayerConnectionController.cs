using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerConnectionController : MonoBehaviour
{
    public enum Role { None = 0, Client = 1, Server = 2 }
    public enum Type { Bluetooth=0,OneTouchConnect=1}
    public enum State
    {
        None = 0, EnableNetwork, NotConnected, CheckingGameConnection, GameConnectionReady, Ready, Steady, Go,Paused
    }

    public static Action onLostConnection;
    public static Action onRestoreConnection;
    public GameObject Go321 = null;
    static Dictionary<MultiplayerConnectionController.State, Action> _onState;
    public static Dictionary<MultiplayerConnectionController.State, Action> onState
    {
        get
        {
            if (_onState == null)
            {
                _onState = new Dictionary<State, Action>();
                _onState.Add(State.EnableNetwork, null);
                _onState.Add(State.NotConnected, null);
                _onState.Add(State.CheckingGameConnection, null);
                _onState.Add(State.GameConnectionReady, null);
                _onState.Add(State.Ready, null);
                _onState.Add(State.Steady, null);
                _onState.Add(State.Go, null);
                _onState.Add(State.Paused, null);
            }
            return _onState;
        }
    }

    public GameObject flyPlane;
    public static MultiplayerConnectionController instance;
    public GUIText console;
    public float responseTime = 5.0f;
    public MultiplayerController mtpc;
    public Role role = Role.None;
    public Type type = Type.Bluetooth;
    public string gameSession;
    public bool canLostConnection = false;

    bool checkConnection = false;
    bool lostConnection = false;

    State _state = State.None;
    float _pingTimer = 0.0f;
    float _timer = 5.0f;
    bool noAction = false;
    Bluetooth _bt;

    void Awake()
    {
        instance = this;
        _pingTimer = responseTime * 0.5f;
    }

    void Update()
    {
        if (canLostConnection && checkConnection)
        {
            if (_timer > 0.0f)
                _timer -= Time.deltaTime;
            else
            {
                _timer = responseTime; 
                if (lostConnection == false)
                {
                    OnLostConnection();
                }
                else
                {
                    if (bt.IsConnected())
                    {
                        DebugLog("Try to ping: " + connectionAdress);
                        bt.Send("Ping:" + gameSession);
                    }
                    else if (role == Role.Client)
                    {
                        DebugLog("Try to connect: " + connectionAdress);
                        _pingTimer = responseTime * 2.0f;
                        bt.Connect(connectionAdress);
                    }
                }
            }
        }

        if (_pingTimer > 0.0f)
            _pingTimer -= Time.deltaTime;
        else
            Pinger();
    }

    void Pinger()
    {
        if (bt.IsConnected())
        {
            DebugLog("Ping (" + Time.time + "): " + connectionAdress);
            _pingTimer = responseTime * 0.5f;
            bt.Send("Ping:" + gameSession);
        }
      
    }
    void OnLostConnection()
    {
        if (bt.IsConnected() || lostConnection)
            return;

        Destroy(mtpc.netPlayerObject.gameObject);
        mtpc.netPlayerObject = null;

        state = State.Paused;
        lostConnection = true;
        DebugLog("lost connection");
        onLostConnection();
    }

    void OnPaused()
    {
        noAction = true;
		state = State.Paused;
		noAction = false;
		mtpc.multiGui.scoreNull = false;
        mtpc.multiGui.gameObject.SetActive(false);
        _bt.Send("Pause:" + gameSession);
    }

    public void newGame()
    {
		state = State.Paused;
		mtpc.ResetState();
	}

    void OnRestoreConnection()
    {
        if (!lostConnection)
            return;

        checkConnection = false;
        lostConnection = false;
        _timer = responseTime; 
        DebugLog("restore connection");
        onRestoreConnection();
    }

    public State state 
    {
        get { return _state; }
        set 
        {
            if (_state == value)
                return;
			mtpc.gameObject.SetActive (value == State.Go);
            _state = value;
            if (!noAction)
                if (onState.ContainsKey(_state) && onState[_state] != null)
                    onState[_state]();
        }
    }

    public Bluetooth bt
    {
        get
        {
            if (_bt == null)
                _bt = Bluetooth.Instance();

            return _bt;
        }
    }

    public void EnableNetwork()
    {
        StopCoroutine("WaitEnableNetwork");
        #if !WINDOWS_PHONE
        if(type == Type.Bluetooth)
        {
            InitBluetooth();
            if(bt.IsEnabled())
            {
                if(bt.IsConnected())
                {
                    CheckGameConnection();
                }
                else if(role == Role.Server)
                { 
                }
                else if(role == Role.Client)
                {
                    ScanNetwork();
                }
            }
            else if(bt.EnableBluetooth()!="SUCCESS")
            {
                StartCoroutine("WaitEnableNetwork");
            }
            else if(role == Role.Client)
            {
                ScanNetwork();
                StartCoroutine("WaitEnableNetwork");            
            }
        }
#endif
    }
    
    IEnumerator WaitEnableNetwork()
    {
        yield return new WaitForSeconds(2.0f);
        EnableNetwork();
    }
    
    IEnumerator WaitCheckGameConnection()
    {
        yield return new WaitForSeconds(2.0f);
        CheckGameConnection();
    }
    
    public void PrepairServer()
    {
        if(type == Type.Bluetooth)
        {
            lostConnection = false;
            checkConnection = false;
            DebugLog("Set discoverable:" + bt.Discoverable());
            state = State.NotConnected;
        }
    }
    
    public void ScanNetwork()
    {
        if(type == Type.Bluetooth)
        {

            if(state == State.None || state == State.EnableNetwork || state == State.NotConnected)
            {
                lostConnection = false;
                checkConnection = false;
                DebugLog("Search device " + bt.SearchDevice());
                state = State.NotConnected;
            }
        }
    }
    
    public void LeftGame()
    {
        state = State.None;
        lostConnection = false;
        checkConnection = false;
        bt.Stop();
        bt.DisableBluetooth();
        bt.Stop();
        StopAllCoroutines();
    }
    string connectionAdress;
    public void Connect(string adress)
    {
        if(type == Type.Bluetooth)
        {
            connectionAdress = adress;
            DebugLog("Connect: " + adress);
            bt.Connect(adress);
            StartCoroutine(WaitCheckGameConnection());
        }
    }
    
    void OnDestroy()
    {
        if(type == Type.Bluetooth)
        {
            DeinitBluetooth();
        }
    }

    public void StartAsClient()
    {
        role = Role.Client;
    }
    
    public void StartAsServer()
    {
        role = Role.Server;
    }
    
    public void GetReady()
    {
        State lastState = state;
        state = State.Ready;
        if(lastState != State.Paused)
            bt.Send("Ready:" + gameSession);
        else
            bt.Send("ReadyRestore:" + gameSession);
    }

    IEnumerator WaitGo()
    {
        GameObject.Instantiate(Go321);
        yield return new WaitForSeconds(1.0f);
        yield return new WaitForSeconds(1.0f);
        yield return new WaitForSeconds(1.0f);
        flyPlane.SetActive(true);
        state = State.Go;
    }
    
    public void CheckGameConnection()
    {
        state = State.CheckingGameConnection;
        StartCoroutine(CheckingGameConnectionResult());
    }

    IEnumerator CheckingGameConnectionResult()
    {
        DebugLog("Send mesage");
        bt.Send("Init:0:" + bt.DeviceName());
        yield return new WaitForSeconds(responseTime);
        if (state == State.CheckingGameConnection)
        {
            state = State.NotConnected;
            DebugLog("Bad connection");
        }
    }
    
    void DebugLog(string data)
    {
        Debug.Log(data);
    }
    
    public void doneReadingEvent(string data)
    {
        DebugLog(data);
        string[] dataArray = data.Split(new char[] {':'});
        checkConnection = false;
        _timer = responseTime; 
        if (lostConnection)
        {
            if (dataArray[0] == "Ping" && gameSession == dataArray[1])
                OnRestoreConnection();

            if (dataArray[0] == "upd")
                OnRestoreConnection();
        }
        else
        {
            if (dataArray[0] == "Init")
            {
                if (role == Role.Client)
                {
                    gameSession = dataArray[1];
                    bt.Send("");
                    state = State.GameConnectionReady;
                    Gui2dMultiplayer.instance.Exit2d(false);
                    DebugLog("Good connection");
                }
                else if (role == Role.Server && state == State.NotConnected)
                {
                    gameSession = (Time.time + UnityEngine.Random.value * 100.0f).ToString();
                    connectionAdress = dataArray[2];
                    bt.Send("Init:" + gameSession);
                    state = State.GameConnectionReady;
                    Gui2dMultiplayer.instance.Exit2d(false);
                    DebugLog("Good connection");
                }
            }
            else if (dataArray[0] == "Ready" && dataArray[1] == gameSession && state == State.Ready)
            {
                mtpc.ResetState();
                state = State.Steady;

                StartCoroutine(WaitGo());

                if (mtpc != null && mtpc.netPlayerObject != null)
                    mtpc.netPlayerObject.gameObject.SetActive(true);

                bt.Send("Steady:" + gameSession);
            }
            else if (dataArray[0] == "Steady" && dataArray[1] == gameSession && state == State.Ready)
            {
                state = State.Steady;
                StartCoroutine(WaitGo());
                if (mtpc != null && mtpc.netPlayerObject != null)
                    mtpc.netPlayerObject.gameObject.SetActive(true);
            }
            else if (dataArray[0] == "ReadyRestore" && dataArray[1] == gameSession && state == State.Ready)
            {
                state = State.Steady;

                StartCoroutine(WaitGo());

                if (mtpc != null && mtpc.netPlayerObject != null)
                    mtpc.netPlayerObject.gameObject.SetActive(true);

                bt.Send("Steady:" + gameSession);
            }
            else if (dataArray[0] == "Pause" && dataArray[1] == gameSession)
            {
                mtpc.multiGui.scoreNull = false;
				mtpc.multiGui.gameObject.SetActive(false);
                state = State.Paused;
                if (mtpc != null && mtpc.netPlayerObject != null)
                    mtpc.netPlayerObject.gameObject.SetActive(false);
            }
            else if (state == State.Go)
            {
                mtpc.ReceiveEvent(data);
                checkConnection = true;
            }
        }
    }
    
    public void doneSendingEvent(string data)
    {
    }
    
    public void foundDeviceEvent(string data)
    {
    }
    
    public void connectionStateEvent(string data)
    {
    }
    
    public void foundZeroDeviceEvent()
    {
    }
    
    public void scanFinishEvent()
    {
        if (role == Role.Client && state == State.NotConnected)
        {
            DebugLog("Search device one more time");
            bt.SearchDevice();
        }
    }
    private bool btInited = false;
    void InitBluetooth()
    {
        if (btInited)
            return;
        btInited = true;
        DebugLog("Init bluetooth");
        BluetoothEventListener.doneReadingEvent += this.doneReadingEvent;
        BluetoothEventListener.doneSendingEvent += this.doneSendingEvent;
        BluetoothEventListener.foundDeviceEvent += this.foundDeviceEvent;
        BluetoothEventListener.connectionStateEvent += this.connectionStateEvent;
        BluetoothEventListener.foundZeroDeviceEvent += this.foundZeroDeviceEvent;
        BluetoothEventListener.scanFinishEvent += this.scanFinishEvent;
    }
    
    
    void DeinitBluetooth()
    {
        if (!btInited)
            return;
        btInited = false;
        DebugLog("Deinit bluetooth");
        BluetoothEventListener.doneReadingEvent -= this.doneReadingEvent;
        BluetoothEventListener.doneSendingEvent -= this.doneSendingEvent;
        BluetoothEventListener.foundDeviceEvent -= this.foundDeviceEvent;
        BluetoothEventListener.connectionStateEvent -= this.connectionStateEvent;
        BluetoothEventListener.foundZeroDeviceEvent -= this.foundZeroDeviceEvent;
        BluetoothEventListener.scanFinishEvent -= this.scanFinishEvent;
    }
}
