using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Counts what the frog eats and collects in one level, runs the level clock and the optional
/// countdown, and turns the counts into a total score, stars and saved progress.
/// </summary>
public class Inventory : Controller
{
	public FlowController flowController;

	//collected bonuses
	private Dictionary<int, int> bonusesCollect;
	private List<MyReward> rewardCollect;

	//local timer
	private float levelTimer;
	private string stringTime;
	private string stringEndTime;

	//coefs for count score
	public float[] flyScoreCoef;
	public float bonusScoreCoef;
	public float rewardScoreCoef;
	public float fishScoreCoef = 50;

	//time mode if you need end level in some minute
	private float timerToDeath;
	private bool timeMode;

	//point for get 3 star
	public float scoreToStar;

	//if player will go next this class save progress in global storage
	public LevelProgressToSave currentlevelProgressToSave;

	//count new enemis
	private int _flyEated;
	public int[] flyCounts;
	private int _fishEated;

	//Always when game event is FlyDeath or FishDeath this class count it for player
	public override void Init()
	{
		// Every handler added here is removed in OnDestroy; keep the two lists matched when adding
		// one.
		Events.FlyDeath += countEatFly;
		Events.FishDeath += countEatFish;
		Events.BonusCapture += BonusCapture;
		Events.CollectionCapture += RewardFromCollectionItem;
		Events.isCollection += CollectionCollected;
		Events.SaveLevelData += SaveProgress;
		Events.AchievementCapture += RewardFromAchievement;
		Events.AddTime += AddTimeToDeathTimer;

		//if no coefs for flies are set
		if (flyScoreCoef == null)
		{
			//default one score
			flyScoreCoef = new float[]{0};
		}

		//one counter for every fly subtype
		flyCounts = new int[flyScoreCoef.Length];
	}

	//add time if some bonus was capture
	private void AddTimeToDeathTimer(float time)
	{
		// The countdown can be extended even outside time mode. The end string is rebuilt at once
		// so the GUI gets the new value without waiting for the next whole second.
		timerToDeath += time;
		stringEndTime = makeTimeSpan((int)timerToDeath);
		if(Events.sendTimes != null)
		{
			Events.sendTimes(stringTime, stringEndTime); // for GUI
		}
	}

	//if you need show time you can get it there
	private string getLevelTime()
	{
		return stringTime;
	}

	//if you need show time to death you can get it there
	private string getLevelTimeToDeath()
	{
		return stringEndTime;
	}

	//flies getter and setter
	public int flyEated
	{
		get
		{
			return _flyEated;
		}

		set
		{
			// Each set adds exactly one to the global fly count whatever value is assigned, so
			// change flyEated only by one step at a time.
			_flyEated = value;

			//every fly count for current global marker
			GlobalStorage.Init.flyDeadCount++;
		}
	}

	//fishes getter and setter
	public int fishEated
	{
		get
		{
			return _fishEated;
		}
		
		set
		{
			// Same rule as flyEated: each set adds one to the global fish count.
			_fishEated = value;
			
			//every fish count for current global marker
			GlobalStorage.Init.fishDeadCount++;
		}
		
	}

	private void Start()
	{
		levelTimer = 0;
		stringTime = makeTimeSpan(0);

		//if level need level ending when timer will hit 0
		timeMode = flowController.timeMode;
		if (flowController.timeMode)
		{
			timerToDeath = flowController.timerToDeath;
			// The first countdown text is one second short. For example, 60 shows as 00:00:59.
			stringEndTime = makeTimeSpan((int)timerToDeath - 1);
		}
	}

	//make timer work
	private void Update()
	{
		incTime();
	}

	//work of timer
	private void incTime()
	{
		//save old level timer
		float lastLevelTimer = levelTimer;

		//count timer with Time.deltaTime
		levelTimer += Time.deltaTime;

		//decrease time to death
		if (timerToDeath > 0)
		{
			// The countdown can end slightly below zero, by at most one frame's delta.
			timerToDeath -= Time.deltaTime;
		}

		// In time mode EndOfTime is raised on every frame once the countdown is at or below zero,
		// so its handlers must cope with repeated calls.
		if (timerToDeath <= 0 && timeMode)
		{
			if (Events.EndOfTime != null)
			{
				Events.EndOfTime();
			}
		}

		//if second will pass it will happened
		if ((int)levelTimer != (int)lastLevelTimer)
		{
			if (Events.sendTimes != null)
			{
				Events.sendTimes(stringTime, stringEndTime);
			}
			// Strings are rebuilt only when the whole-second part changes, so formatting runs
			// about once a second rather than every frame.
			stringTime = makeTimeSpan((int)levelTimer);
			stringEndTime = makeTimeSpan((int)timerToDeath);
		}
	}

