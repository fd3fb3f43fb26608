using System;
using UnityEngine;

/// <summary>
/// Lives are the store good "live_good", at most maxLives; below that one comes back every
/// restoreMinutes, counted from a saved time so lives also come back while the game is closed.
/// </summary>
public class LifeManager : MonoBehaviour
{
    public static LifeManager instance;

    private const string RESTORE_KEY = "LifeRestoreTime";
    public int maxLives = 5;
    public double restoreMinutes = 30;
    public int livesPrice = 20;
    /// <summary>
    /// Off while unlimited lives run.
    /// </summary>
    public bool isTimerEnabled = true;

    private TimeTrigger trigger;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        trigger = new TimeTrigger(RESTORE_KEY);
        isTimerEnabled = ImmortalLives.Instance.ShouldDie();
    }

    void Update()
    {
        if (!isTimerEnabled)
        {
            if (!ImmortalLives.Instance.ShouldDie())
            {
                return;
            }
            isTimerEnabled = true;
        }
        int lives = getCurrentLife();
        if (lives >= maxLives)
        {
            StopTimer();
            return;
        }
        if (!PlayerPrefs.HasKey(RESTORE_KEY))
        {
            trigger.AddMinutes(restoreMinutes);
            Notify(lives);
            return;
        }
        double late = -trigger.TimeToAction().TotalMinutes;
        if (late < 0)
        {
            return;
        }
        // Catches up every interval that passed while away.
        int restored = Math.Min(1 + (int)(late / restoreMinutes), maxLives - lives);
        trigger.SaveTime(trigger.GetTime().AddMinutes(restoreMinutes * restored));
        AddLife("GamePlay", "Restore", restored);
    }

    public int getCurrentLife()
    {
        return CreditsManager.Instance.Lives;
    }

    /// <summary>
    /// The first shot of a level; free while unlimited lives run.
    /// </summary>
    public void TakeLife(EventLifeTake eventLifeTake)
    {
        if (!ImmortalLives.Instance.ShouldDie() || getCurrentLife() <= 0)
        {
            return;
        }
        TakeLife(1, "GamePlay", eventLifeTake.ToString());
    }

    public void TakeLife(int count, string itemType, string item)
    {
        count = Math.Min(count, getCurrentLife());
        CreditsManager.Instance.TakeLives(itemType, item, count);
        if (PlayerPrefs.HasKey(RESTORE_KEY))
        {
            Notify(getCurrentLife());
        }
    }

    public void AddLife(string itemType, string item, int amount)
    {
        if (amount > 0)
        {
            CreditsManager.Instance.GiveLives(itemType, item, amount);
        }
        if (getCurrentLife() >= maxLives)
        {
            StopTimer();
        }
        else if (PlayerPrefs.HasKey(RESTORE_KEY))
        {
            Notify(getCurrentLife());
        }
    }

    public void GiveOne(string itemType, string item)
    {
        AddLife(itemType, item, 1);
    }

    /// <summary>
    /// Refills the lives for coins.
    /// </summary>
    public bool BuyLives()
    {
        if (CreditsManager.Instance.Coins < livesPrice)
        {
            CreditsManager.OnVirtualPufchaseFail();
            return false;
        }
        CreditsManager.Instance.TakeCurrency("Purchase", "Lives", livesPrice);
        AddLife("Purchase", "Lives", maxLives - getCurrentLife());
        return true;
    }

    /// <summary>
    /// Tells the device when the lives will be full again.
    /// </summary>
    private void Notify(int lives)
    {
        if (!SettingsScript.isNotificationsEnabled)
        {
            return;
        }
        double seconds = trigger.TimeToAction().TotalSeconds + (maxLives - lives - 1) * restoreMinutes * 60;
        NotificationManager.Instance.SendRestoreLifesNotification((long)Math.Max(seconds, 0));
    }

    private void StopTimer()
    {
        if (!PlayerPrefs.HasKey(RESTORE_KEY))
        {
            return;
        }
        PlayerPrefs.DeleteKey(RESTORE_KEY);
        PlayerPrefs.Save();
        NotificationManager.Instance.CancelRestoreLifesNotification();
    }
}
