/*
 * Fires timed effects: it triggers animator triggers, toggles GameObjects and plays or stops audio
 * sources, each after its own delay. Every Update counts down each item's delay and fires the item
 * once, when the delay drops below zero. Once all items have fired, the host GameObject destroys
 * itself, and empty lists lead to destruction on the first frame. With LoopAllAudios set, the
 * audio items are instead played one after another in an endless coroutine cycle, and the object
 * is never destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EffectOnOffController : MonoBehaviour {
	[Serializable]
	public class AnimationControllerItem {
		public Animator animator;
		public string trigger;
		public float delay;
		[HideInInspector]
		public bool finish;

		public void Play() {
			finish = true;
			animator.SetTrigger(trigger);
		}

		public void Update() {
			delay -= Time.deltaTime;
			// The comparison is strict, so even a delay of 0 fires only after the first frame's
			// deltaTime has been subtracted.
			if (delay < 0 && !finish) {
				Play();
			}
		}
	}

	[Serializable]
	public class ObjectOnOff {
		public GameObject gameObject;
		public bool on;
		public float delay;
		[HideInInspector]
		public bool finish;

		public void Start() {
			finish = true;
			if (gameObject!=null) {
				gameObject.SetActive(on);
			}
		}

		public void Update() {
			delay-=Time.deltaTime;

			if (delay<0 && !finish) {
				Start();
			}
		}
	}

	[Serializable]
	public class AudioOnOff {
		public AudioSource audioObject;
		public bool on;
		public float delay;
		[HideInInspector]
		public bool finish;

		public void Start() {
			finish = true;
			if (on) {
				audioObject.time = 0;
				audioObject.Play();
			}
			else {
				audioObject.Stop();
			}
		}

		public void Update() {
			delay -= Time.deltaTime;
			
			if (delay < 0 && !finish) {
				Start();
			}
		}
	}
	
	public List<AnimationControllerItem> AnimationItems;
	public List<ObjectOnOff> ObjectsOnOff;
	/// <summary>
	/// When true, the audio items are driven only by soundWait, and their own delays act as gaps
	/// between clips.
	/// </summary>
	public bool LoopAllAudios;
	private int audioIndex;
	public List<AudioOnOff> AudioItem;

	// Use this for initialization
	void Start () {
		if (LoopAllAudios && AudioItem.Count>0) {
			StartCoroutine(soundWait(AudioItem [audioIndex].delay));
		}
	}

	/// <summary>
	/// Waits the current item's delay, starts that item, moves the index on with wraparound, and
	/// schedules itself again. With three items the order is 0, 1, 2, 0 and so on, without end.
	/// </summary>
	private IEnumerator soundWait(float time) {
		yield return new WaitForSeconds (time);
		AudioItem[audioIndex].Start();
		audioIndex++;
		if (audioIndex>=AudioItem.Count) {
			audioIndex = 0;
		}
		StartCoroutine(soundWait(AudioItem [audioIndex].delay));
	}
	
	// Update is called once per frame
	void Update () {
		bool destroy = true;

		foreach(var v in AnimationItems) {
			v.Update();
			if (!v.finish) {
				destroy = false;
			}
		}

		foreach(var v in ObjectsOnOff) {
			v.Update();
			if (!v.finish) {
				destroy = false;
			}
		}

		// In loop mode the audio items are not ticked here, and destroy is forced false, so the
		// object lives on.
		if (!LoopAllAudios)
		foreach(var v in AudioItem) {
			v.Update();
			if (!v.finish) {
				destroy = false;
			}
		}
		else {
			destroy = false;
		}

		if (destroy) {
			Destroy(gameObject);
		}

	}
}
