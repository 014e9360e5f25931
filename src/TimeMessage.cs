/*
 * Shows a time string that arrives through the Events.sendTimes event. MakeGui picks which of the
 * two incoming strings to display and subscribes to the event. OnDestroy unsubscribes, so the
 * event keeps no handler on a destroyed object.
 */
using UnityEngine;

public class TimeMessage : GuiItem {
    private enum type { timeToEnd, timeTotal };

    public GameObject text;
    private float timer;
    private bool work;
    private type Type;

    protected override void AfterStart() {
        timer = 0;
    }

    private void showTime(string levelTime, string timeToDeath) {
        if (Type == type.timeTotal) {
            text.GetComponent<TextMesh>().text = levelTime;
        }
        if (Type == type.timeToEnd) {
            text.GetComponent<TextMesh>().text = timeToDeath;
        }
    }

    public void MakeGui(GuiStructures.GuiTime timeInformation) {
        if (timeInformation.Type == GuiStructures.GuiTime.type.timeToEnd) {
            Type = type.timeToEnd;
        }
        if (timeInformation.Type == GuiStructures.GuiTime.type.timeTotal) {
            Type = type.timeTotal;
        }
        // The text does not update until MakeGui has run.
        Events.sendTimes += showTime;
    }

    void OnDestroy() {
        Events.sendTimes -= showTime;
    }
}
