/*
 * Holds the unlocked levels as a static cached list loaded from the 'LevelData' key, starting with
 * level 1 when nothing is stored. NextLvlInit appends the next level when gate progress allows it,
 * then saves. Because unlockLevels is true, a debug build instead gets 250 completed levels and
 * never saves, so debug play leaves stored progress unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPrefs : BasePrefs
{
    private static List<LevelData> _levelList = new List<LevelData>();
    private static readonly bool unlockLevels = true;
    
    public static List<LevelData> LevelList
    {
        get
        {
            // An empty cache triggers a reload on each access.
            if (_levelList.Count == 0)
            {
                _levelList = GetLevelList();
            }
            return _levelList;
        }
    }

    
    public static void SaveLevelList()
    {
        // Skipped in debug builds so the generated 250 unlocked levels are not written over stored
        // progress.
        if (Debug.isDebugBuild && unlockLevels)
        {
            return;
        }
        Set("LevelData", LevelList);
    }

    public static LevelData GetLevel(int levelNumber)
    {
        foreach (LevelData level in LevelList)
        {
            if (level.Number == levelNumber)
            {
                return level;
            }
        }

        return null;
    }

    public static LevelData CurrentLevel()
    {
        return GetLevel(GlobalData.GetCurrentLevel());
    }

    public static bool IsLevelCompleted(int levelNumber)
    {
        foreach (LevelData level in LevelList)
        {
            if (level.Number == levelNumber && level.Completed)
            {
                return true;
            }
        }
        return false;
    }

    public static void NextLvlInit()
    {
        // Assumes the list holds levels 1 to Count in order, so Count is the highest unlocked
        // level and Count + 1 is the next.
        int nextLevel = LevelList.Count + 1;
        int currentLevel = LevelList.Count;

        GateData currentGate = GatePrefs.GetCurrentByLevelNumber(currentLevel);
        GateData nextGate = GatePrefs.GetCurrentByLevelNumber(nextLevel);

        // 250 is the last level; once 250 are unlocked nothing is added, but the list is still
        // saved.
        if (nextLevel <= 250)
        {
            // Inside the same gate it unlocks freely; crossing into a new gate needs the current
            // gate's State to be GatesScript.COMPLETED.
            if (currentGate == nextGate)
            {
                // Gates are compared by reference, which works because both come from the same
                // cached GateList.
                if (IsLevelNew(nextLevel))
                {
                    LevelList.Add(new LevelData(nextLevel, false, 0, 0));
                }
            }
            else if (currentGate.State == GatesScript.COMPLETED)
            {
                // For example, with 25 levels unlocked and gate 1 ending at level 25, level 26
                // falls in gate 2, so it is added only once gate 1 is COMPLETED.
                if (IsLevelNew(nextLevel))
                {
                    LevelList.Add(new LevelData(nextLevel, false, 0, 0));
                }
            }
        }

        SaveLevelList();
    }

    private static List<LevelData> GetLevelList()
    {
        if (Debug.isDebugBuild && unlockLevels)
        {
            List<LevelData> levels = new List<LevelData>();
            for (int i = 0; i < 250; i++)
            {
                levels.Add(new LevelData(i + 1, true, 0, 0));
            }
            return levels;
        }

        if (!PlayerPrefs.HasKey("LevelData"))
        {
            // On first run the cache is seeded with level 1, unlocked but not completed, and it is
            // stored on the next save.
            _levelList.Add(FirstLevel());
            return _levelList;
        }
        else
        {
            return Get<List<LevelData>>("LevelData");
        }
    }

    private static LevelData FirstLevel()
    {
        return new LevelData(1, false, 0, 0);
    }

    private static bool IsLevelNew(int levelNumber)
    {
        foreach (LevelData level in LevelList)
        {
            if (level.Number == levelNumber)
            {
                return false;
            }
        }
        return true;
    }
} 
