/*
 * After a 0.1-second delay, checks once whether the stored level count has reached levelCount and,
 * if so, activates toActive; the check does not repeat.
 */
using UnityEngine;
using System.Collections;

public class CheckEndLevels : MonoBehaviour {


    public int levelCount;

    public GameObject toActive;

	// Use this for initialization
	void Start () {

        StartCoroutine(ChecklevelsCount());
	
	}

    IEnumerator ChecklevelsCount()
    {
        yield return new WaitForSeconds(0.1f);
        Debug.Log(GlobalStorage.Init.GetLevelCount());
        if (GlobalStorage.Init.GetLevelCount() >= levelCount)
        {
            toActive.SetActive(true);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
