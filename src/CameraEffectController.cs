/*
 * Drives camera field of view, a focus effect and scene fog from game events. Init subscribes the
 * handlers, and OnDestroy removes the same four. Handlers only store targets (newFov, newFocus).
 * Each frame, Update eases currentFov toward newFov and, while _focus is set, currentFocus toward
 * newFocus. It then writes the results to every camera under the MainCamera-tagged object and to
 * both FocusEffectController instances. Water events swap RenderSettings fog values and toggle the
 * UnderWater and Water objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraEffectController : Controller {

    [System.Serializable]
	public class ChangeFogUnderWater{
		public Color normalFogColor;
		public Color underWaterFogColor;
		public int fogEndNormal;
		public int fogStartNormal;
		public int fogEndUnderWater;
		public int fogStartUnderWater;
		public GameObject UnderWater;
		public GameObject Water;
	}

	public ChangeFogUnderWater fog;
	public AnimationCurve curve;
	public FocusEffectController FEC_l;
	public FocusEffectController FEC_r;
	private float GreyScaleCoef = 0.8f;
	private float BlurScaleCoef = 0.45f;
	private float MaskShiftPower = 0.35f;
	public bool _focus = false;
	private float deltaStartCoef = 0.05f;
	private float focusSpeed = 2f;
	private float focusBackSpeed = 4f;
	private float fovSpeedMax = 45f;
	private float fovSpeed = 30f; 
	private float fovSpeedMin = 15f;
	private float fovMax = 90f;

	private Camera[] allCameras;
	
	private float currentFov;
	private float newFov;

	private float newFocus;
	private float currentFocus;

	/// <summary>
	/// Fields currently asking for a narrowed view, so the view only widens back once the last of
	/// them turns off.
	/// </summary>
	private List<FovFieldWithAction> fovFields;

	bool onOffEffects = false;

    public override void Init() {
        Events.FocusCoef += SetCurrentFocus;
        Events.FovCoef += SetCurrentFov;
        Events.ChangeWaterNormal += ChangeFogColorNormal;
        Events.ChangeWaterUnder += ChangeFogColorUnderWater;
        fovFields = new List<FovFieldWithAction>();
        ChangeFogColorNormal();
    }
	
	
	void SetCurrentFocus(float _focus){
		// The stored target is lowered by deltaStartCoef, so a request of 0.5 becomes 0.45 before
		// Focus evaluates the curve.
		this.newFocus = _focus - deltaStartCoef;
	}
	
	/// <summary>
	/// While a field is on, a request only applies if it is below currentFov, so the view can
	/// narrow but not widen. When the last field turns off, its value becomes the target. Both
	/// cases are capped at fovMax (90). Widening then uses 45 degrees per second and narrowing 15.
	/// </summary>
	void SetCurrentFov(float _fov, FovFieldWithAction fovField, bool on){
		if(on){
			if(!fovFields.Contains(fovField)){ fovFields.Add(fovField); }
			if( this.currentFov > _fov ){
				newFov = Mathf.Min(fovMax, _fov);
			}
		}
		if(!on){
			if(fovFields.Contains(fovField)){ fovFields.Remove(fovField); }
			if(fovFields.Count == 0){
				newFov = Mathf.Min(fovMax, _fov);
			}
		}
		if(newFov > currentFov){
			fovSpeed = fovSpeedMax;
		}else{
			fovSpeed = fovSpeedMin;
		}
	}
	
	void Start(){
		if(allCameras == null) {
			GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
			if(go != null){
				allCameras = go.GetComponentsInChildren<Camera>();
			}
		}
		
		// Starting at fovMax lets the first narrowing request pass the currentFov comparison in
		// SetCurrentFov.
		currentFov = fovMax;
		newFov= currentFov;
	}
	
	void ChangeFogColorUnderWater(){
		RenderSettings.fogColor = fog.underWaterFogColor;
		RenderSettings.fogEndDistance = fog.fogEndUnderWater ;
		RenderSettings.fogStartDistance = fog.fogStartUnderWater;
		if(fog.UnderWater  != null){
			fog.UnderWater.SetActive(true);
		}
		if(fog.Water != null){
			fog.Water.SetActive(false);
		}
	}
	
	void ChangeFogColorNormal(){
		RenderSettings.fogColor = fog.normalFogColor;
		RenderSettings.fogEndDistance = fog.fogEndNormal ;
		RenderSettings.fogStartDistance = fog.fogStartNormal;
		if(fog.UnderWater  !=null){
			fog.UnderWater.SetActive(false);
		}
		if(fog.Water != null){
			fog.Water.SetActive(true);
		}
	}
	
	
	void Update(){
		if(_focus){
			Focus();
		}
		FOV();
	}
	
	void FOV(){
		// The clamp prevents overshoot. Narrowing from 90 at 15 per second with deltaTime 0.02
		// gives 89.7 on the next frame.
		if(currentFov < newFov){
			currentFov = Mathf.Min(newFov, currentFov + fovSpeed*Time.deltaTime);
		}else{
			currentFov = Mathf.Max(newFov, currentFov - fovSpeed*Time.deltaTime);
			// This branch also runs when current already equals target, so FovEnd fires on every
			// frame while the view is settled.
			if(currentFov == newFov) {
				if(Events.FovEnd != null) Events.FovEnd();
			}
		}
		if(allCameras != null){
			foreach(Camera item in allCameras){
				item.fieldOfView = currentFov;
			}
		}
	}
	
	void Focus(){
		bool change = false;
		// Raising focus uses focusBackSpeed (4 per second), and lowering it uses focusSpeed (2).
		if(currentFocus < newFocus){
			currentFocus = Mathf.Min(newFocus, currentFocus + focusBackSpeed * Time.deltaTime);
			change = true;
		}
		if(currentFocus > newFocus){
			currentFocus = Mathf.Max(newFocus, currentFocus - focusSpeed * Time.deltaTime);
			change = true;
		}
		
		if(change){
			// Both effects are written only on frames where focus moved. A curve value of 0.5
			// gives mask shift 0.175, blur 0.225 and grey 0.4.
			float coef = curve.Evaluate(currentFocus);
			FEC_l.MaskShiftPower = coef * MaskShiftPower;
			FEC_r.MaskShiftPower = coef * MaskShiftPower;
			FEC_l.BlurOffset = coef * BlurScaleCoef ;
			FEC_r.BlurOffset = coef * BlurScaleCoef ;
			FEC_l.GreyScale = coef * GreyScaleCoef;
			FEC_r.GreyScale = coef * GreyScaleCoef;
		}
		
	}
	
	void OnDestroy () {
		Events.FocusCoef -= SetCurrentFocus;
		Events.FovCoef -= SetCurrentFov;
		Events.ChangeWaterNormal -= ChangeFogColorNormal;
		Events.ChangeWaterUnder -= ChangeFogColorUnderWater;
	}
}
