using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the level list, marks levels complete from saved progress and opens the levels they
/// unlock. Stlevels gives static access to their states.
/// </summary>
public class Levels : MonoBehaviour {

    public Level[] levels;
    public static Level[] Stlevels;

    public static levelState GetState(int id)
    {
        // Works only after Start has set Stlevels; an id not in the array reads as close.
        foreach(Level level in Stlevels)
        {
            if (level.id == id)
            {
                return level.state;
            }
        }

        return levelState.close;
    }

    // Use this for initialization
    void Start () {
        // Both fields refer to the same array, so later state changes are visible through Stlevels
        // too.
        checkLevels();
        Stlevels = levels;
	}

    //open and colose levels
    void checkLevels()
    {
        // With no saved progress, states stay as set in the inspector.
        List<LevelProgressToSave> levelsProgress = GlobalStorage.Init.save;

        if (levelsProgress != null)
        {
            //if level have same complete save - that level start complere
            for (int i = 0; i < levels.Length; i++)
            {
                foreach(LevelProgressToSave progress in levelsProgress)
                {
                    if (progress.isSame(levels[i].id))
                    {
                        levels[i].state = levelState.complete;
                    }
                }
            }

            //if same leve in completed - open nect level
            for (int i = 0; i < levels.Length; i++)
            {
                // Opening runs in a second pass after every saved level is marked complete, so a
                // level that is both unlocked and completed stays complete.
                if (levels[i].state == levelState.complete)
                    levels[i].OpenIfNotComplete(levels);
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

    //state of level
    public enum levelState
    {
        open, complete, close
    }

    //level class
    [System.Serializable]
    public class Level
    {
        //level id
        public int id;
        //wich one level it will open
        public int levelIdThaIWillOpen;
        //level state
        public levelState state;

        //is it the same level
        public bool isSame(Level level)
        {
            if (this.id == level.id && this.levelIdThaIWillOpen == level.levelIdThaIWillOpen)
            {
                return true;
            }
            return false;
        }

        //if level is saved open levels what this level open
        public void OpenIfNotComplete(Level[] levels)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                // Only closed levels are opened; a completed target is never set back to open.
                if (levels[i].id == levelIdThaIWillOpen && levels[i].state == levelState.close)
                {
                    levels[i].state = levelState.open;
                }
            }
        }
    }
}
