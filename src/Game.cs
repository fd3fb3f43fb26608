/*
 * Holds the running level's score, gem count, remaining shots and combo count, and turns gameplay
 * events into points. StartLevel loads the level's shot budget and hooks ShootImpact's combo
 * callbacks, so each combo raises ComboCount, is scored through GiveCombo and shows reward text,
 * while a reset sets the count to zero. AddGem, GiveCombo and GiveForBubble change state and then
 * raise OnUpdate. CalculateResults merges the session into the saved level record by keeping the
 * best score and stars, granting currency for new stars, logging analytics and saving the level
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game class instance holds all running game data.
/// </summary>
public class Game : MonoBehaviour
{
    // Event action fired when game data (score, gems) changes
    public Action OnUpdate = () => { };
    // Event action fired when all required gems are collected
    public Action OnGemsCollected = () => { };

    /// <summary>
    /// Raised only from the RemainShoot setter, and only when the clamped value differs from the
    /// stored one.
    /// </summary>
    public event Action<int> OnRemainShootChange = (a) => { };

    public const int BUBBLE_KILL_POINTS = 10;           // Constant point reward for killing single bubble
    /// <summary>
    /// Highest combo row or drop size read from PointReward; past it, a flat bonus is added for
    /// each extra step.
    /// </summary>
    private const int MAX_REWARD_INDEX = 14;
    private const int BONUS_PER_ADDITIONAL_BUBBLE = 2000;
    private const int DROP_ITEM_COEFF = 1000;

    private int requiredGems;                        // Required gems count to complete level
    private int collectedGems;                       // Gems collected in current level
    private int remainShoot;
    private int score;                                  // Player score
    private int comboCount;

    public int RequiredGems
    {
        get { return requiredGems; }
        set {   requiredGems = value;    }
    }

    public int CollectedGems
    {
        get
        {
            return collectedGems;
        }

        set
        {
            collectedGems = value;
        }
    }
    
    public int RemainShoot
    {
        set
        {
            // Negative input clamps to zero before the comparison, so setting -3 while already at
            // 0 raises no event.
            if (value < 0)
            {
                value = 0;
            }
            if (remainShoot != value)
            {
                OnRemainShootChange(value);
            }
            remainShoot = value;
        }

        get
        {
            return remainShoot;
        }
    }

    public int Score
    {
        get { return score; }
        set { score = value; }
    }

    public int ComboCount
    {
        get { return comboCount; }
        set { comboCount = value; }
    }

    /// <summary>
    /// Starts new game session
    /// </summary>
    public void StartLevel()
    {
        // Writes the backing field and bypasses the setter, so OnRemainShootChange is not raised
        // for the starting budget.
        remainShoot = GlobalData.LoadLevelData().RemainingBubbles;

        // Assignment replaces any earlier handler, so the most recent StartLevel call owns the
        // combo callbacks.
        ShootImpact.OnShootCombo = (BubbleHolder shootBubble, List<BubbleHolder> bubbles) =>
        {
            // Incremented before GiveCombo, which reads row comboCount - 1, so the first combo
            // uses row 0.
            ComboCount++;
            ShowReward(shootBubble, bubbles, GiveCombo());
        };

        ShootImpact.OnResetCombo = () =>
        {
            ComboCount = 0;
        };

    }

    public void AddGem()
    {
        collectedGems++;
        OnUpdate();
        // The check uses >=, so every AddGem call after the target is reached raises
        // OnGemsCollected again.
        if (collectedGems >= requiredGems)
        {
            OnGemsCollected();
        }
    }
    
    /// <summary>
    /// Combo mode reads column 1 of PointReward for the current combo; drop mode reads column 2 at
    /// row size and multiplies it by size. The amount is added to score, OnUpdate is raised and the
    /// amount is returned.
    /// </summary>
    public int GiveCombo(int size = 1, bool drop = false)
    {
        int rv = 0;
        
        if (!drop)
        {
            if (comboCount <= MAX_REWARD_INDEX)
            {
                rv += GlobalData.PointReward[comboCount - 1, 1];
            }
            else
            {
                rv += GlobalData.PointReward[MAX_REWARD_INDEX, 1];
                // With comboCount 17, the result is row 14's combo value plus (17 - 14) * 2000 =
                // 6000.
                rv += (comboCount - MAX_REWARD_INDEX) * BONUS_PER_ADDITIONAL_BUBBLE;
            }
        }
        else if (size <= MAX_REWARD_INDEX)
        {
            rv += GlobalData.PointReward[size, 2] * size;
        }
        else
        {
            rv += GlobalData.PointReward[MAX_REWARD_INDEX, 2] * MAX_REWARD_INDEX;
            // With size 20, the result is PointReward[14, 2] * 14 plus (20 - 14) * 1000 = 6000.
            rv += (size - MAX_REWARD_INDEX) * DROP_ITEM_COEFF;
        }
        score += rv;
        OnUpdate();
        return rv;
    }

    public void GiveForBubble(int points = BUBBLE_KILL_POINTS)
    {
        score += points;
        OnUpdate();
    }
    
    /// <summary>
    /// Calculates game data based on results passed in parameter
    /// </summary>
    /// <returns>Actual result (after Max() with global level data)</returns>
    public LevelData CalculateResults(int[] StarTargets)
    {
        var rv = LevelPrefs.GetLevel(GlobalData.GetCurrentLevel());
        if (!rv.Completed)
        {
            // Runs only while the saved record is not yet completed, which is before Completed is
            // set below.
            GrapPoints.CompleteLevel();
        }

        int oldScore = rv.Score;
        // The saved score only rises, so a worse replay keeps the earlier best.
        if (Score > oldScore)
        {
            rv.Score = Score;
        }
        int resStars = 0;

        // StarTargets needs at least three entries, but only indices 1 and 2 are read, and any
        // lower score still earns one star. For example, targets {_, 1000, 3000} and a score of
        // 2000 give 2 stars.
        if (Score >= StarTargets[2])
        {
            resStars = 3;
        }
        else if (Score >= StarTargets[1])
        {
            resStars = 2;
        }
        else
        {
            resStars = 1;
        }

        int oldStars = rv.Stars;
        if (resStars > rv.Stars)
        {
            rv.Stars = resStars;
            // Only the improvement is credited: going from 1 to 3 stars grants 2.
            CreditsManager.Instance.GiveCurrency("LevelComplete", "Stars", resStars - oldStars);
        }
        int unlockedLevel = 0;
        // When the level's number equals the list count, the unlock target is one past the list;
        // otherwise it is the count itself.
        if (rv.Number == LevelPrefs.LevelList.Count)//If we were in new level
        {
            unlockedLevel = LevelPrefs.LevelList.Count + 1;
        }
        else
        {
            unlockedLevel = LevelPrefs.LevelList.Count;
        }
        // Completed and the unlock flags are set only while unlockedLevel is 250 or less.
        if (unlockedLevel <= 250)
        {
            rv.Completed = true;
            LevelSelectController.NewUnlockedLevel = unlockedLevel;
            LevelSelectController.needUpdateMoveSquirrelIcon = true;
        }
        AnalyticsManager.Instance.LogLevelWin(rv.Number, rv.Stars);
        AnalyticsManager.Instance.LogLevelCompleteScore(rv.Number, rv.Score);

        // Saves after score, stars and the completion flags have been updated.
        LevelPrefs.SaveLevelList();
        return rv;
    }
    
    private void ShowReward(BubbleHolder shootBubble, List<BubbleHolder> bubbles, int combo)
    {
        // Each destroyed bubble shows the fixed per-bubble points, while the combo amount appears
        // only on the shot bubble and only when it is positive.
        bubbles.ForEach((BubbleHolder b) =>
        {
            b.RandomPhrase.PlayPointReward(BUBBLE_KILL_POINTS);
        });
        if (combo > 0)
        {
            shootBubble.RandomPhrase.PlayComboReward(combo);
        }
    }
}
