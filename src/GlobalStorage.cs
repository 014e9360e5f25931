using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's progress kept across scenes and runs: levels, rewards and eaten counts.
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

    public bool checkTutor() {
        return false;
    }

    public void SaveToGlobal(LevelProgressToSave progress) {
    }

    public void PutRewardInGlobal(List<MyReward> rewards) {
    }

    public int getStars(int levelId) {
        return 0;
    }

    public float getScore(int levelId) {
        return 0f;
    }

    public bool RewardCollected(int collectionId, int collectionLevel) {
        return false;
    }

    public int GetLevelCount() {
        return 0;
    }

    public int CheckCountInRewardGroup(int group) {
        return 0;
    }

    public MyReward getRewardWithId(int id) {
        return null;
    }
}
