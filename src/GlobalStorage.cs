using UnityEngine;
using System.Collections.Generic;
using XmlUtil;

/// <summary>
/// The player's progress kept across scenes and runs: levels, rewards and eaten counts. It is read
/// from PlayerPrefs on first use and written back, counts included, whenever progress is saved.
/// </summary>
public class GlobalStorage {
    static GlobalStorage instance;
    public static GlobalStorage Init {
        get {
            if (instance == null) instance = new GlobalStorage();
            return instance;
        }
    }

    public List<LevelProgressToSave> save;
    public int flyDeadCount;
    public int fishDeadCount;

    //achievements and collection items collected in all levels
    private List<MyReward> rewards;

    //read what earlier runs saved
    private GlobalStorage() {
        save = new List<LevelProgressToSave>();
        rewards = new List<MyReward>();
        if (PlayerPrefs.HasKey("save")) save = XmlUtility.XmlStr2Obj<List<LevelProgressToSave>>(PlayerPrefs.GetString("save"));
        if (PlayerPrefs.HasKey("rewards")) rewards = XmlUtility.XmlStr2Obj<List<MyReward>>(PlayerPrefs.GetString("rewards"));
        flyDeadCount = PlayerPrefs.GetInt("flyDeadCount");
        fishDeadCount = PlayerPrefs.GetInt("fishDeadCount");
    }

    //write everything, the eaten counts too
    private void Write() {
        PlayerPrefs.SetString("save", XmlUtility.Obj2XmlStr(save));
        PlayerPrefs.SetString("rewards", XmlUtility.Obj2XmlStr(rewards));
        PlayerPrefs.SetInt("flyDeadCount", flyDeadCount);
        PlayerPrefs.SetInt("fishDeadCount", fishDeadCount);
        PlayerPrefs.Save();
    }

    //the tutorial is done once any level is saved
    public bool checkTutor() {
        return save.Count > 0;
    }

    //a replayed level keeps its best total and stars
    public void SaveToGlobal(LevelProgressToSave progress) {
        LevelProgressToSave old = getProgress(progress.levelId);
        if (old == null) {
            save.Add(progress);
        } else {
            old.total = Mathf.Max(old.total, progress.total);
            old.stars = Mathf.Max(old.stars, progress.stars);
        }
        Write();
    }

    //rewards of a finished level; null when it brought none
    public void PutRewardInGlobal(List<MyReward> newRewards) {
        if (newRewards == null) return;
        foreach (MyReward r in newRewards) {
            int i = rewards.FindIndex(x => x.id == r.id);
            if (i < 0) {
                rewards.Add(r);
            } else if (r.collection) {
                // picked up again: the count grows
                rewards[i].count += r.count;
            } else if (rewards[i].rewardLevel < r.rewardLevel) {
                // only a higher achievement level replaces the one kept
                rewards[i] = r;
            }
        }
        Write();
    }

    private LevelProgressToSave getProgress(int levelId) {
        return save.Find(p => p.isSame(levelId));
    }

    public int getStars(int levelId) {
        LevelProgressToSave p = getProgress(levelId);
        return p != null ? p.stars : 0;
    }

    public float getScore(int levelId) {
        LevelProgressToSave p = getProgress(levelId);
        return p != null ? p.total : 0f;
    }

    //is the reward kept at that level or higher (-1 and 0: kept at all)
    public bool RewardCollected(int collectionId, int collectionLevel) {
        MyReward r = getRewardWithId(collectionId);
        return r != null && r.rewardLevel >= collectionLevel;
    }

    public int GetLevelCount() {
        return save.Count;
    }

    //pickups of the collection items of that group
    public int CheckCountInRewardGroup(int group) {
        int count = 0;
        foreach (MyReward r in rewards) {
            if (r.collection && r.idGroup == group) count += r.count;
        }
        return count;
    }

    public MyReward getRewardWithId(int id) {
        return rewards.Find(r => r.id == id);
    }
}
