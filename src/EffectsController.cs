/*
 * Spawns particle prefabs at the main camera when water events arrive. The inWater flag makes the
 * under-water and normal handlers alternate. A repeated event of the same kind does nothing. The
 * object kept in _InWaterAllTime lives until the next normal event destroys it.
 */
using UnityEngine;

public class EffectsController :Controller
{
	
	private Transform mainCamera;

	public float offset;
	
	public GameObject WaterIn;
	public GameObject WaterOut;

	public GameObject InWaterAllTime;
	private GameObject _InWaterAllTime;

	bool inWater = true;

    public override void Init() {
        Events.ChangeWaterNormal += ChangeParticlesNormal;
        Events.ChangeWaterUnder += ChangeParticlesUnderWater;
    }
	
	void ChangeParticlesUnderWater(){
		// The flag starts true, so the first under-water event acts, and the next one acts only
		// after a normal event.
		if( inWater ){
			inWater = !inWater;
			FindCamera();
			if( mainCamera != null ){
                GameObject waterIn = Instantiate(WaterIn);
				// Each prefab is placed offset units ahead of the camera, then parented so it
				// follows the camera.
				waterIn.transform.position = mainCamera.transform.position + mainCamera.transform.forward * offset;
				waterIn.transform.parent = mainCamera.transform;

                // Only this instance is tracked, because ChangeParticlesNormal must remove it. The
                // waterIn and waterOut objects are not kept.
                _InWaterAllTime = Instantiate(InWaterAllTime);
                _InWaterAllTime.transform.position = mainCamera.transform.position + mainCamera.transform.forward * offset;
                _InWaterAllTime.transform.parent = mainCamera.transform;
			}

		}
	}
	
	void ChangeParticlesNormal(){
		if( !inWater ){
			inWater = !inWater;
			FindCamera();
			if( mainCamera!= null ){
                GameObject waterOut = Instantiate(WaterOut);
				waterOut.transform.position = mainCamera.transform.position + mainCamera.transform.forward * offset;
				waterOut.transform.parent = mainCamera.transform;
			}
			if(_InWaterAllTime != null){
				Destroy(_InWaterAllTime);
			}
		}
	}
	
	void FindCamera(){
		if( mainCamera == null ){
			// The transform is cached after the first lookup, so later calls skip the tag search.
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		}
	}
	
	void OnDestroy(){
		Events.ChangeWaterNormal -= ChangeParticlesNormal;
		Events.ChangeWaterUnder -= ChangeParticlesUnderWater;
	}

}
