/*
 * Fills a score window: it writes the score text and turns on the first information.stars star
 * objects, so stars must not exceed the length of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreWithStars : GuiItem {
    public GameObject score;
    public List<GameObject> stars;

    public void MakeGui(GuiStructures.GuiShowWithStars information) {
        score.GetComponent<TextMesh>().text = information.score;
        for (int i = 0; i < information.stars; i++) {
            stars[i].SetActive(true);
        }
    }
}
