using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swaps between the normal and underwater ambient sound sets as the frog enters or leaves water.
/// </summary>
public class SoundController : Controller 
{
	//normal list of sound for stage
	public List<GameObject> soundNormalAmbient;

	//water sound list of sound for stage
	public List<GameObject> soundUnderWaterAmbient;

	//if you need change some sound in water or normal
	public AudioSource toChangeVolumeInWater;
	public float volumeIn;
	public float volumeOut;

	//not default part for fexable usage
	public override void Init()
	{
		Events.ChangeWaterNormal += ChangeSoundNormal;
		Events.ChangeWaterUnder += ChangeSoundUnderWater;
	}

	void Start()
	{

	}

	void Update()
	{

	}

	//when frog go unfer wate ambient sound change
	private void ChangeSoundUnderWater()
	{
		// Normal sounds are turned off before underwater ones come on.
		foreach(GameObject sound in soundNormalAmbient)
		{
			sound.SetActive(false);
		}
		foreach(GameObject sound in soundUnderWaterAmbient)
		{
			sound.SetActive(true);
		}
		// The volume source is optional; when it is unset, only the sound sets switch.
		if (toChangeVolumeInWater != null)
		{
			toChangeVolumeInWater.volume = volumeIn;
		}
	}

	//when frog go normal ambient sound change
	private void ChangeSoundNormal()
	{
		foreach(GameObject sound in soundNormalAmbient)
		{
			sound.SetActive(true);
		}
		foreach(GameObject sound in soundUnderWaterAmbient)
		{
			sound.SetActive(false);
		}
		if (toChangeVolumeInWater != null)
		{
			toChangeVolumeInWater.volume = volumeOut;
		}
	}

	//Destory if we are need destroy
	private void OnDestroy()
	{
		Events.ChangeWaterNormal -= ChangeSoundNormal;
		Events.ChangeWaterUnder -= ChangeSoundUnderWater;
	}
}
