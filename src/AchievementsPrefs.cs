/*
 * Owns the achievement list. The list is loaded lazily from PlayerPrefs under one key, or built
 * fresh from the milestone tables, then kept in a static field. The whole list is written back
 * after every flag change. Stars are counted from LevelPrefs on demand, and a separate key
 * remembers the last target returned by GetClosestAchievmentValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsPrefs : BasePrefs
{
    private const string ACHIEVEMENT_DATA = "AchievementData";
    private const string PREVIOS_VALUE = "PreviosAchievementValue";
    private static List<Achievement> _achievementList;

    /// <summary>
    /// Star milestones in rising order and the booster each one gives.
    /// </summary>
    private static readonly int[] missionStars = { 10, 25, 50, 100, 150, 200, 300, 400, 500, 600, 750 };
    /// <summary>
    /// Rewards cycle through these five, while NewList walks missionStars, so a fresh list holds
    /// eleven entries.
    /// </summary>
    private static readonly PowerType[] rewards = { PowerType.AIM, PowerType.SWAP, PowerType.RAINBOW, PowerType.HAMMER, PowerType.BAG_STONES };

    public static List<Achievement> AchievementList
    {
        get
        {
            if (_achievementList == null)
            {
                // Loaded once per run; a freshly built list is not saved until the first claim or
                // notification flag.
                _achievementList = PlayerPrefs.HasKey(ACHIEVEMENT_DATA) ? Get<List<Achievement>>(ACHIEVEMENT_DATA) : NewList();
            }
            return _achievementList;
        }
    }

    private static List<Achievement> NewList()
    {
        List<Achievement> achievements = new List<Achievement>();
        for (int i = 0; i < missionStars.Length; i++)
        {
            // Index i gets rewards[i % 5] and count 1 + i / 5: i = 0 gives 10 stars and AIM x1; i
            // = 6 gives 300 stars and SWAP x2; i = 10 gives 750 stars and AIM x3.
            achievements.Add(new Achievement(missionStars[i], rewards[i % rewards.Length], 1 + i / rewards.Length));
        }
        return achievements;
    }

    private static void SaveAchievementList()
    {
        Set(ACHIEVEMENT_DATA, AchievementList);
    }

    public static int TotalStars()
    {
        int stars = 0;
        // An empty level list gives 0 stars, so no milestone counts as completed.
        foreach (LevelData level in LevelPrefs.LevelList)
        {
            stars += level.Stars;
        }
        return stars;
    }

    /// <summary>
    /// Completed and not yet claimed: the badge count.
    /// </summary>
    public static int CompletedCount()
    {
        int count = 0;
        foreach (Achievement achievement in AchievementList)
        {
            if (achievement.IsCompleted && !achievement.IsClaimed)
            {
                count++;
            }
        }
        return count;
    }

    public static void SetClaimed(Achievement achievement)
    {
        achievement.IsClaimed = true;
        SaveAchievementList();
    }

    public static bool GetAchievmentNotificationSended(Achievement achievement)
    {
        return achievement.NotificationSended;
    }

    public static void SetAchievmentNotificationSended(Achievement achievement)
    {
        achievement.NotificationSended = true;
        SaveAchievementList();
    }

    /// <summary>
    /// The closest value saved by the last GetClosestAchievmentValue, 0 before the first.
    /// </summary>
    public static int GetPreviosAchivmentValue()
    {
        return Get<int>(PREVIOS_VALUE, 0);
    }

    /// <summary>
    /// The next star target not reached yet (saved as the new previous value); 0 when all are reached.
    /// </summary>
    public static int GetClosestAchievmentValue()
    {
        foreach (Achievement achievement in AchievementList)
        {
            // The list is in rising star order, so the first incomplete entry is the nearest
            // target: with 30 stars this returns 50.
            if (!achievement.IsCompleted)
            {
                // Each call overwrites the previous value, so a caller comparing old and new
                // targets must read GetPreviosAchivmentValue first.
                Set(PREVIOS_VALUE, achievement.MissionValue);
                return achievement.MissionValue;
            }
        }
        // When every target is reached, the saved previous value keeps the last target stored.
        return 0;
    }
}
