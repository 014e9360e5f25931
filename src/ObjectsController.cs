using UnityEngine;

/// <summary>
/// Starts and stops markers the player's frog touches, and turns a fired marker into the matching
/// game event.
/// </summary>
public class ObjectsController : Controller {

	public FlowController flowController;

	//current markar with moment
	private MoveMarker currentMoveMarker;

	//last marker with moment for tutor
	private MoveMarker lastMovemarker;

	//not default part for fexable usage
	public override void Init() 
	{
		Events.MarkerAction += MakeActionMarker;
		Events.FrogDetectedMarker += FrogDetectMarker;
		Events.FrogLostMarker += FrogLostMarker;
		Events.BonusCapture += BonusCapture;
		Events.FinishJump += FinishJump;
	}

	//start finish jump markes for tutor
	private void FinishJump()
	{
		// The marker of the jump just ended is finished here; a GuiBoardjumpMarker has finishWork
		// called through its own type.
		lastMovemarker = currentMoveMarker;
		if (lastMovemarker != null)
		{
			if (lastMovemarker is GuiBoardjumpMarker)
			{
				(lastMovemarker as GuiBoardjumpMarker).finishWork();
			}
			else
			{
				lastMovemarker.finishWork();
			}
		}
	}

	//make userful actions for tutor
	private void MakeActionMarker(Marker marker)
	{
		//for test move
		if (marker is MoveMarker || marker is GuiBoardjumpMarker)
		{
			currentMoveMarker = marker as MoveMarker;
			Events.PlayerFrogJump((marker as MoveMarker).pointToJump.position, (marker as MoveMarker).moveType);
		}

		//change level
		if (marker is LevelChangeMarker)
		{
			// Each type check is its own if, so a marker matching several of these types raises
			// every matching event, in this order.
			Events.ChangeStage((marker as LevelChangeMarker).goToStage, (marker as LevelChangeMarker).levelId);
		}

		//bonus collect
		if (marker is Bonus)
		{
			Events.BonusCapture(marker as Bonus);
		}

		//Reward Collect
		if (marker is CollectionItem)
		{
			Events.CollectionCapture(marker as CollectionItem);
		}

		//Bonus time
		if (marker is BonusTimeMarker)
		{
			Events.AddTime((marker as BonusTimeMarker).bonusTime);
		}

		//Complete state if you need wait for complete somone something
		if (marker is MarkerStateComplete)
		{
			(marker as MarkerStateComplete).stateOff.Complete();
		}
	
		//change frog size if some effect wont
		if (marker is MarkerChangeSizeTongue)
		{
			Events.NewTongueSize((marker as MarkerChangeSizeTongue).newSize);
		}

		//change fly speed if som bad fly near
		if (marker is MarkerChangeFlySpeedTest)
		{
			Events.NewFlySpeed((marker as MarkerChangeFlySpeedTest).newSpeed);
		}
	}

	//check for markers
	private void FrogDetectMarker(Frog _frog, Marker _marker) 
	{
		// Only the frog held by flowController.player starts or stops markers; contacts from other
		// frogs are ignored.
		if (flowController.player == _frog)
		{

			_marker.MarkerStart();
			_marker.FrogDetected = _frog;
		}
	}
	
	//check for markers
	private void FrogLostMarker(Frog _frog, Marker _marker) 
	{
		if (flowController.player == _frog)
		{
			_marker.MarkerStop();
			_marker.FrogDetected = null;
		}
	}

	private void BonusCapture(Bonus bonus)
	{
	}

	void Start()
	{
	}

	//Destory if we are need destroy
	private void OnDestroy()
	{
		Events.MarkerAction -= MakeActionMarker;
		Events.FrogDetectedMarker -= FrogDetectMarker;
		Events.FrogLostMarker -= FrogLostMarker;
		Events.BonusCapture -= BonusCapture;
		Events.FinishJump -= FinishJump;
	}
}
