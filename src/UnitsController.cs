using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Pairs frogs with flies, bad flies and markers on contact, and plays the tongue, eat and return
/// sequence.
/// </summary>
public class UnitsController : Controller {

	#region PublicParam

	//player ref
	public FlowController flowController;

	#endregion

	#region NonPublicParam

	//how long lust move of frog
	private float waitTime = 0.25f;

	#endregion

	#region PublicMethods

	//not default part for fexable usage
	public override void Init() 
	{
		Events.FrogDetectedFly += FrogDetectFly;
		Events.FrogLostFly += FrogLostFly;
		Events.FrogDetectedBadFly += FrogDetectBadFly;
		Events.FrogLostBadFly += FrogLostBadFly;
		Events.FlyDeath += FlyDeath;
		Events.FishDeath += FishDeath;
		Events.FrogEatFly += FrogEatFly;
		// Fish use the same eat handler as flies.
		Events.FrogEatFish += FrogEatFly;
		Events.FrogDetectedObject += FrogDetectObject;
		Events.FrogLostObject += FrogLostObject;
		Events.PlayerFrogJump += PlayerFrogJump;
		Events.ChangeBehaviourForUnit += SetNewBehaviour;
		Events.FrogEatBonus += FrogEatBonus;
	}
	
	#endregion

	#region NonPublicMethods

	//if frog not detected fly - make it normal
	private void FrogLostFly(Frog _frog, Fly _fly)
	{
		if (_fly.FrogDetected == _frog)
		{
			_fly.StopDeath();
			_frog.busy = false;
			_fly.FrogDetected = null;
			_fly.SetNormalFlyType();
			_frog.unitIDetected = null;
		}
	}
	
	//if frog catch fly it will die
	private void FrogDetectFly(Frog _frog, Fly _fly)
	{
		// A busy frog ignores new flies. busy is cleared when the fly is lost or at the end of
		// GoBack.
		if (!_frog.busy)
		{
			_fly.StartDeath();
			_fly.FrogDetected = _frog;
			_fly.RunFly();
			_frog.busy = true;
			_frog.unitIDetected = _fly;
		}
	}
	
	//if frog not detected bad fly
	private void FrogLostBadFly(Frog _frog, BadFly _Badfly)
	{
		if (_Badfly.FrogDetected == _frog)
		{
			_frog.busy = false;
			_Badfly.FrogDetected = null;
			_frog.unitIDetected = null;
		}
	}
	
	//if frog eat bad fly directly
	private void FrogDetectBadFly(Frog _frog, BadFly _Badfly)
	{
		// A bad fly takes priority. A fly already targeted is released first, which clears busy so
		// the bad fly can be taken.
		if (_frog.unitIDetected is Fly)
		{
			FrogLostFly(_frog, _frog.unitIDetected as Fly);
		}

		if (!_frog.busy)
		{
			_Badfly.FrogDetected = _frog;
			_frog.busy = true;
			_frog.unitIDetected = _Badfly;
		}
	}

	void Start()
	{

	}

	//if fly dies
	private void FlyDeath(Fly fly)
	{
		// FrogDetected is null when no frog had locked on; FrogEatFly then does nothing.
		Events.FrogEatFly(fly, fly.FrogDetected);
	}

	private void FishDeath(Fly fly)
	{
		Events.FrogEatFish(fly, fly.FrogDetected);
	}
	
	//frog eat fly
	private void FrogEatFly(Fly _unit, Frog _frog)
	{
		if (_frog != null)
		{
			// true marks a fly or fish, which gets the tongue sound, the fake fly swap and the eat
			// sound. Bonuses pass false plus the marker's End action.
			StartCoroutine(GoForward(_unit.gameObject, _frog, true, null));
		}
	}

	//frog eat bonus
	public void FrogEatBonus(Marker _marker, Frog _frog)
	{
		if (_frog != null)
		{
			StartCoroutine(GoForward(_marker.gameObject, _frog, false, _marker.End));
		}
	}

