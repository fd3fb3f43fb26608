/*
 * Keeps prompt timing and counters in PlayerPrefs. A first-launch time stored through a
 * TimeTrigger yields the day count that drives discount unlocking, and a second trigger records
 * when a video was last watched. The int counters return 0 when their key is absent, and their
 * setters save at once.
 */
using UnityEngine;
using System;


public class PromptDialogPrefs : BasePrefs {

    const string DAY_STATUS_TO_SHOW_WINDOWS = "DAY_STATUS_TO_SHOW_WINDOWS";
    /// <summary>
    /// PlayerPrefs.HasKey on this same key is used below as the sign that CheckDay has stored a
    /// time.
    /// </summary>
    static TimeTrigger trigger = new TimeTrigger(DAY_STATUS_TO_SHOW_WINDOWS);

    const string HOURS_TO_VIDEO = "HOURS_TO_VIDEO";
    static TimeTrigger triggerWatchVideo = new TimeTrigger(HOURS_TO_VIDEO);

    /// <summary>
    /// True only after that many full days since first launch and while that discount's window has time
    /// left.
    /// </summary>
    public static bool IsDiscountPeriod(int days)
    {
        if(PlayerPrefs.HasKey(DAY_STATUS_TO_SHOW_WINDOWS))
        {
            TimeSpan timeSpan = trigger.TimeToRespawn();
            // GetDiscountTime returns a value here because the same key check just passed.
            return timeSpan.Days >= days && GetDiscountTime(days).Value.TotalSeconds > 0;
        }
        return false;
    }

    /// <summary>
    /// Only the first call stores a time; later calls keep the original launch time.
    /// </summary>
    public static void CheckDay()
    {
        if (!PlayerPrefs.HasKey(DAY_STATUS_TO_SHOW_WINDOWS))
        {
            trigger.SaveTime(DateTime.Now);
        }
    }

    /// <summary>
    /// The cast truncates, so 2.9 elapsed days count as 2.
    /// </summary>
    public static int GetDays()
    {
        return (int)trigger.TimeToRespawn().TotalDays;
    }

    public static TimeSpan? GetDiscountTime(int days)
    {
        if (PlayerPrefs.HasKey(DAY_STATUS_TO_SHOW_WINDOWS))
        {
            // The constructor adds 24 hours to the day count, so days 2 gives 3 days before
            // TimeToAction is added.
            return new TimeSpan(days,24,0,0) + trigger.TimeToAction();
        }
        
        return null;
        
    }

    public static void VideoWatched()
    {
        triggerWatchVideo.SaveTime(DateTime.Now);
    }

    public static int GetWatchVideoMinutes()
    {
        if (PlayerPrefs.HasKey(HOURS_TO_VIDEO))
        {
            return (int)triggerWatchVideo.TimeToRespawn().TotalMinutes;
        }
        // Without a recorded video, 60 minutes are reported.
        return 60;
    }

    public static int WatchVideoCounter
    {
        set { 
			PlayerPrefs.SetInt("WatchVideoCounter", value);
			PlayerPrefs.Save();
        }
        
        get {
            if (PlayerPrefs.HasKey("WatchVideoCounter"))
            {
                return PlayerPrefs.GetInt("WatchVideoCounter");
            }
            return 0;
        }
    }

    public static int Discount30timerStarted
    {
        set {
			PlayerPrefs.SetInt("discount30timerStarted", value);
			PlayerPrefs.Save();
        }

        get {
            if (PlayerPrefs.HasKey("discount30timerStarted"))
            {
                return PlayerPrefs.GetInt("discount30timerStarted");
            }
            return 0;
        }
    }

    public static int Discount40timerStarted
    {
        set {
			PlayerPrefs.SetInt("discount40timerStarted", value);
			PlayerPrefs.Save();
        }

        get {
            if (PlayerPrefs.HasKey("discount40timerStarted"))
            {
                return PlayerPrefs.GetInt("discount40timerStarted");
            }
            return 0;
        }
    }

    /// <summary>
    /// The key here starts with a capital letter unlike the 30 and 40 keys; stored values are only
    /// found under the exact string.
    /// </summary>
    public static int Discount50timerStarted
    {
        set {
			PlayerPrefs.SetInt("Discount50timerStarted", value);
			PlayerPrefs.Save();
        }

        get {
            if (PlayerPrefs.HasKey("Discount50timerStarted"))
            {
                return PlayerPrefs.GetInt("Discount50timerStarted");
            }
            return 0;
        }
    }

}
