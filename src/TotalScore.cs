/*
 * Writes the dead count string from the argument into the flyCount text mesh.
 */
using UnityEngine;

public class TotalScore : GuiItem {
    public GameObject flyCount;

    public void MakeGui(GuiStructures.GuiSmallTotalWindowInfo information) {
        flyCount.GetComponent<TextMesh>().text = information.deadCount;
    }
}
