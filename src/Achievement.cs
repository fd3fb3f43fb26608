/*
 * Holds one milestone's target and reward, which only the constructor sets, plus two flags that
 * AchievementsPrefs sets and then saves by writing back the whole list.
 */
using System;

/// <summary>
/// A star milestone: completed once the player's stars add up to MissionValue; its booster is claimed once.
/// </summary>
[Serializable]
public class Achievement
{
    private int missionValue;
    private PowerType rewardType;
    private int rewardCount;
    private bool claimed;
    /// <summary>
    /// Set through AchievementsPrefs.SetAchievmentNotificationSended, which saves right after.
    /// </summary>
    private bool notificationSended;

    public Achievement(int missionValue, PowerType rewardType, int rewardCount)
    {
        this.missionValue = missionValue;
        this.rewardType = rewardType;
        this.rewardCount = rewardCount;
    }

    public int MissionValue
    {
        get { return missionValue; }
    }

    public PowerType RewardType
    {
        get { return rewardType; }
    }

    public int RewardCount
    {
        get { return rewardCount; }
    }

    public bool IsClaimed
    {
        get { return claimed; }
        set { claimed = value; }
    }

    public bool NotificationSended
    {
        get { return notificationSended; }
        set { notificationSended = value; }
    }

    /// <summary>
    /// Recomputed on each read by summing stars over all levels, so it never goes stale but costs
    /// one pass over LevelPrefs.LevelList per call.
    /// </summary>
    public bool IsCompleted
    {
        get { return AchievementsPrefs.TotalStars() >= missionValue; }
    }
}
