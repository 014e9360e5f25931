/*
 * A marker whose action runs the base marker action and then fires each listed animator trigger in
 * list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationMarkerControl : Marker {

	public List<AnimationControllerMarker> AnimationItems;
	
	protected override void MakeAction ()
	{
		base.MakeAction ();
		foreach(AnimationControllerMarker item in AnimationItems) {
			item.Play();
		}
	}

	[System.Serializable]
	public class AnimationControllerMarker {
		public Animator animator;
		public string trigger;

		/// <summary>
		/// Sets the named trigger on this entry's Animator.
		/// </summary>
		public void Play() {
			animator.SetTrigger(trigger);
		}
	}
}
