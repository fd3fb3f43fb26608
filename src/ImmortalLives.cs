using System;
using UnityEngine;
/// <summary>
/// Provides getter and setter for immortality
/// </summary>
public class ImmortalLives : BasePrefs
{
    private const string DUE_DATE = "immortal_due_date";
    private const string IS_ACTIVATED = "is_activated_immortal";
    private const double DURATION = 8; //hour
    private TimeTrigger trigger = new TimeTrigger(DUE_DATE);
    private static ImmortalLives _instance = null;
    /// <summary>
    /// Milestone levels whose completion grants the bonus, each at most once.
    /// </summary>
    private static readonly int[] levels = { 75, 150, 225, 300 };
    private static Action noOpCallback;
    /// <summary>
    /// Singleton Instance
    /// </summary>
    /// <value>The instance.</value>
    public static ImmortalLives Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ImmortalLives();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Checks the level.
    /// </summary>
    /// <param name="OnActivateImmortal">On activate immortal.</param>
    public void CheckLevel(Action OnActivateImmortal)
    {
        // Index of the last entry in the level list, taken as the current level.
        int level = LevelPrefs.LevelList.Count - 1;
        // IS_ACTIVATED holds the milestone that last granted the bonus, so the same level never
        // grants it twice.
        if(IsActivated(level))
        {
            return;
        }
        foreach (int i in levels)
        {
            if (level == i)
            {
                LevelData lvl = LevelPrefs.GetLevel (i);
                if (lvl.Completed) //Immortal will be reanimated one time !
                {
                    Set(IS_ACTIVATED, i);
                    this.StartTimer(OnActivateImmortal, DURATION);
                }
            }
        }
    }
    /// <summary>
    /// Starts from notification.
    /// </summary>
    /// <param name="duration">Duration.</param>
    public void StartFromNotification(double duration)
    {
        if (trigger.HasTimer())
        {
            // An active bonus is extended from its due date rather than restarted.
            DateTime newTime = trigger.GetTime().AddHours(duration);
            trigger.SaveTime(newTime);
        } else {
            if (noOpCallback == null)
            {
                // StartTimer calls its callback unconditionally, so a cached no-op stands in when
                // no callback is needed.
                noOpCallback = () => { };
            }
            StartTimer(noOpCallback, duration);
        }
    }
    /// <summary>
    /// Starts the timer.
    /// </summary>
    /// <param name="OnActivateImmortal">On activate immortal.</param>
    /// <param name="duration">Duration.</param>
    public void StartTimer(Action OnActivateImmortal, double duration)
    {
        trigger.AddHours(duration);
        int lifeLeft = LifeManager.instance.getCurrentLife();
        // Tops lives up to five: with 2 left, 3 are added.
        LifeManager.instance.AddLife("GamePlay", "ImmortalLives", 5 - lifeLeft);
        // Life regeneration is switched off while the bonus runs.
        LifeManager.instance.isTimerEnabled = false;
        OnActivateImmortal();
    }
    /// <summary>
    /// Shoulds the die.
    /// </summary>
    /// <returns><c>true</c>, if die was shoulded, <c>false</c> otherwise.</returns>
    public bool ShouldDie()
    {
        var res = trigger.HasTimer();
        if(!res)
        {
            PlayerPrefs.DeleteKey(DUE_DATE);
        }
        return !res;
    }
    /// <summary>
    /// Datetimes for immortal.
    /// </summary>
    /// <returns>The for immortal.</returns>
    public string DateTimeForImmortal()
    {
        DateTime dueDate = trigger.GetTime();
        DateTime now = DateTime.Now;
        TimeSpan t = dueDate - now;
        // Days are not shown: 1 day 2 hours left reads 02:00:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
    }
    /// <summary>
    /// Determines whether this instance is activated .
    /// </summary>
    /// <returns><c>true</c> if this instance is activated; otherwise, <c>false</c>.</returns>
    /// <param name="levelNumber">Level number.</param>
    public bool IsActivated(int levelNumber)
    {
        // Stored default 0 means no milestone has granted the bonus yet.
        return Get<int>(IS_ACTIVATED, 0) == levelNumber;
    }
}
