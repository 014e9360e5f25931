using UnityEngine;

//используется в билбордах и т.п.

public class LookAtCamera : MonoBehaviour {
    private GameObject obj;

	// Use this for initialization
	void Start () {
        obj = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	// Update is called once per frame
	void Update () {
        if (obj != null) {
            // Skips LookAt when -forward is within 1° of straight up, so the billboard only turns
            // when not facing up.
            if (Vector3.Angle(-transform.forward, Vector3.up) > 1) {
                transform.LookAt(obj.transform.position);
            }
        }
	}
}
