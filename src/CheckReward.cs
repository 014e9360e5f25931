/*
 * Deactivates its game object when Events.isCollection fails for Id and Rewardlevel, checking
 * immediately for positive levels, else after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class CheckReward : MonoBehaviour {
	public int Id;
	public int Rewardlevel;

	void Start(){
		if (Rewardlevel > 0) {
			checkReward ();
		} else {
			StartCoroutine (checkAftersomeTime());
		}
	}
	void checkReward(){
		// Negative levels never hide the object.
		if (!Events.isCollection (Id,Rewardlevel) && Rewardlevel >=0) {
			this.gameObject.SetActive (false);
		} 
	}
	IEnumerator checkAftersomeTime(){
		yield return new WaitForSeconds (0.3f);
		checkReward ();
		}
}
