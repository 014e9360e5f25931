/*
 * A base for timed unit movements. SetStartParametrs stores the aim, start, distance, duration and
 * completion callback. Update advances a timer into a progress value from 0 to 1 and calls the
 * subclass hooks. When progress reaches 1, it ends the behaviour.
 */
using UnityEngine;

public class UnitsBehaviour : MonoBehaviour {

	protected bool start;

	
	protected Transform myTransform;
	protected Vector3 pointStart;
	protected Vector3 pointAim;
	protected Vector3 startDirrection;
	protected float distance;
	protected Unit meUnit;
	protected System.Action returnFunction;
	[HideInInspector]
	public float liveTime;
	protected float progress;
	[HideInInspector]
	public float timer;
	protected float aps;

	private void Update() {
		if(start) BeforeUpdate();

		timer+=Time.deltaTime;

		// For example, at timer 0.5 with liveTime 2, progress is 0.25. If liveTime is 0 or less,
		// progress is never updated and the behaviour never ends by itself.
		if(liveTime>0f) progress = Mathf.Min(timer/liveTime,1f);
		if(start)AfterUpdate();
		if(liveTime>0f&&progress>=1f) {
			EndBehaviour();
		}
	} 

	protected virtual void AfterUpdate() {
	}

	protected virtual void BeforeUpdate() {
	}

	/// <summary>
	/// The timer restarts at zero. The aim comes from the unit's newAim, and aps is distance
	/// divided by the duration.
	/// </summary>
	public virtual void SetStartParametrs (System.Action action, float _liveTime, Unit _meUnit) {
		timer = 0;
		returnFunction = action;
		liveTime = _liveTime;
		meUnit = _meUnit;
		myTransform = transform;
		pointAim = meUnit.newAim;
		pointStart = myTransform.position;
		startDirrection = (pointAim - pointStart).normalized;
		distance = Vector3.Distance(pointAim, pointStart);
		aps = distance/_liveTime;
	}

	/// <summary>
	/// Disables the component, which stops Update, before invoking the callback; the callback may
	/// be null.
	/// </summary>
	public virtual void EndBehaviour() {
		BehaviourDestroy();
		if(returnFunction != null) returnFunction();
	}

	public void BehaviourDestroy() {
		this.enabled = false;
	}

}
