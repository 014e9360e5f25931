/*
 * Places a task panel on the virtual plane ahead of the Rotator, radius units up from its centre,
 * facing back toward the Rotator with its up along the Rotator's down. The last line in
 * ChecKUpdate then overrides the local height to 0.07 in the Rotator's space.
 */
using UnityEngine;

public class TaskShow : MonoBehaviour {

    private Transform rotator;
    public float distanseToVirtualPlane;
    public float radius;
    private Vector3 centerPoint;
    public Renderer myRenderer;



	// Use this for initialization
	void Start () {
        GameObject _rotator = GameObject.FindGameObjectWithTag("Rotator");

        if (_rotator != null)
        {
            rotator = _rotator.transform;
            transform.parent = rotator.transform;
        }
        ChecKUpdate();
	}

    public void ChecKUpdate()
    {

        if (rotator != null)
        {
            if (!myRenderer.enabled)
            {
                myRenderer.enabled = true;
            }

            centerPoint = rotator.position + rotator.transform.forward * distanseToVirtualPlane;
            transform.position = centerPoint + rotator.transform.up * radius;
            transform.rotation = Quaternion.LookRotation(-rotator.forward, Quaternion.AngleAxis(0, rotator.forward) * -rotator.transform.up);

            transform.localPosition = new Vector3(transform.localPosition.x, 0.07f, transform.localPosition.z);

        }
    }
}
