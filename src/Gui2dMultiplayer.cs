/*
 * Runs the 2D multiplayer lobby. It swaps the 3D camera controller for the 2D one and shows
 * exactly one window from the windows list by index. It also fills device buttons as Bluetooth
 * discovery reports names. Start publishes the singleton and subscribes to foundDeviceEvent, and
 * OnDestroy unsubscribes. SwitchTo2d opens the Bluetooth window first. BlueToothButton then
 * branches on the static CreateJoin: 1 opens the discoverable window, 2 opens the join window, and
 * any other value cancels. Exit2d shows the out window, refreshes GoTo3d, makes the jump-back
 * marker when going back, and hides all device buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui2dMultiplayer : MonoBehaviour {
    public static Gui2dMultiplayer instance = null;
    /// <summary>
    /// Set elsewhere. AfterBlueTooth treats 1 and 2 as its two paths and cancels on any other
    /// value.
    /// </summary>
    public static int CreateJoin = 0;
	public GameObject main3dCameraController;
	public GameObject main2dCameraController;
    public goTo2dWindow GoTo3d;
    public GuiBoardjumpMarker jumpBackMarker;
    
    /// <summary>
    /// These five fields are indices into windows, and ShowWindow(int) uses them directly.
    /// </summary>
    public int waitWindowOthrPlayer;
    public int discoverableWindow;
    public int nextWindowIfJoint;
    public int blueToothWindow;
    public int outWindow;

    #region networking

    public List<Gui2dDevice> buttons; 

    #endregion
    
    #region start windows
    
    int buttonsCreated = 0;

    public List<GameObject> windows;

    public enum windowType{
        outWindow,blueToothWindow,waitForPlayer,joinToPlayer
    }
    #endregion
    public void Start() {
        instance = this;
		BluetoothEventListener.foundDeviceEvent += foundDeviceEvent;
	}

    private void OnDestroy() {
        BluetoothEventListener.foundDeviceEvent -= foundDeviceEvent;
    }

    /// <summary>
    /// Fills the first inactive button. The loop stops early at an active button already showing
    /// this device, so a repeated report does not make a second button. Buttons are filled in
    /// order, so active ones come first. If every button is active, the name is dropped.
    /// </summary>
    public void makeDeviceButton(string deviceName) {
        foreach (var button in this.buttons) {
            if (!button.gameObject.active) {
                button.gameObject.SetActive(true);
                button.setNewName(deviceName);
                break;
            }
            if (button.name == deviceName) {
                break;
            }
        }
    }


    public void makeStartButtons() {
        
    }

    public void DeviceButton(string deviceName) {
        Debug.Log("Device button: "+deviceName);
        MultiplayerConnectionController.instance.Connect(deviceName);
    }

    public void allButtonsOff() {
        foreach (var button in this.buttons) {
            button.gameObject.SetActive(false);
        }
    }

    public int ChoseStartWindow() {
        return blueToothWindow;
    }

    public void Cancel() {
        Exit2d(true);
    }

    public void Exit2d(bool back) {
        ShowWindow(outWindow);

        this.GoTo3d.RefreshWindow();
        
        if (back) {
           this.jumpBackMarker.Make();
        }

        this.buttonsCreated = 0;
        allButtonsOff();
    }

    public void AfterBlueTooth() {
        if (CreateJoin == 1) {
            ShowWindow(discoverableWindow);
        }
        if (CreateJoin == 2) {
            ShowWindow(nextWindowIfJoint);
            makeStartButtons();
        }
        // Covers every other value of CreateJoin, such as 0, by leaving through Exit2d with back
        // set to true.
        if (CreateJoin != 1 && CreateJoin != 2) Cancel();
    }

    public void BlueToothButton() {
        AfterBlueTooth();
    }

    public void MakeDiscoverableButton() {
        ShowWindow(waitWindowOthrPlayer);
    }

    /// <summary>
    /// Returns false and changes nothing when there is no 2D controller. The start window index
    /// must be smaller than windows.Count.
    /// </summary>
    public bool SwitchTo2d() {
		if (main2dCameraController != null) {
            if (windows != null && windows.Count>0) {
                windows[ChoseStartWindow()].SetActive(true);
            }
			main3dCameraController.SetActive(false);
            // The pose is copied before the 2D controller is activated, so the 2D view starts
            // where the 3D camera was.
            this.main2dCameraController.transform.position = this.main3dCameraController.transform.position;
            this.main2dCameraController.transform.rotation = this.main3dCameraController.transform.rotation;
			main2dCameraController.SetActive(true);
		} else {
			return false;
		}
		return true;
    }
	
	public bool SwitchTo3d () {
        // Device buttons are re-enabled before the null check, so this happens even when the
        // method returns false.
        foreach (var button in this.buttons) {
            button.noAction = false;
        }
		if (main3dCameraController != null) {
			main3dCameraController.SetActive(true);
			main2dCameraController.SetActive(false);
		} else {
			return false;
		}
		return true;
    }

    /// <summary>
    /// Maps the enum onto the index fields. Note that waitForPlayer maps to discoverableWindow. For
    /// any unmapped value, ind stays -1 and nothing changes.
    /// </summary>
    public void ShowWindow(windowType winType) {
        int ind = -1;
        switch (winType) {
            case windowType.blueToothWindow: ind = this.blueToothWindow; break;
            case windowType.joinToPlayer: ind = this.nextWindowIfJoint; break;
            case windowType.outWindow: ind = this.outWindow; break;
            case windowType.waitForPlayer: ind = this.discoverableWindow; break;
        }
        if (ind >= 0) ShowWindow(ind);
    }

    /// <summary>
    /// Activates only the matching index. An index outside the list hides every window.
    /// </summary>
    public void ShowWindow(int index) {
        for (int a = 0; a < this.windows.Count; a++) {
            if (a != index) {
                this.windows[a].SetActive(false);
            }
            else {
                this.windows[a].SetActive(true);
            }
        }
    }

	
	public void foundDeviceEvent(string  data) {
        makeDeviceButton(data); 
	}

}
