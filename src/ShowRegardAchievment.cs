/*
 * Fills three TextMesh labels with a reward's name, description and progress toward its next
 * level. MakeGui takes the data from a GuiRegardShow. When useThisId is set, AfterStart instead
 * reads the reward stored under rewardId and builds the progress line with makeConditionMessage.
 */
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
		// An empty name clears all three labels.
		if (information.name != string.Empty) {
			rewardName.GetComponent<TextMesh>().text = information.name;
			rewardDescription.GetComponent<TextMesh>().text = information.description;
			nextCondition.GetComponent<TextMesh>().text = "For Next" + information.nextCondition;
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
		
			MyReward r = GlobalStorage.Init.getRewardWithId(rewardId);
			// A missing reward, or one with an empty name, leaves the labels unchanged.
			if (r != null) {
				if (r.name != string.Empty) {
				rewardName.GetComponent<TextMesh>().text = r.name;
				rewardDescription.GetComponent<TextMesh>().text = r.description;
				nextCondition.GetComponent<TextMesh>().text = makeConditionMessage(r.nextCondition);
				}			
			}

		}
	}

	public string makeConditionMessage(string nextCondition) {
		
		// With flyDeadCount 5 and nextCondition "10" this returns "For Next 5/10";
		// garbageCollector uses the count for group, and any other value returns an empty string.
		switch(TypeMessage) {
		case typeMessage.flyAchiewment:

			return "For Next " + GlobalStorage.Init.flyDeadCount.ToString() + "/" + nextCondition;

		case typeMessage.garbageCollector:
			Debug.Log(GlobalStorage.Init.CheckCountInRewardGroup(group).ToString());
			return "For Next " + GlobalStorage.Init.CheckCountInRewardGroup(group).ToString() + "/" + nextCondition;


		default: 
			return string.Empty;
		 
		}
	}
}
