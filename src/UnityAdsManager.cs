/*
 * Shows rewarded Unity Ads videos and pays 2 coins when one is watched to the end, counting
 * watches in PromptDialogPrefs so they can be limited. A completed view also runs onFinishAds.
 * After any result it closes the dialog set in the inspector, if one is set.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    [SerializeField] private TPDialog dialogForClose;
    public Action onFinishAds;

    public void ShowRewardedAd()
    {
        // If no video is ready nothing happens: no callback runs and the dialog stays open.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                CreditsManager.Instance.GiveCurrency("Gift", "UnityAds", 2);
                PromptDialogPrefs.WatchVideoCounter++;

                AnalyticsManager.Instance.LogScreen("UNITY_ADS");

                // VideoWatched is called only on the first completed view counted since the last
                // reset.
                if (PromptDialogPrefs.WatchVideoCounter == 1)
                {
                    PromptDialogPrefs.VideoWatched();
                }

                if (onFinishAds != null)
                {
                    onFinishAds();
                }

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        TryCloseDialog();
    }

    public static bool IsVideoLimit()
    {
        // Resets the count once GetWatchVideoMinutes reaches 59. Otherwise the limit is reached
        // after 2 views, so AdsIsReady returns false from then until the reset.
        if (PromptDialogPrefs.GetWatchVideoMinutes() >= 59)
        {
            PromptDialogPrefs.WatchVideoCounter = 0;
        }
        return PromptDialogPrefs.WatchVideoCounter >= 2;
    }

    public static bool AdsIsReady()
    {
        return Advertisement.IsReady("rewardedVideo") && !IsVideoLimit();
    }

    public void TryCloseDialog()
    {
        if (dialogForClose)
        {
            dialogForClose.CloseDialog();
        }
    }
}
