/*
 * Carries reward data for one achievement and, on ShowAchievment, spawns the AchievmentToShow
 * prefab near the player frog. The prefab is parented to the frog, so the label then moves with
 * it.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {

	public int rewardId;
	public string rewardName;
	public string rewardDescription;
	public int rewadlevel;
	public string nextCondition;
	public GameObject AchievmentToShow;

	float _distTolabel = 0.2f;

	public virtual void makeEvent()
	{
		
	}

	public virtual void Destroy()
	{
		Destroy(this);
	}
	public void ShowAchievment()
	{
		
		if (AchievmentToShow != null)
		{
            GameObject go = Instantiate(AchievmentToShow);
            Frog frog = Events.GetPlayer();
			// With _distTolabel at 0.2, the label sits 0.2 units behind the frog and 0.07 units
			// below it.
			go.transform.position = frog.transform.position - frog.transform.forward * _distTolabel - frog.transform.up * 0.35f * _distTolabel;
			go.transform.parent = frog.transform;
			go.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}
} 
