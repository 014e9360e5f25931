/*
 * When the object starts, passes each task number in On to cfo.OnTask, then each in Off to
 * cfo.OffTask. A number that appears in both lists gets OffTask last.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnOffTasks : MonoBehaviour {
    public CamerafrontObjects cfo;
    public List<int> On;
    public List<int> Off;

    private void Start() {
        foreach (var tn in On) {
            cfo.OnTask(tn);
        }

        foreach (var tn in Off) {
            cfo.OffTask(tn);
        }
    }

    private void Update() {

    }
}