	//show hours miutes and secondes for player
	private string makeTimeSpan(int seconds)
	{
		// TimeSpan prints hh:mm:ss; 75 gives 00:01:15. Callers cast with (int), which truncates
		// toward zero, so -0.3 becomes 0.
		return TimeSpan.FromSeconds(seconds).ToString();
	}

	//count rewadrs fo especial collections
	private int rewardFromCollections()
	{
		// Counts entries flagged as collection, not their count field, so picking the same
		// collection reward twice still adds one.
		int score = 0;

		//count every reward that is part of a collection
		foreach(MyReward r in rewardCollect)
		{
			if (r.collection)
			{
				score ++;
			}
		}

		return score;
	}

	//Strings for GUI part
	public string flyEatedStr
	{
		get
		{
			return _flyEated.ToString();
		}
	}
		
	public string bonusesCollectCountStr
	{
		get
		{
			// Number of distinct bonus ids, not of pickups: three captures of the same bonus give
			// 1.
			if (bonusesCollect != null)
			{
				//get number of diferents collests
				return (bonusesCollect.Count).ToString();
			}
			else
			{
				return "0";
			}
		}
	}

	public string rewardCollectCountStr
	{
		get
		{
			if (rewardCollect != null)
			{
				//count rewards but only it parts of collection
				return rewardFromCollections().ToString();
			}
			else
			{
				return "0";
			}
		}
	}

	public string flyScoreStr
	{
		get
		{
			//count the sum of fly count
			float flyScore = 0;
			for (int i = 0; i < flyScoreCoef.Length; i++)
			{
				// flyCounts is sized from flyScoreCoef in Init, so both arrays share a length only
				// if the coefficients are not replaced later.
				flyScore += flyScoreCoef[i] * flyCounts[i];
			}

			return flyScore.ToString();
		}
	}

	public string fishScoreStr
	{
		get
		{
			//how many score give to player one fish
			return (fishScoreCoef * _fishEated).ToString();
		}
	}

	public string bonusesScoreStr
	{
		get
		{
			//how many score give to player one bonus
			int tempBonusesCollect = 0;
			if (bonusesCollect != null)
			{
				tempBonusesCollect = bonusesCollect.Count;
			}
			// Scored per distinct bonus id, as in bonusesCollectCountStr.
			return (tempBonusesCollect * bonusScoreCoef).ToString();
		}
	}

	public string rewardScoreStr
	{
		get
		{
			//how many score give to player one special collecion complete
			int tempRewardCollect = 0;
			if (rewardCollect != null)
			{
				tempRewardCollect = rewardFromCollections();
			}
			return (tempRewardCollect * rewardScoreCoef).ToString();
		}
	}

	public string getLocalColectionNameById(int id)
	{
		if (rewardCollect == null)
		{
			return string.Empty;
		}

		foreach (MyReward r in rewardCollect)
		{
			if (r.id == id)
			{
				return r.name;
			}
		}

		return string.Empty;
	}

	//if player will next success level you need save all specials collections
	public void SaveRewards()
	{
		// rewardCollect is still null when no reward was collected this level.
		GlobalStorage.Init.PutRewardInGlobal(rewardCollect);
	}

	//save level results on end of level
	public void SaveProgress()
	{
		//get level result and save it in global storage
		currentlevelProgressToSave = new LevelProgressToSave();
		currentlevelProgressToSave.levelId = FlowController.CurrentLevelId;
		// The stars are total / scoreToStar, capped at 3 and truncated. With scoreToStar 100, a
		// total of 250 gives 2 stars and 400 gives 3.
		currentlevelProgressToSave.total = getTotalScores();

		//min - for cut off topper star
		currentlevelProgressToSave.stars = (int)Mathf.Min((int)currentlevelProgressToSave.total / scoreToStar, 3);

		//save in global stotage
		GlobalStorage.Init.SaveToGlobal(currentlevelProgressToSave);

		//save in global stotage rewards
		SaveRewards();
	}

	//count total score of level
	public float getTotalScores()
	{
		//count bonuses score
		int tempBonusesCollect = 0;
		if (bonusesCollect != null)
		{
			tempBonusesCollect = bonusesCollect.Count;
		}

		//count rewards score
		int tempRewardCollect = 0;
		if (rewardCollect != null)
		{
			tempRewardCollect = rewardFromCollections();
		}

		//count flies score
		float flyScore = 0;
		// Each fly subtype is weighted by its own coefficient. Coefs {1, 2} with counts {3, 1}
		// give 5.
		for (int i = 0; i < flyScoreCoef.Length; i++)
		{
			flyScore += flyScoreCoef[i] * flyCounts[i];
		}

		//give total
		return ((flyScore) + (fishScoreCoef * fishEated) + (bonusScoreCoef * tempBonusesCollect) + (rewardScoreCoef * tempRewardCollect));
	}

	//how many stars saved for certein level
	public int getStars(int levelId)
	{
		return GlobalStorage.Init.getStars(levelId);
	}

