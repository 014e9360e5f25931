/*
 * Shows a signed score as two rows of fly icons and ends a round when a row is full. Positive
 * values light the left row and negative values the right row. A full row shows the win or lose
 * object, starts its Destroy timer and runs newGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerGamePlayGui : MonoBehaviour
{
	public List<GameObject> leftFlyes;
	public List<GameObject> rightFlyes;

	public GameObject lose;
	public GameObject win;

	public Frog frog;
	public MultiplayerConnectionController mcc;

   	public bool scoreNull;

	void OnEnable()
	{
		// newGame sets scoreNull, so when the panel is enabled again after a round, both rows
		// start hidden.
		if (scoreNull) SetScores(0);
	}

	public void SetScores(int myScore)
	{
		bool leftNoSet = true;
		bool rightNoSet = true;

		// For example, myScore 3 with five left flies lights the first three and hides the last
		// two; the right row stays hidden through the rightNoSet pass below.
		if (myScore > 0) 
		{
			leftNoSet = false;
			for (int i = 0; i < leftFlyes.Count; i++) 
			{
				if (i < myScore) {
					leftFlyes [i].SetActive (true);
				} else {
					leftFlyes [i].SetActive (false);
				}
			}

			if (myScore == leftFlyes.Count) 
			{
				win.SetActive (true);
				win.GetComponent<Destroy> ().StartDestroy ();
				StartCoroutine (newGame ());
			}
		}
			
		if (myScore < 0) 
		{
			rightNoSet = false;
			int rightScore = -myScore;
			for (int i = 0; i < rightFlyes.Count; i++) 
			{
				if (i < rightScore) {
					rightFlyes [i].SetActive (true);
				} else {
					rightFlyes [i].SetActive (false);
				}
			}

			if (rightScore == rightFlyes.Count) 
			{
				lose.SetActive (true);
				lose.GetComponent<Destroy> ().StartDestroy ();
				StartCoroutine (newGame ());
			}
		}

		if (leftNoSet) 
		{
			for (int i = 0; i < leftFlyes.Count; i++) {
				leftFlyes [i].SetActive (false);
			}
		}

		if (rightNoSet) 
		{
			for (int i = 0; i < rightFlyes.Count; i++) {
				rightFlyes [i].SetActive (false);
			}
		}
	}


    /// <summary>
    /// Stops the frog from eating during the four-second pause, then asks the connection controller
    /// for a new game, lets the frog eat again and hides this panel.
    /// </summary>
    IEnumerator newGame() 
    {
        if (frog != null)
        {
            frog.iCanEatFly = false;
        }
		yield return new WaitForSeconds(4f);

		if (mcc != null)
		{
			mcc.newGame();
		}

	    if (frog != null)
	    {
		    frog.iCanEatFly = true;
	    }

		gameObject.SetActive(false);
		scoreNull = true;
    }
	
}
