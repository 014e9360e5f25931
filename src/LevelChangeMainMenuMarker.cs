using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.UI;

public class LevelChangeMainMenuMarker : LevelChangeMarker {


	public GameObject open;
	public GameObject close;
	public GameObject complete;
	public GameObject circleView;
	public bool meOpen;
	public List<GameObject> starsObj;
	public TextMesh name;
	public TextMesh score;
	public Inventory inventory;
	private bool notWork;
	public GameObject circle;

	private Levels.levelState levelState;

	void Start () {
		notWork = true;
		StartCoroutine(ShowLevelState());
	}

	void SetScores() {
		if(inventory != null){
			score.text = inventory.getScore(levelId).ToString();
			int stars = inventory.getStars(levelId);
			for(int i = 0; i < 6; i++) {
				if(i<stars) { starsObj[i].SetActive(true);}
				else if(i >= 3){ starsObj[i].SetActive(true); }
				else starsObj[i].SetActive(false);
			}
		}
	}

	void ActiveFocus(bool on) {
		if(name!=null&&score!=null){
			if(levelState == Levels.levelState.complete)
				score.gameObject.SetActive(on);
			name.gameObject.SetActive(on);
		}
		if(circle!=null)
			circle.SetActive(on);
	}

	void ActiveScoresFalse() {
		if(starsObj!=null&&starsObj.Count>=6) {
			for(int i = 0; i< 6; i++) {
				starsObj[i].SetActive(false);
			}
		}
		if(score!=null)
			score.gameObject.SetActive(false);
	}

	System.Collections.IEnumerator ShowLevelState() {
		yield return new WaitForSeconds(0.1f);
		levelState = Levels.GetState(levelId);
		if(levelState== Levels.levelState.close ) {
			notWork = true;
			close.SetActive(true);
			open.SetActive(false);
			circleView.SetActive(false);
			complete.SetActive(false);
			ActiveScoresFalse();
			Debug.Log("levst close");
		}
		if(levelState== Levels.levelState.open || meOpen) {
			notWork = true;
			open.SetActive(true);
			close.SetActive(false);
			complete.SetActive(false);
			notWork = false;
			ActiveScoresFalse();
			Debug.Log("levst open");
		}
		if (levelState == Levels.levelState.complete) {
			notWork = true;
			complete.SetActive(true);
			open.SetActive(false);
			close.SetActive(false);
			notWork = false;
			SetScores();
			Debug.Log("levst complete");
		}

		this.ActiveFocus(false);
	}

	void ShowVirtualSky()
	{
#if UNITY_WINPHONE || UNITY_WSA
		SyranexAPIAds.Instance.ClickFullscreen(SyranexAPIAds.IdFullscreenAdd);
#else
		Application.LoadLevel("AdsScene");
#endif
	}

	
	protected override void MakeAction ()
	{
		if(!notWork) {
			base.MakeAction ();

			
			if(!SyranexAPI.Instance.IsPurchased && !SyranexAPI.Instance.PremiumCodeActive) //показывать кросс-промо  
			{
				Debug.Log("Show VirtualSky");
				FNUIBase.Instance.CloseUIPanel();
				ShowVirtualSky();
			}
			
			Debug.Log("MakeAction!!!");

		}
	}

	protected override void ShowVizual () {
		if(!notWork)
			base.ShowVizual ();
	}

	public override void End ()
	{
		if(_markerShowWay!=null)
			Events.RemoveMarkerWay(_markerShowWay.GetComponent<ShowMarkerWay>());
		detected = true;
		if(scrolImageRadius!=null){
				scrolImageRadius.gameObject.SetActive(false);
			}
	}

	public override void MarkerStart ()
	{
		base.MarkerStart ();
		ActiveFocus(true);
	}

	public override void MarkerStop ()
	{
		base.MarkerStop ();
		ActiveFocus(false);
	}
}
