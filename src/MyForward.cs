using UnityEngine;

//выводит линию в стороне Z - для направления

public class MyForward : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Draws a line 10 units long along local Z, visible only in the Scene view.
        Debug.DrawLine(this.transform.position,this.transform.forward*10+this.transform.position);
	}
}
