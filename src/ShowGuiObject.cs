/*
 * Asks for a GUI window from a scene object after a delay. Start launches a coroutine that waits
 * waitTime seconds, then raises Events.MakeGuiWindow with this transform and an argument object
 * chosen by the element field. For deathFly and the two total windows, the cases pass empty
 * objects that differ only by type. The other cases copy stateLabelText, levelId or rewardId from
 * the inspector into the argument.
 */
using UnityEngine;
using System.Collections;

public class ShowGuiObject : MonoBehaviour {
    public enum guiElements {
        deathFly,
        totalResults,
        stateLabel,
        totalBigResults,
        scoreWithStars,
        simpleReward,
        reward,
        timeToEnd,
        timeFromStart
    };

    /// <summary>
    /// Set in the inspector; stateLabelText, levelId and rewardId are read only by the cases that
    /// match them.
    /// </summary>
    public guiElements element;
    public float waitTime;
    public string stateLabelText;
    public int levelId;
    public int rewardId;

    void Start() {
        StartCoroutine(makeGuiObject());
    }

    IEnumerator makeGuiObject() {
        yield return new WaitForSeconds(waitTime);
        switch (element) {
            case guiElements.deathFly:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiDeathLabelInfo());
                break;
            case guiElements.totalResults:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiSmallTotalWindowInfo());
                break;
            case guiElements.totalBigResults:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiTotalWindowInfo());
                break;
            case guiElements.stateLabel:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiStateLabelInfo().setString(stateLabelText));
                break;
            case guiElements.scoreWithStars:
                // Only the level is set here; score and stars keep their defaults of null and 0.
                Events.MakeGuiWindow(transform, new GuiStructures.GuiShowWithStars().setLevel(levelId));
                break;
            case guiElements.simpleReward:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiSimpleRegardShow().setId(rewardId));
                break;
            case guiElements.reward:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiRegardShow().setId(rewardId));
                break;
            case guiElements.timeFromStart:
                // timeFromStart maps to timeTotal, the total level time.
                Events.MakeGuiWindow(transform, new GuiStructures.GuiTime().setType(GuiStructures.GuiTime.type.timeTotal));
                break;
            case guiElements.timeToEnd:
                Events.MakeGuiWindow(transform, new GuiStructures.GuiTime().setType(GuiStructures.GuiTime.type.timeToEnd));
                break;
        }
    }
}