	//get score for certein level
	public float getScore(int levelId)
	{
		return GlobalStorage.Init.getScore(levelId);
	}

	//count new fly or fish
	private void countEatFly(Fly fly)
	{
		// Goes through the setter, so the global fly count also rises by one.
		flyEated++;

		// A subtype beyond the coefficient array still counts toward flyEated but adds no fly
		// score.
		if (flyCounts.Length > fly.subtype)
		{
			flyCounts[fly.subtype]++;
		}
	}

	private void countEatFish(Fly fly)
	{
		fishEated++;
	}

	//count special collections
	private void RewardFromCollectionItem(CollectionItem collection)
	{
		// ifRewardIs also creates the list on first use, so rewardCollect is non-null from here
		// on.
		int i = ifRewardIs(collection.rewardId);

		//if this reward also belongn to another collection he have count it there
		if (i >= 0)
		{
			// A repeat pickup of the same reward id raises its count and overwrites its name,
			// group and level.
			rewardCollect[i].name = collection.rewardName;
			rewardCollect[i].description = collection.rewardDescription;
			rewardCollect[i].rewardLevel = 0;
			rewardCollect[i].nextCondition = string.Empty;
			rewardCollect[i].collection = true;
			rewardCollect[i].count ++;
			rewardCollect[i].idGroup = collection.collectionGroup;
		}//else return as new reward
		else
		{
			MyReward newOne = new MyReward();
			newOne.id = collection.rewardId;
			newOne.name = collection.rewardName;
			newOne.description = collection.rewardDescription;
			newOne.rewardLevel = 0;
			newOne.nextCondition = string.Empty;
			newOne.collection = true;
			newOne.idGroup = collection.collectionGroup;
			newOne.count = 1;
			rewardCollect.Add(newOne);
		}
			
	}

	//count achivments from level end
	private bool RewardFromAchievement(Achievement ach)
	{
		// A stored reward with the same id is replaced only by a higher level; false means nothing
		// changed.
		int i = ifRewardIs(ach.rewardId);
		if (i >= 0)
		{
			//if you had the same achivment and it his level lower then nres one return it is same
			if (rewardCollect[i].rewardLevel < ach.rewadlevel)
			{
				rewardCollect[i].name = ach.rewardName;
				rewardCollect[i].description = ach.rewardDescription;
				rewardCollect[i].rewardLevel = ach.rewadlevel;
				rewardCollect[i].nextCondition = ach.nextCondition;
				// Replacing clears the collection flag, so this reward stops adding to the
				// collection score.
				rewardCollect[i].collection = false;
				
			}
			else
			{
				return false;
			}
		}
		else
		{
			//or return new on
			MyReward newOne = new MyReward();
			newOne.id = ach.rewardId;
			newOne.name = ach.rewardName;
			newOne.description = ach.rewardDescription;
			newOne.rewardLevel = ach.rewadlevel;
			newOne.nextCondition = ach.nextCondition;
			newOne.collection = false;
			
			rewardCollect.Add(newOne);
		}

		//achivment is get - yes
		return true;
	}

	//if you have same reward and new one get same id but he same lower then return it number
	private int ifRewardIs(int id)
	{
		//if this your first reward create bag for reward
		if (rewardCollect == null)
		{
			// The list stays null until the first reward arrives; the GUI getters check for that.
			rewardCollect = new List<MyReward>();
		}

		int returnPos = -1; 

		for(int i = 0; i < rewardCollect.Count; i++)
		{
			//if new reward have the same id at reward pool return it place
			if (rewardCollect[i].id == id)
			{
				returnPos = i;
				break;
			}
		}

		//cant find same - return -1 
		return returnPos;
	}

	//count bonuses
	private void BonusCapture(Bonus bonus)
	{
		//if bonus pool don't exist create one and put in it 
		if (bonusesCollect == null)
		{
			bonusesCollect = new Dictionary<int, int>();
		}
		// The value counts pickups per bonus id, but scoring uses only the number of keys.
		if (!bonusesCollect.ContainsKey(bonus.bonusId))
		{
			bonusesCollect.Add(bonus.bonusId, 0);
		}
		bonusesCollect[bonus.bonusId]++;
	}

	//catacteristic of specail collections
	private bool CollectionCollected(int collectionId, int collectionLevel)
	{
		return GlobalStorage.Init.RewardCollected(collectionId, collectionLevel);
	}

	private void OnDestroy()
	{
		Events.FlyDeath -= countEatFly;
		Events.FishDeath -= countEatFish;
		Events.BonusCapture -= BonusCapture;
		Events.CollectionCapture -= RewardFromCollectionItem;
		Events.isCollection -= CollectionCollected;
		Events.SaveLevelData -= SaveProgress;
		Events.AchievementCapture -= RewardFromAchievement;
		Events.AddTime -= AddTimeToDeathTimer;
	}
}
