using UnityEngine;

public class AimRadius : MonoBehaviour {

    private GameObject myAim;
    private float sizeForDistance = 0.01f;

    public void setAim(GameObject fly)
    {
        myAim = fly;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (myAim != null)
        {
            // Scale is inversely proportional to distance: at 2 units it is 0.005, at 0.5 units
            // 0.02. A distance of zero makes it infinite.
            transform.localScale = Vector3.one * (1/Vector3.Distance(myAim.transform.position, transform.position)) * sizeForDistance;
        }
	}
}
