/*
 * Achievement completed when the number of captured collection items in its group reaches
 * CollectionCount. The count is seeded from storage at start. Each CollectionCapture event for the
 * same group adds one, and on reaching the target the achievement raises AchievementCapture, shows
 * itself and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class CollectionGroupAchievment : Achievement {


    public int CollectionCount;
    public int group;
    private int _currentCount;
    public bool test;

	// Use this for initialization
	void Start () {
        // The check waits 0.1 s, so it reads the count seeded on the next line. With a null item
        // it only removes an achievement that is already complete, without raising capture.
        StartCoroutine(Check(null));
        _currentCount = GlobalStorage.Init.CheckCountInRewardGroup(group);
        Events.CollectionCapture += GetCollection;
        if (test)
        {
            ShowAchievment();
        }
	}

    void GetCollection(CollectionItem collection)
    {
        StartCoroutine(Check(collection));
    }

    IEnumerator Check(CollectionItem collection)
    {
        yield return new WaitForSeconds(0.1f);
        if(collection != null)
            if (group == collection.collectionGroup)
            {
                _currentCount ++;
            }
        if (_currentCount >= CollectionCount)
        {
            if (collection != null)
            {
                //capture
                Events.AchievementCapture(this);
                ShowAchievment();
            }
            Destroy();
        }
    }

    void OnDestroy()
    {
        Events.CollectionCapture -= GetCollection;
    }
}
