/*
 * Shows a collected reward's name, description and item count on TextMesh labels, taken from
 * MakeGui's data or, when useThisId is set, from the reward stored under rewardId.
 */
using UnityEngine;

public class ShowRewardCollection : GuiItem {

	public GameObject rewardName;
	public GameObject rewardDescription;
	public GameObject counts;

	public bool useThisId;
	public int rewardId;

	/// <summary>
	/// Sets only the name and description; the counts label is left as it is.
	/// </summary>
	public void MakeGui (GuiStructures.GuiSimpleRegardShow information)
	{
		rewardName.GetComponent<TextMesh>().text = information.name;
		rewardDescription.GetComponent<TextMesh>().text = information.description;
	}


	// call this just after start
	protected override void AfterStart  ()
	{

		// show the stored reward with this id
		if (useThisId) {

			MyReward r = GlobalStorage.Init.getRewardWithId(rewardId);
			if (r != null) {
				if (r.name != string.Empty) {
				rewardName.GetComponent<TextMesh>().text = r.name;
				rewardDescription.GetComponent<TextMesh>().text = r.description;
				counts.GetComponent<TextMesh>().text = r.count.ToString();

				// A count of 1 reads "1 Item" and 3 reads "3 Items", while 0 or below shows the
				// bare number.
				if (r.count == 1) {
					counts.GetComponent<TextMesh>().text += " Item";
				}

				if (r.count > 1) {
					counts.GetComponent<TextMesh>().text += " Items";
				}
				}			
			}

		}
	}
}
