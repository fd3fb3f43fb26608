/// <summary>
/// Data shared across scenes: the level being played and the point reward table.
/// </summary>
public static class GlobalData
{
    private static int currentLevel;
    private static int[,] pointReward;

    /// <summary>
    /// Rows by combo count or drop size; column 1 the combo reward, column 2 the per-bubble drop reward.
    /// </summary>
    public static int[,] PointReward
    {
        get
        {
            if (pointReward == null)
            {
                pointReward = MyUtilities.ParseFile("PointReward", 3);
            }
            return pointReward;
        }
    }

    /// <summary>
    /// Until the map picks one, the last unlocked level.
    /// </summary>
    public static int GetCurrentLevel()
    {
        if (currentLevel > 0)
        {
            return currentLevel;
        }
        return LevelPrefs.LevelList[LevelPrefs.LevelList.Count - 1].Number;
    }

    public static void SetCurrentLevel(int level)
    {
        currentLevel = level;
    }

    public static LevelEntity LoadLevelData()
    {
        return LevelEntity.LoadLevel(GetCurrentLevel());
    }
}
