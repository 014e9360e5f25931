/*
 * Deactivates its GameObject once, 0.3 seconds after Start, when Events.isCollection(Id, -1)
 * returns false; otherwise the object stays visible.
 */
using UnityEngine;
using System.Collections;

public class CheckAchievemet : MonoBehaviour {

    public int Id;
    

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(checkAftersomeTime());
	}

    void checkReward()
    {
        if (!Events.isCollection(Id, -1))
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator checkAftersomeTime()
    {
        yield return new WaitForSeconds(0.3f);
        checkReward();
    }
}
