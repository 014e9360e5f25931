/*
 * Button components for the 2D multiplayer screens. The base makeButtonAction sends methodName to
 * notifyTarget through SendMessage when a target is set. Each subclass also routes its press to
 * the Gui2dMultiplayer gui2d, and Gui2dCancel and Gui2dDevice skip the base call.
 */
using UnityEngine;
using System;

public class Gui2dBlueTooth:Gui2dbutton {
	public override void makeButtonAction() {
        base.makeButtonAction();
        Debug.Log("MakeAction");
        gui2d.BlueToothButton();
	}
}

public class Gui2dCancel:Gui2dbutton {
	public override void makeButtonAction() {
       
        gui2d.Cancel();
	}
}

public class Gui2dDevice:Gui2dbutton {
    public string name;
    private string shownName;
	/// <summary>
	/// A device button connects only once. After that, noAction blocks further presses until
	/// Gui2dMultiplayer.SwitchTo3d clears it.
	/// </summary>
	public override void makeButtonAction() {
        if (!noAction) {
            gui2d.DeviceButton(name);
            noAction = true;
        }
	}

    public TextMesh tm;
    public int maxLetterCount;

    public bool noAction;

    /// <summary>
    /// Truncates the name and then keeps only its first line. With maxLetterCount 5, "Phone\nX"
    /// shows "Phone". The untrimmed name stays in the name field for matching and connecting.
    /// </summary>
    public void setNewName(string deviceName) {
        name = deviceName;
        if (name.Length > maxLetterCount) {
            this.shownName = name.Substring(0, maxLetterCount);
        }
        else {
            this.shownName = this.name;
        }

        this.shownName = this.shownName.Split(new char[] { '\n' })[0];
        this.tm.text = this.shownName;
    }
}

public class Gui2dMakeDiscoverable:Gui2dbutton {
    public override void makeButtonAction() {
        base.makeButtonAction();
        gui2d.MakeDiscoverableButton();
    }
}

public class Gui2dbutton:MonoBehaviour {
	
	public GameObject notifyTarget;
	public string methodName;

    public Gui2dMultiplayer gui2d;

	public virtual void makeButtonAction(){
		if(notifyTarget != null){
			notifyTarget.SendMessage(methodName);
		}
	}
}
