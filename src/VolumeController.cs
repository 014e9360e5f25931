using UnityEngine;

public class VolumeController : MonoBehaviour {

	public AudioSource audio;
	public float volume;

	// Use this for initialization
	void Start () {
		// Applied once at start; later changes to volume have no effect.
		audio.volume = volume;
	}
}
