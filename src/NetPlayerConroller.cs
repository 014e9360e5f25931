/*
 * Draws the peer's frog, easing it toward the latest pose from UpdateState and showing its fly for
 * a while after FindFLy.
 */
using UnityEngine;

public class NetPlayerConroller : MonoBehaviour 
{
	Vector3 pos;
	Vector3 rot;

    public Animator tongue;
    public float speed = 1;
    public float waitForHideFly = 2.0f;
    public GameObject fly;
    public GameObject body;
    public GameObject head;
    public float AditionalFrogHeadRotation;
    bool onePosition = false;
	void Awake () 
    {
        // Targets start at the spawn pose (Awake runs inside Instantiate, before the first update
        // is applied), so the Lerp in Update holds still until the first update arrives.
        pos = transform.position;

        rot = transform.eulerAngles;
	}

    public void TongueAction()
    {
        tongue.SetTrigger("Tongue");
    }

    public void FindFLy()
    {
        fly.SetActive(true);
        _timer = waitForHideFly;
    }

    float _timer = 0;
	void Update () 
    {
        // FindFLy restarts this countdown, so the fly stays visible for waitForHideFly seconds
        // after the last detect message.
        if (_timer > 0)
            _timer -= Time.deltaTime;
        else
        {
            fly.SetActive(false);
        }
        // speed is a per-frame Lerp fraction: 1 snaps straight to the target, and 0.5 halves the
        // remaining gap each frame.
        transform.position = Vector3.Lerp(transform.position, pos, speed);
        if (body != null)
            body.transform.rotation = Quaternion.Lerp(body.transform.rotation, Quaternion.Euler(0, rot.y, 0), speed);
        if (head != null)
            head.transform.rotation = Quaternion.Lerp(head.transform.rotation, Quaternion.Euler(rot.x + AditionalFrogHeadRotation, rot.y, 0), speed);
	}
    
    public void UpdateState(float aX, float aY, float pX, float pY, float pZ)
    {
        // Only the first update after spawn sets the position target; later updates change the
        // rotation alone.
        if (!onePosition)
        {
            pos = new Vector3(pX, pY, pZ);
            onePosition = true;
        }
        rot = new Vector3(aX, aY, 0);
    }
}
