/*
 * Rotates the object from the mouse axes while mouse_on is true. Otherwise it spins the object
 * around Y by one degree each frame. In both cases, Update ends by asking cfo to recheck the
 * objects in front of the camera.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	
    public CamerafrontObjects cfo;
	
	public enum RotationAxes {
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}
	public RotationAxes axes = RotationAxes.MouseXAndY;

	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	/// <summary>
	/// Pitch is accumulated here rather than read back from localEulerAngles, which wraps into
	/// 0..360 and would break the clamp.
	/// </summary>
	float rotationY = 0F;

	public bool mouse_on = false;

    void Update(){
		if (mouse_on == true) {	
			if (axes == RotationAxes.MouseXAndY) {
				float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
				
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				// For example, a pitch of 55 plus a mouse step of 10 gives 65, which is clamped to
				// 60.
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
				
				transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
			}
			else if (axes == RotationAxes.MouseX) {
				transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
			}
			else {
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
				
				transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
			}
		} else {
            // The spin is tied to frame rate. At the target of 60 frames per second it turns about
            // 60 degrees per second.
            transform.localEulerAngles = new Vector3 (0, transform.localEulerAngles.y + 1f, 0);
		}
        cfo.UpdateCheckObjectsCamera();
	}
	
	void Start () {
		Application.targetFrameRate = 60;
		if (Application.platform == RuntimePlatform.Android) {
			// Android keeps the inspector value of mouse_on, and iPhone forces it off.
			mouse_on = mouse_on;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			mouse_on = false;
		}
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
