/*
 * Shows the milestone at position index in AchievementsPrefs.AchievementList and lets the player
 * claim it. OnEnable refreshes the row. A successful claim marks the milestone claimed and saved,
 * grants the booster, plays a sound, refreshes the row and fires OnUpdateCountAchievement so
 * listeners can recount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the achievements dialog: progress to its star target and the claim button.
/// </summary>
public class AchievementsItemScript : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty lambda, so invoking it needs no null check.
    /// </summary>
    public static Action OnUpdateCountAchievement = () => { };

    public int index;
    public Text missionText;
    public Text progressText;
    public Button claimButton;
    public GameObject claimedMark;

    void OnEnable()
    {
        UpdateView();
    }

    void UpdateView()
    {
        Achievement achievement = AchievementsPrefs.AchievementList[index];
        missionText.text = "COLLECT " + achievement.MissionValue + " STARS";
        // Progress is capped at the target: 37 stars against a target of 25 shows 25/25.
        progressText.text = Mathf.Min(AchievementsPrefs.TotalStars(), achievement.MissionValue) + "/" + achievement.MissionValue;
        claimButton.interactable = achievement.IsCompleted && !achievement.IsClaimed;
        claimedMark.SetActive(achievement.IsClaimed);
    }

    public void _Claim()
    {
        Achievement achievement = AchievementsPrefs.AchievementList[index];
        // Repeats the button's interactable rule, so a stray call cannot claim twice or claim
        // early.
        if (!achievement.IsCompleted || achievement.IsClaimed)
        {
            return;
        }
        AchievementsPrefs.SetClaimed(achievement);
        CreditsManager.Instance.GivePowerUp("Gift", "Achievement", Power.Get(achievement.RewardType), achievement.RewardCount);
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxPurchaseAndRewardClaimed);
        UpdateView();
        OnUpdateCountAchievement();
    }
}
