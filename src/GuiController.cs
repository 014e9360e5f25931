using UnityEngine;

/// <summary>
/// Makes the window for each MakeGuiWindow argument at the transform it comes with, fills what the
/// argument brings empty from the inventory or the global storage, and calls the window's MakeGui.
/// </summary>
public class GuiController : Controller {

	#region PublicParam

	//window prefabs, one for each argument type
	public GameObject totalScoreWindow;
	public GameObject bigTotalScoreWindow;
	public GameObject scoreWithStarsWindow;
	public GameObject rewardWindow;
	public GameObject rewardCollectionWindow;
	public GameObject timeWindow;

	//up labels: UpMessage shows "+" before its string, UpSimpleMessage the string as it is
	public GameObject deathLabel;
	public GameObject fishDeathLabel;
	public GameObject stateLabel;
	public GameObject collectionLabel;

	//counts and scores of the level
	public Inventory inventory;

	#endregion

	#region PublicMethods

	public override void Init()
	{
		Events.MakeGuiWindow += MakeGuiWindow;
	}

	#endregion

	#region NonPublicMethods

	//the argument's type picks the window
	private void MakeGuiWindow(Transform place, GuiStructures.GuiBaseInformation information)
	{
		if (information is GuiStructures.GuiTotalWindowInfo)
		{
			BigTotalScore window = Make(bigTotalScoreWindow, place).GetComponent<BigTotalScore>();
			// Its Start writes the total from this inventory.
			window.inventory = inventory;
			window.MakeGui(FillTotal(information as GuiStructures.GuiTotalWindowInfo));
		}

		if (information is GuiStructures.GuiSmallTotalWindowInfo)
		{
			GuiStructures.GuiSmallTotalWindowInfo info = information as GuiStructures.GuiSmallTotalWindowInfo;
			if (info.deadCount == null)
			{
				info.setDeadCount(inventory.flyEatedStr);
			}
			Make(totalScoreWindow, place).GetComponent<TotalScore>().MakeGui(info);
		}

		if (information is GuiStructures.GuiShowWithStars)
		{
			GuiStructures.GuiShowWithStars info = information as GuiStructures.GuiShowWithStars;
			if (info.score == null)
			{
				info.setScore(GlobalStorage.Init.getScore(info.Level).ToString()).setStars(GlobalStorage.Init.getStars(info.Level));
			}
			Make(scoreWithStarsWindow, place).GetComponent<ScoreWithStars>().MakeGui(info);
		}

		if (information is GuiStructures.GuiRegardShow)
		{
			GuiStructures.GuiRegardShow info = information as GuiStructures.GuiRegardShow;
			if (info.name == null)
			{
				// No stored reward gives an empty name, which the window shows as empty texts.
				MyReward r = GlobalStorage.Init.getRewardWithId(info.id);
				info.setName(r != null ? r.name : string.Empty);
				if (r != null)
				{
					info.setDescription(r.description).setNextCondition(r.nextCondition);
				}
			}
			Make(rewardWindow, place).GetComponent<ShowRegardAchievment>().MakeGui(info);
		}

		if (information is GuiStructures.GuiSimpleRegardShow)
		{
			GuiStructures.GuiSimpleRegardShow info = information as GuiStructures.GuiSimpleRegardShow;
			if (info.name == null)
			{
				MyReward r = GlobalStorage.Init.getRewardWithId(info.id);
				if (r != null)
				{
					info.setName(r.name).setDescription(r.description);
				}
			}
			Make(rewardCollectionWindow, place).GetComponent<ShowRewardCollection>().MakeGui(info);
		}

		if (information is GuiStructures.GuiTime)
		{
			Make(timeWindow, place).GetComponent<TimeMessage>().MakeGui(information as GuiStructures.GuiTime);
		}

		if (information is GuiStructures.GuiDeathLabelInfo)
		{
			GuiStructures.GuiDeathLabelInfo info = information as GuiStructures.GuiDeathLabelInfo;
			if (info.simpleString == null)
			{
				// The score of one fly of that subtype, shown as "+5".
				info.setScore(inventory.flyScoreCoef[info.subType]).setString(info.scores.ToString());
			}
			Make(deathLabel, place).GetComponent<UpMessage>().MakeGui(info);
		}

		if (information is GuiStructures.GuiDeathLabelFishInfo)
		{
			GuiStructures.GuiDeathLabelFishInfo info = information as GuiStructures.GuiDeathLabelFishInfo;
			if (info.simpleString == null)
			{
				info.setScore(inventory.fishScoreCoef).setString(info.scores.ToString());
			}
			Make(fishDeathLabel, place).GetComponent<UpMessage>().MakeGui(info);
		}

		if (information is GuiStructures.GuiStateLabelInfo)
		{
			Make(stateLabel, place).GetComponent<UpSimpleMessage>().MakeGui(information as GuiStructures.GuiSimpleString);
		}

		if (information is GuiStructures.GuiCollectionLabelInfo)
		{
			GuiStructures.GuiCollectionLabelInfo info = information as GuiStructures.GuiCollectionLabelInfo;
			// A bonus brings its label; a collection item only its id.
			if (info.simpleString == null)
			{
				info.setString(inventory.getLocalColectionNameById(info.collectionId));
			}
			Make(collectionLabel, place).GetComponent<UpSimpleMessage>().MakeGui(info);
		}
	}

	//the counts, coefficients and scores of the level
	private GuiStructures.GuiTotalWindowInfo FillTotal(GuiStructures.GuiTotalWindowInfo info)
	{
		if (info.totalScore == null)
		{
			info.setDeadCount(inventory.flyEatedStr).setDeadCountCoef(inventory.flyScoreCoef[0].ToString()).setScoreDead(inventory.flyScoreStr)
				.setFishCount(inventory.fishEated.ToString()).setFishCountCoef(inventory.fishScoreCoef.ToString()).setScoreFish(inventory.fishScoreStr)
				.setBonusCount(inventory.bonusesCollectCountStr).setBonusCountCoef(inventory.bonusScoreCoef.ToString()).setScoreBonus(inventory.bonusesScoreStr)
				.setCollectionCount(inventory.rewardCollectCountStr).setCollectionCountCoef(inventory.rewardScoreCoef.ToString()).setScoreCollection(inventory.rewardScoreStr)
				.setTotalScore(inventory.getTotalScores().ToString());
		}
		return info;
	}

	//the window at the place's position and rotation, not under it: a marker hides itself after
	private GameObject Make(GameObject prefab, Transform place)
	{
		return Instantiate(prefab, place.position, place.rotation);
	}

	private void OnDestroy()
	{
		Events.MakeGuiWindow -= MakeGuiWindow;
	}

	#endregion
}
