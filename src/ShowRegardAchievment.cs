using UnityEngine;

public class ShowRegardAchievment : GuiItem {

	public enum typeMessage {
		flyAchiewment,
		garbageCollector
	}

	public GameObject rewardName;
	public GameObject rewardDescription;
	public GameObject nextCondition;

	public bool useThisId;
	public int rewardId;
	public typeMessage TypeMessage;
	public int group;

	public void MakeGui (GuiStructures.GuiRegardShow information)
	{
	    GuiStructures.GuiRegardShow tempItems = information; 
		// An empty name clears all three texts so no old reward stays visible. "For Next" is
		// joined without a space.
		if (tempItems.name != string.Empty) {
			rewardName.GetComponent<TextMesh>().text = tempItems.name;
			rewardDescription.GetComponent<TextMesh>().text = tempItems.description;
			nextCondition.GetComponent<TextMesh>().text = "For Next" + tempItems.nextCondition;
		}  else {
			rewardName.GetComponent<TextMesh>().text = string.Empty;
			rewardDescription.GetComponent<TextMesh>().text = string.Empty;
			nextCondition.GetComponent<TextMesh>().text = string.Empty;
		}
	}

	protected override void AfterStart  ()
	{

		// show the stored reward with this id
		if (useThisId) {
		
			// If no reward has this id, or its name is empty, the texts keep whatever the scene
			// set.
			MyReward r = GlobalStorage.Init.getRewardWithId(rewardId);
			if (r != null) {
				string tempItems = r.name; 
				if (tempItems != string.Empty) {
				rewardName.GetComponent<TextMesh>().text = tempItems;
				rewardDescription.GetComponent<TextMesh>().text = r.description;
				nextCondition.GetComponent<TextMesh>().text = makeConditionMessage(r.nextCondition);
				}			
			}

		}
	}

	public string makeConditionMessage(string nextCondition) {
		
		switch(TypeMessage) {
		case typeMessage.flyAchiewment:

			// For example, flyDeadCount 3 and nextCondition "10" give "For Next 3/10".
			return "For Next " + GlobalStorage.Init.flyDeadCount.ToString() + "/" + nextCondition;

		case typeMessage.garbageCollector:
			Debug.Log(GlobalStorage.Init.CheckCountInRewardGroup(group).ToString());
			return "For Next " + GlobalStorage.Init.CheckCountInRewardGroup(group).ToString() + "/" + nextCondition;


		default: 
			return string.Empty;
		 
		}
	}
}
