/*
 * A jump target marker. Unless doNotCheckClosestMarker is set, each marker joins a shared list,
 * and only the one nearest the player stays visible and has its collider on. Using a marker hides
 * it, removes it from the list and re-runs the nearest check, so the next one appears. finishWork
 * later turns the used marker's collider and renderers back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveMarker : Marker {
	public int moveType;
	public Transform pointToJump;
	public bool firstMarker;
	protected bool iAmWorking;
	/// <summary>
	/// Static and shared across scenes; a marker leaves it when it is used or destroyed.
	/// </summary>
	protected static List<Marker> markersMove;

	private Frog player;
	public bool doNotCheckClosestMarker; // обходит проверку ближайшего марера и вычисление какой показывать

	protected override void StartParametrs ()
	{
		base.StartParametrs ();
		if(pointToJump == null)
			pointToJump = transform;
	}
	void Start () {
		checkDistance = true;
		sleep = true;
		// New markers start hidden, and the nearest check runs after a 0.1 second delay.
		if(!doNotCheckClosestMarker) {
			foreach(Renderer r in gameObject.GetComponentsInChildren<Renderer>()) {
				r.enabled = false;
			}
			if(markersMove == null) markersMove = new List<Marker>();
			markersMove.Add(this);
			StartCoroutine(checkMarkers());
		}
	}

	System.Collections.IEnumerator checkMarkers() {
		yield return new WaitForSeconds(0.1f);
		checkDistanceEvent();
	}

	protected override void MakeAction ()
	{
		// The collider and renderers go off before the base action. MarkerStop afterward resets
		// the timer and triggered flag, which the base may have set again when once is false.
		// Otherwise Marker.Update would fire the action again next frame.
		iAmWorking = true;
		Assets.SyranexAPI.Scripts.SyranexAPIDebug.LogMessage(this, "MakeAction: " + gameObject.name);
		GetComponent<Collider>().enabled = false;
		RenderingOnOFF(false);
		base.MakeAction ();
		MarkerStop();
		if(!doNotCheckClosestMarker) {
			markersMove.Remove(this);
			checkDistanceEvent();
		}
	}

	/// <summary>
	/// Does not put the marker back into the shared list.
	/// </summary>
	public virtual void finishWork() {
		Assets.SyranexAPI.Scripts.SyranexAPIDebug.LogMessage(this, "finishWork: " + gameObject.name);
		timer = 0f;
		iAmWorking = false;
		GetComponent<Collider>().enabled = true;
		RenderingOnOFF(true);
	}

	/// <summary>
	/// Temporarily detaches from the parent while toggling the child renderers, then restores the
	/// original parent.
	/// </summary>
	protected virtual void RenderingOnOFF(bool on) {
		Transform parent = transform.parent;
		transform.parent = null;
		foreach(Renderer r in gameObject.GetComponentsInChildren<Renderer>()) {
			r.enabled = on;
		}
		transform.parent = parent;
	}
	
	protected void checkDistanceEvent() {
		// A linear scan that keeps the smallest distance. Any marker 10000 or more units away is
		// never chosen.
		float minDist = 10000f;
		Marker closest = null;
		if(player == null) player = Events.GetPlayer();
		foreach(Marker m in markersMove) {
			float dist = Vector3.Distance(player.transform.position, m.transform.position);
			if(dist < minDist){
				closest = m;
				minDist = dist;
			}
		}
		// Exactly one marker is shown and collidable; with an empty list, nothing changes.
		if(closest != null) {
			foreach(Marker m in markersMove) {
				if(closest != m) {
					foreach(Renderer r in m.GetComponentsInChildren<Renderer>()) {
						r.enabled = false;
					}
					if(m.GetComponent<Collider>()!=null) {
						m.GetComponent<Collider>().enabled = false;
					}
				}
				else {
					foreach(Renderer r in closest.GetComponentsInChildren<Renderer>()) {
						r.enabled = true;
					}
					if(closest.GetComponent<Collider>()!=null) {
						closest.GetComponent<Collider>().enabled = true;
					}
				}
			}
		}
	}

	void OnDestroy () {
		if(markersMove != null) markersMove.Remove(this);
	}
}
