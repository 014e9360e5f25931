/*
 * Achievement completed when the global count of eaten flies reaches FlyCount, rechecked 0.1 s
 * after each FrogEatFly event. If the count is already reached at start, the achievement is
 * removed without raising capture.
 */
using UnityEngine;
using System.Collections;

public class FlyAchievment : Achievement {


    public int FlyCount;
    public bool test;

	// Use this for initialization
	void Start () {
        StartCoroutine(Check(true));
        Events.FrogEatFly += FrogEat;
        if (test)
        {
            ShowAchievment();
        }
	}

    void FrogEat(Unit _unit, Frog _frog)
    {
        StartCoroutine(Check(false));
    }

    IEnumerator Check(bool atStart)
    {
        yield return new WaitForSeconds(0.1f);
        if (GlobalStorage.Init.flyDeadCount >= FlyCount)
        {
            if (!atStart)
            {
                //capture
                Events.AchievementCapture(this);
                // Capture is raised even when FlyCount is 0; only the display is skipped.
                if (FlyCount > 0)
                {
                    ShowAchievment();
                }
            }
            Destroy();
        }
    }

    void OnDestroy()
    {
        Events.FrogEatFly -= FrogEat;
    }
}