	//frog go forward
	private IEnumerator GoForward(GameObject unit, Frog _frog, bool fakeFly, Action off)
	{
		// GoForward and GoBack each wait waitTime, so with 0.25 a full bite takes 0.5 s.
		_frog.skine.enabled = true;
		_frog.myAnimator.SetTrigger("Tongue");
		if (fakeFly)
		{
			if (_frog.tongueSound != null)
			{
				_frog.tongueSound.time = 0;
				_frog.tongueSound.Play();
			}
		}
		yield return new WaitForSeconds(waitTime);
		//if flly than we creat fly fassade
		if (fakeFly)
		{
			if (_frog.fakeFly != null) 
			{
				// The eaten object replaces the previous fake fly under the same parent, at its
				// origin with its BaseOject disabled. Nothing is swapped when the frog has no fake
				// fly.
				Transform parent = _frog.fakeFly.transform.parent;
				if (_frog.fakeFly != null)
				{
					Destroy(_frog.fakeFly);
				}
				_frog.fakeFly = unit;
				_frog.fakeFly.transform.parent = parent;
				_frog.fakeFly.transform.localPosition = new Vector3(0,0,0);
				_frog.fakeFly.GetComponent<BaseOject>().enabled = false;
				_frog.fakeFly.SetActive(true);
			}
		}

		//or work what you have to 
		if (off != null)
		{
			// off runs only if the unit still exists after the wait; a destroyed GameObject
			// compares equal to null in Unity.
			if (unit != null)
			{
				off();
			}
		}
		
		StartCoroutine(GoBack(unit, _frog, fakeFly));
	}

	//frog go back
	private IEnumerator GoBack (GameObject unit, Frog _frog, bool fakeFly)
	{
		if (fakeFly) 
		{
			//recount fakefly
			bool fly = true;
			Fly flyobject = unit.GetComponent<Fly>();
			if (flyobject != null)
			{
				// Only fish get the fish eat sound; objects without a Fly component use the fly
				// sound.
				if (flyobject._flyAnimal == Fly.flyAnimal.fish)
					fly = false;
			} 

			//make sound for eat different fly
			if (fly)
			{
				_frog.eatSound.time = 0;
				_frog.eatSound.Play();
			}
			else
			{
				_frog.eatFishSound.time = 0;
				_frog.eatFishSound.Play();
			}
		}

		yield return new WaitForSeconds(waitTime);

		//get original saize to frog
		if (fakeFly && _frog.fakeFly != null) 
		{
			_frog.fakeFly.SetActive(false);
		}
		// Frees the frog for the next target and turns trigger-stay checks back on.
		_frog.busy = false;
		_frog.checkOnTriggerStay = true;
		_frog.skine.enabled = false;
		_frog.unitIDetected = null;
	}

	//check if unit have new behaviour
	private void SetNewBehaviour(Unit unit, Type behaviour, Vector3 newAim, float liveTime)
	{
		unit.newAim = newAim;
		unit.SetCurrentBehaviour(behaviour, () => { }, liveTime);
	}

	//frog move
	private void PlayerFrogJump(Vector3 newAim, int type)
	{
		flowController.player.newAim = newAim;
		flowController.player.MakeMove(type);
	}


	//by juse name thiw funcion will send right parameters to cosing event
	private void FrogDetectObject(Frog trigger, BaseOject triggered)
	{
		//set first plazer on level (for non 1 player level test)
		if (flowController.player == null)
		{
			// The first contact fills in the player when none was assigned.
			flowController.player = Events.GetPlayer();
		}
		if (triggered is Fly)
		{
			Events.FrogDetectedFly(trigger, triggered as Fly);
		}
		
		if (triggered is BadFly)
		{
			Events.FrogDetectedBadFly(trigger, triggered as BadFly);
		}
		
		if (triggered is Marker)
		{
			Events.FrogDetectedMarker(trigger, triggered as Marker);
		}
	}

	//by juse name thiw funcion will send right parameters to cosing event
	private void FrogLostObject(Frog trigger, BaseOject triggered)
	{

		if (triggered is Fly)
		{
			Events.FrogLostFly(trigger, triggered as Fly);
		}
		
		if (triggered is BadFly)
		{
			Events.FrogLostBadFly(trigger, triggered as BadFly);
		}

		if (triggered is Marker)
		{
			Events.FrogLostMarker(trigger, triggered as Marker);
		}
	}

	//Destory if we are need destroy
	private void OnDestroy()
	{
		Events.FrogDetectedFly -= FrogDetectFly;
		Events.FrogLostFly -= FrogLostFly;
		Events.FrogDetectedBadFly -= FrogDetectBadFly;
		Events.FrogLostBadFly -= FrogLostBadFly;
		Events.FlyDeath -= FlyDeath;
		Events.FishDeath -= FishDeath;
		Events.FrogEatFly -= FrogEatFly;
		Events.FrogEatFish -= FrogEatFly;
		Events.FrogDetectedObject -= FrogDetectObject;
		Events.FrogLostObject -= FrogLostObject;
		Events.PlayerFrogJump -= PlayerFrogJump;
		Events.ChangeBehaviourForUnit -= SetNewBehaviour;
		Events.FrogEatBonus -= FrogEatBonus;
	}

	#endregion
}
