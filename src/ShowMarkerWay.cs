/*
 * Edge marker for the object IWatch. Its renderer is shown only while that object is outside the
 * view of every camera found at start. ChecKUpdate places the marker on a circle of the given
 * radius around a point distanseToVirtualPlane ahead of the Rotator, in the direction of the
 * watched object.
 */
using UnityEngine;

public class ShowMarkerWay : MonoBehaviour {

    private Transform rotator;
    public float distanseToVirtualPlane;
    public float radius;
    public GameObject IWatch;
    private Vector3 centerPoint;
    public Renderer myRenderer;
    private Camera[] cameras;
    public bool Off;

	// Use this for initialization
	void Start () {
        cameras = Camera.allCameras;
        GameObject _rotator = GameObject.FindGameObjectWithTag("Rotator");

        if (_rotator != null)
        {
            rotator = _rotator.transform;
            transform.parent = rotator.transform.parent;
        }
	}


    public void ChecKUpdate()
    {

        if (rotator != null && IWatch != null)
        {
            bool check = true;

            foreach (Camera camera in cameras)
            {
                Vector3 screenPoint = camera.WorldToViewportPoint(IWatch.transform.position);
                // The object counts as visible when it is in front of the camera (z > 0) and
                // inside the 0–1 viewport square.
                if (screenPoint.z > 0 && screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1)
                {
                    check = false;
                }
            }

            if (check)
            {
                if (!myRenderer.enabled)
                {
                    myRenderer.enabled = true;
                }
            }
            else
            {
                if (myRenderer.enabled)
                {
                    myRenderer.enabled = false;
                }
            }

            centerPoint = rotator.position + rotator.transform.forward * distanseToVirtualPlane;
            Vector3 dir = (IWatch.transform.position - centerPoint);
            // The marker faces along −rotator.forward, so its up and right axes span the plane
            // across the view and the projection drops the depth component. A target straight
            // ahead normalizes to zero and leaves the marker at the centre.
            Vector3 up = Vector3.Project(dir, transform.up);
            Vector3 right = Vector3.Project(dir, transform.right);

            Vector3 result = (up + right).normalized;

            transform.position = centerPoint + result * radius;
            transform.rotation = Quaternion.LookRotation(-rotator.forward, Quaternion.AngleAxis(-90, rotator.forward) * result);
        }
	}
}
