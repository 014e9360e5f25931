using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
public class LoadingCircle : MonoBehaviour
{
    public Image CircleImage;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Spins clockwise at 200 degrees per second.
        transform.Rotate(-Vector3.forward * Time.deltaTime * 200, Space.Self);
        // The fill oscillates between 0 and 1 with a period of 2π seconds.
        CircleImage.fillAmount = Mathf.Sin(Time.time) / 2 + 0.5f;

    }
}
}
