using UnityEngine;
using System.Collections;

/// <summary>
/// Gaze marker. While triggered, the timer fills toward time, and at full it runs MakeAction.
/// </summary>
public class Marker : BaseOject {
	public bool onceVisual = false;
	//Каждый маркер запускается когда маркер triggered. При срабатывании draw показывается таймер каждый кадр
	//time - время необходимое для сработки таймера
	public float time = 3f;
	//once - если однократно, то выполняет действие и удаляется, иначе выполняет действие переустанавливает маркер
	public bool once = true;
	//если с радиусом запускаем return
	protected bool withRadius = true;

	public bool withTongue = false; //если ту еду необходимо схтавать действием языка
	protected float timer;
	protected bool triggered;
	[HideInInspector]
	public Frog FrogDetected;
	protected ScrollRadialImageSimple scrolImageRadius;

	//проверка законченности работы
	protected bool finished;
	//если detected когда испытуемое попало в зону
	[HideInInspector]
	public bool detected;

	public GameObject markerShowWay;

	public GameObject AimToShowWay;

	private bool showVisual = true; // показывать ли обозначение маркера, например зеленоый бегущий круг
	protected GameObject _markerShowWay; // показатель пути к созданному GameObject
	public float minDistanceToMarker = 1.5f; // минимально возможное растояние для вычисления

	protected bool checkDistance; // проверять ли дистанцию для выбора ближайщего маркера 
	protected bool sleep; // проверка инициализации 

	public AudioSource audioSourceEat;
	public AudioSource audioSourceFinishEat;

	void Awake () {
		// Always true here, so every marker starts with checkDistance set. Subclasses clear it in
		// StartParametrs, which runs afterwards.
		if(this is Marker) checkDistance = true;
		// Overrides any inspector value for minDistanceToMarker.
		minDistanceToMarker = 2.6f;
		StartParametrs();
		finished = false;
		StartCoroutine(maikeMarkerWay());
	}

	System.Collections.IEnumerator maikeMarkerWay() {
		// Waits 0.1 s so Events handlers can subscribe before the way indicator is registered.
		yield return new WaitForSeconds(0.1f);
		if(markerShowWay != null){
			_markerShowWay = Instantiate(markerShowWay);
			if(AimToShowWay == null)
				_markerShowWay.GetComponent<ShowMarkerWay>().IWatch = gameObject;
			else 
				_markerShowWay.GetComponent<ShowMarkerWay>().IWatch = AimToShowWay;
			if(Events.AddMarkerWay!=null)
				Events.AddMarkerWay(_markerShowWay.GetComponent<ShowMarkerWay>());
		}
	}

	protected virtual void StartParametrs() {
		if(withRadius)
			scrolImageRadius = gameObject.GetComponentInChildren<ScrollRadialImageSimple>();
		triggered = false;
	}

	public virtual void MarkerStart () {
		triggered = true;
		timer = 0f;
	}

	public virtual void MarkerStop () {
		triggered = false;
		timer = 0f;
		ShowVizual ();
	}


	
	void Update () {
		// Checked before the timer advances, so the action fires the frame after the timer reaches
		// time.
		if(timer>=time&&!finished) MakeAction();
		if(triggered) {
			// Clamped so the radial fill ratio never exceeds 1.
			timer = Mathf.Min(timer+Time.deltaTime,time);
			ShowVizual();
		}
	}

	protected virtual void MakeAction() {
		if(!finished) {
			if(audioSourceEat!=null){
				audioSourceEat.transform.position = transform.position;
				audioSourceEat.time = 0f;
				audioSourceEat.Play();
			}
			if(onceVisual)
				showVisual = false;
			if(Events.MarkerAction!=null)
				Events.MarkerAction(this);
			// Tongue markers hand off to the frog and set finished. They never call End here.
			if(withTongue) {
				Events.FrogEatBonus(this,FrogDetected);
				finished = true;
			}
			if(once&&!withTongue) End();
			// Restarts the timer from 0 so a repeatable marker needs a full gaze again.
			if(!once) MarkerStart();
		}
	}

	protected virtual void ShowVizual() {
		if(showVisual&&scrolImageRadius != null) {
			// Fill ratio. For example, 1.5 s of a 3 s time gives 0.5.
			scrolImageRadius.range = timer/time;
			scrolImageRadius.setNewRange();
		}
	}

	public virtual void End() {
		if(audioSourceFinishEat!=null){
			audioSourceFinishEat.transform.position = transform.position;
			audioSourceFinishEat.time = 0f;
			audioSourceFinishEat.PlayDelayed(0.3f);
		}
		if(_markerShowWay != null && Events.RemoveMarkerWay!=null)
			Events.RemoveMarkerWay(_markerShowWay.GetComponent<ShowMarkerWay>());
		detected = true;
		showVisual = false;
		if(scrolImageRadius != null){
			scrolImageRadius.gameObject.SetActive(false);
		}
		// Deactivating stops Update, so the marker cannot fire again.
		gameObject.SetActive(false);
	}
}
