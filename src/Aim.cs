/*
 * Draws the on-screen target marker for the currently chosen Fly. setAim picks the fly or fish
 * sprite by the fly's animal type. ChecKUpdate, which CamerafrontObjects calls each frame, places
 * the marker on the line from the Rotator to the target and scales it by the target's focus
 * coefficient. Without a Rotator or a target, both renderers are hidden.
 */
using UnityEngine;

public class Aim : MonoBehaviour {

    public float distanseToVirtualPlane;
    private Transform rotator;
    private Vector3 aimPoint;
    public Fly myAim;
    public Vector3 normalScale;
    public Vector3 minSacle;
    public Vector3 normalScaleWater;
    public Vector3 minSacleWater;
    public GameObject flyAim;
    public GameObject fishAim;

	// Use this for initialization
	void Start () {
        // The marker is parented to the object tagged Rotator; if there is none, rotator stays
        // null and ChecKUpdate only hides the renderers.
        GameObject _rotator = GameObject.FindGameObjectWithTag("Rotator");

        if (_rotator != null)
        {
            rotator = _rotator.transform;
            transform.parent = rotator.transform;
        }
	}

    public void setAim(Fly _aim)
    {
        myAim = _aim;
        // A null aim leaves both sprite objects as they were; clearing myAim is what makes
        // ChecKUpdate hide them.
        if (_aim != null)
        {
            if (myAim._flyAnimal.Equals(Unit.flyAnimal.fly))
            {
                flyAim.SetActive(true);
                fishAim.SetActive(false);
            }
            else
            {
                flyAim.SetActive(false);
                fishAim.SetActive(true);
            }
        }
    }

    public void ChecKUpdate()
    {
        if (rotator != null && myAim != null)
        {
            if (!flyAim.GetComponent<Renderer>().enabled)
            {
                flyAim.GetComponent<Renderer>().enabled = true;
            }
            if (!fishAim.GetComponent<Renderer>().enabled)
            {
                fishAim.GetComponent<Renderer>().enabled = true;
            }
            Vector3 rotate = (myAim.transform.position - rotator.transform.position).normalized;
            float angle = Vector3.Angle(rotate, rotator.transform.forward);
            // The point lies along the direction to the target at distanseToVirtualPlane times the
            // cosine of the angle from the rotator's forward: the full distance at 0°, half of it
            // at 60°, and past 90° the factor turns negative.
            rotate = rotate * distanseToVirtualPlane * Mathf.Cos(angle / 180 * Mathf.PI);
            aimPoint = rotator.transform.position + rotate;
            transform.forward = rotator.transform.forward;

            transform.position = aimPoint;
            // Linear blend: a focus coefficient of 0 gives minSacle, 1 gives normalScale and 0.5
            // the midpoint.
            flyAim.transform.localScale = (normalScale - minSacle) * myAim.getFocusCoef() + minSacle;
            fishAim.transform.localScale = (normalScaleWater - minSacleWater) * myAim.getFocusCoef() + minSacleWater;
        }
        else
        {
            if (flyAim.GetComponent<Renderer>().enabled)
            {
                flyAim.GetComponent<Renderer>().enabled = false;
            }
            if (fishAim.GetComponent<Renderer>().enabled)
            {
                fishAim.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
