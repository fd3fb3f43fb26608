/*
 * Sends game events to GameAnalytics as design, progression, business and resource events,
 * building each event id from fixed text plus the caller's values. One instance is kept across
 * scenes and reached through Instance. The store code calls it to report currency and item flows,
 * using GetGoodNameById to turn store item ids into readable resource names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsManager : MonoBehaviour
{
    public static class Category
    {
        public const string GamePlay = "GamePlay";
    }

    public static AnalyticsManager Instance { get; private set; }

    void Awake()
    {
        // A newer copy wins: the previous instance's whole GameObject is destroyed before this one
        // takes the slot.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogScreen(string screenName)
    {
        GameAnalytics.NewDesignEvent("Screen:" + screenName);
    }

    public void LogLevelStart(int levelNumber)
    {
        // The progression id is "Level " plus the number, so level 3 gives "Level 3". Start and
        // fail send 0 as the score; only a win sends a score, its star count.
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart,
            "Level " + levelNumber, 0);
    }


    public void LogLevelFail(int levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusFail,
            "Level " + levelNumber, 0);
    }

    public void LogLevelWin(int levelNumber, int stars)
    {
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete,
            "Level " + levelNumber, stars);
    }

    public void LogCurrentLives(int amount)
    {
        GameAnalytics.NewDesignEvent("CurrentLives", amount);
    }

    public void LogPowerup(string powerUpId)
    {
        GameAnalytics.NewDesignEvent("Powerup used: " + GetGoodNameById(powerUpId));
    }

    public void LogRemainedShots(int level, float count)
    {
        GameAnalytics.NewDesignEvent("Remained Shots: Level Completed: Level " + level, count);
    }

    public void LogRemainedStones(int level, float count)
    {
        GameAnalytics.NewDesignEvent("Remained Stones: Level Failed: Level " + level, count);
    }
    
    public void LogLevelCompleteScore(int level, float score)
    {
        GameAnalytics.NewDesignEvent("Score: Level " + level, score);
    }

    public void LogSocial(string socialNetwork, string actionType, int value = 1)
    {
        // Builds ids of the form Social:{network}:{action}, with a value of 1 unless one is
        // passed.
        GameAnalytics.NewDesignEvent(String.Format("Social:{0}:{1}", socialNetwork, actionType),value);
    }

    public void LogTranscation (string productId, double price)
    {
        // The dollar price is sent as whole cents, and Convert.ToInt32 rounds to the nearest
        // integer, so 0.99 becomes 99 even if the product is not exact.
        GameAnalytics.NewBusinessEvent("USD", Convert.ToInt32(price*100), "Coins", productId, "Store");
    }

    public void LogTakeResource (string itemType, string itemId, string currency, int amount)
    {
        // Sink marks the amount as spent; LogGiveResource below uses Source for amounts gained.
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink,
            currency, amount, itemType, itemId);
    }
    public void LogGiveResource (string itemType, string itemId, string currency, int amount)
    {
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,
            currency, amount, itemType, itemId);
    }

    /// <summary>
    /// Maps lowercase fragments of store item ids to the resource names used in analytics events.
    /// </summary>
    private static Dictionary<string, string> ANALYTICS_RESOURCES = new Dictionary<string, string>()
    {
        {"live", "Lives"},
        {"red", "RedGod"},
        {"yellow", "YellowGod"},
        {"green", "GreenGod"},
        {"blue", "BlueGod"},
        {"hammer", "Hammer"},
        {"swap", "ExtraSwap"},
        {"stones", "ExtraStones"},
        {"rainbow", "Rainbow"},
        {"aim", "SuperAim"},
    };

    public string GetGoodNameById(string itemId)
    {
        // Matches by substring on the lowercased id and returns the first key found in enumeration
        // order, so "Super_Aim" contains "aim" and gives "SuperAim". An id that contains no
        // fragment gives null.
        foreach (var key in ANALYTICS_RESOURCES.Keys)
        {
            if (itemId.ToLower().Contains(key))
            {
                return ANALYTICS_RESOURCES[key];
            }
        }
        return null;
    }
    
    
}
