/*
 * Switches the role-specific pause and ready markers in response to the connection controller's
 * static pause, lost-connection and restored-connection callbacks. It acts only for a Client or
 * Server role. On a lost connection, the controller first sets the Paused state, which runs
 * OnStatePause, and then fires onLostConnection. OnLostConnection therefore runs second and hides
 * the pause markers that OnStatePause had just shown.
 */
using UnityEngine;

public class MultiplayerUI : MonoBehaviour
{
	void Awake()
    {
		// The Paused key already exists because the onState getter fills in every state except
		// None, so this indexer read-modify-write adds the handler.
		MultiplayerConnectionController.onState [MultiplayerConnectionController.State.Paused]+= OnStatePause;

        MultiplayerConnectionController.onRestoreConnection += OnRestoreConnection;
        MultiplayerConnectionController.onLostConnection += OnLostConnection;
    }

    void OnDestroy()
    {
		MultiplayerConnectionController.onState [MultiplayerConnectionController.State.Paused] -= OnStatePause;
        MultiplayerConnectionController.onRestoreConnection -= OnRestoreConnection;
        MultiplayerConnectionController.onLostConnection -= OnLostConnection;
    }
	public void OnStatePause()
    {
		// Shows the marker for the local role, hides the other one and calls Make on the shown
		// marker; with Role None nothing changes.
		if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Client) {
			clientPause.gameObject.SetActive (true);
			serverPause.gameObject.SetActive (false);
            clientPause.Make();
		} else if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Server) {
			serverPause.gameObject.SetActive (true);
			clientPause.gameObject.SetActive (false);
            serverPause.Make();
		}
    }
    public GuiBoardjumpMarker serverStart;
    public GuiBoardjumpMarker clientStart;
    public GuiBoardjumpMarker serverReady;
    public GuiBoardjumpMarker clientReady;
    public GuiBoardjumpMarker serverPause;
	public GuiBoardjumpMarker clientPause;
    public void OnStateReady()
    {
    }

    public void OnRestoreConnection()
    {
        if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Client)
        {
            clientReady.gameObject.SetActive(true); 
        }
        else if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Server)
        {
            serverReady.gameObject.SetActive(true);
        }

        serverPause.gameObject.SetActive( false);
		clientPause.gameObject.SetActive(false);
    }

    public void OnLostConnection()
    {
        if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Client)
        {
            clientReady.gameObject.SetActive(false); 
        }
        else if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Server)
        {
            serverReady.gameObject.SetActive(false);
        }
        if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Client)
		{
            // Make runs while the marker may still be active, before both pause markers are
            // deactivated below.
            clientPause.Make();
		}
		else if (MultiplayerConnectionController.instance.role == MultiplayerConnectionController.Role.Server)
		{
            serverPause.Make();
		}
		serverPause.gameObject.SetActive( false);
		clientPause.gameObject.SetActive(false);
    }
}
