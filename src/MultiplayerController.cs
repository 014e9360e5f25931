/*
 * Runs the match once the connection controller reaches Go, the only state in which that
 * controller leaves this object active. Each Update streams the local frog's pose as an upd
 * message, and the frog fly events are sent as hit and detect messages. ReceiveEvent turns the
 * peer's messages into a remote NetPlayerConroller plus score changes. ResetState runs for a new
 * game or on the Ready handshake. It clears the remote frog and the scores and unsubscribes, so
 * SpawnPlayer subscribes again on the next Update.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MultiplayerController : MonoBehaviour {

    
    public MultiplayerConnectionController mtpcc;
    public int maxScore = 3;
    public Transform playerObjectRoot;
    public GameObject playerObject;
    public NetPlayerConroller netPlayerObject;
    /// <summary>
    /// The local frog and the remote frog always take opposite points: a server places itself at
    /// clientSapunPoint and its peer at serverSapunPoint, and a client does the reverse.
    /// </summary>
    public Transform serverSapunPoint;
    public Transform clientSapunPoint;
    public MultiplayerGamePlayGui multiGui;
    public GameObject sworm;
    public int myScore = 0;
    public int playerScore = 0;
    public GameObject connectedGameObject;
    public GameObject netPlayerPrefab;


	public GameObject playerPrefab;

	public Transform spaunObject;

    bool playerSpawned = false;
    public string serviceType = "_onetouchconnect._tcp.";
    public string serviceName = "";
    public int portNumber = 10000;
    bool doneTesting = true;
    public GameObject minusOne;
    
    /// <summary>
    /// Subscribes to the fly events once per spawn. ResetState unsubscribes and clears
    /// playerSpawned, so the next Update subscribes again without doubling up.
    /// </summary>
    void SpawnPlayer()
    {
        if (!playerSpawned)
        {
            Vector3 spawnPos; 
            if (mtpcc.role == MultiplayerConnectionController.Role.Server)
                spawnPos = clientSapunPoint.position;
            else
                spawnPos = serverSapunPoint.position;
            
            playerObjectRoot.position = spawnPos; 
            playerSpawned = true;
            Events.FrogEatFly += FrogEatFly;
            Events.FrogDetectedFly += FrogDetectedFly;
        }
    }
    
    /// <summary>
    /// Skips the GUI refresh when either score is above maxScore; only myScore is passed to the
    /// GUI.
    /// </summary>
    private void UpdateScore()
    {
        if (myScore > maxScore)
            return;
        
        if (playerScore > maxScore)
            return;
        multiGui.SetScores(myScore);
    }
    
    public void ResetState()
    {
        if (netPlayerObject != null)
            Destroy(netPlayerObject.gameObject);
        playerSpawned = false;
        netPlayerObject = null;
        myScore = 0;
        playerScore = 0;
        UpdateScore();
        Events.FrogEatFly -= FrogEatFly;
        Events.FrogDetectedFly -= FrogDetectedFly;
    }
	// Update is called once per frame
	void Update () 
    {
        // The field order of x-angle, y-angle, then position x, y, z matches the parse order in
        // ReceiveEvent. InvariantCulture on both ends makes both devices format and parse decimals
        // the same way regardless of locale.
        Bluetooth.Instance().Send("upd:" + playerObject.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) +
                    ":" + playerObject.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) +
                    ":" + playerObject.transform.position.x.ToString(CultureInfo.InvariantCulture) +
                    ":" + playerObject.transform.position.y.ToString(CultureInfo.InvariantCulture) +
                    ":" + playerObject.transform.position.z.ToString(CultureInfo.InvariantCulture)
               );
        if (!playerSpawned)
        {
            SpawnPlayer();
        }
	}
    
    public void FrogEatFly(Fly fly, Frog frog)
    {
        // Example with maxScore 3: myScore 2 becomes 3 and hit:3 is sent, and any further catch is
        // ignored.
        if (myScore >= maxScore)
            return;
        myScore++;
        playerScore--;
        Bluetooth.Instance().Send("hit:" + myScore);
        UpdateScore();
    }
    
    public void FrogDetectedFly(Frog frog, Fly fly)
    {
        Bluetooth.Instance().Send("detect:0");
    }

    /// <summary>
    /// The remote frog is created lazily on the first message after ResetState, so any message
    /// type, not only upd, brings it into the scene.
    /// </summary>
    public void ReceiveEvent(string readMessage)
    {
        if (netPlayerObject == null)
        {
            bool isClient = mtpcc.role == MultiplayerConnectionController.Role.Client;
            Vector3 spawnPos = (isClient ? clientSapunPoint.position : serverSapunPoint.position);
            GameObject go = GameObject.Instantiate(netPlayerPrefab, spawnPos, new Quaternion());
            netPlayerObject = go.GetComponent<NetPlayerConroller>();
        }

        string[] events = readMessage.Split(new char[]{':'});
        switch (events[0])
        {
        case "upd":
            netPlayerObject.UpdateState(float.Parse(events[1], CultureInfo.InvariantCulture), float.Parse(events[2], CultureInfo.InvariantCulture), float.Parse(events[3], CultureInfo.InvariantCulture), float.Parse(events[4], CultureInfo.InvariantCulture), float.Parse(events[5], CultureInfo.InvariantCulture));
            break;
        case "hit":
            netPlayerObject.TongueAction();
            GameObject minusOneLabel = GameObject.Instantiate(minusOne);
            minusOneLabel.transform.position = netPlayerObject.transform.position;
            
            // The peer's own count replaces playerScore while the local score drops by one; for
            // example, on hit:3 here, myScore 1 becomes 0.
            playerScore = int.Parse(events[1]);
            myScore--;
            UpdateScore();
            break;
        case "detect":
            netPlayerObject.FindFLy();
            break;
        }
    }

    void OnDestroy()
    {
    	// Removing a handler that was never added does nothing, so these removals are harmless
    	// whether or not SpawnPlayer ran.
    	Events.FrogEatFly -= FrogEatFly;
        Events.FrogDetectedFly -= FrogDetectedFly;
        BluetoothEventListener.doneReadingEvent -= this.ReceiveEvent;
    }
}
