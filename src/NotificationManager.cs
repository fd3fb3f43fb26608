/*
 * Schedules and cancels Android local notifications through static calls on a Java class, and
 * picks the screen the game opens on after a launch from a notification. One persistent instance
 * is set up in Awake. Awake subscribes to the settings change event and runs RunNotifications,
 * which schedules each notification group under a fixed id from NotificationType. When the setting
 * changes, the handler either reruns that method or cancels every known id in
 * StopAllNotifications. A launch from a notification goes through StartFromNotification, which
 * parses the id string and stores the notification kind in the static activeNotification;
 * StartScreen later reads it to choose the level or main screen.
 */
using System;
using UnityEngine;

/// <summary>
/// Контроллер нотификаций.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene changes and instances; StartFromNotification writes it and
    /// StartScreen reads it.
    /// </summary>
    public static NotificationType activeNotification;
    #region Messages
    //Звук нотификации.
    private const string SOUND = "dwarf";
    //Текст.
    private const string GOOGLEPLAY_URL = "http://play.google.com/store/apps/details?id=evvodor.treasurepop";
    private const string ACTIVITY24_TITTLE = "Ready to Pop treasures?";
    private const string ACTIVITY24_DESCRIPTION = "Help Dwarf to collect his treasures!";
    private const string INVITE30_FRIENDS_TITTLE = "Invite 30 friends and get power-up";
    private const string INVITE30_FRIENDS_DESCRIPTION = " Invite 30 friends and get a power-up. Do it each 3 days!";
    private const string INVITE50_FRIENDS_TITTLE = "Invite 50 friends and get power-up";
    private const string INVITE50_FRIENDS_DESCRIPTION = " Invite 50 friends and get a power-up. Do it each 3 days!";
    private const string RATETHEGAME_TITTLE = "Give us 5 stars";
    private const string RATETHEGAME_DESCRIPTION = "Make grumpy Dwarf to smile, give him 5 stars!";
    private const string RESTORE_LIVES_TITTLE = "Your Lives are Restored";
    private const string RESTORE_LIVES_DESCRIPTION = "Your lives are full! You can play again.";
    private const string NEW_LEVEL_TITTLE = "We have 25 new levels for you!";
    private const string NEW_LEVEL_DESCRIPTION = "There are 25 new terrific levels to play!";
    private const string CLOSEST_ACHIEVEMENT_TITTLE = "You can claim your reward soon!";
    private const string COMPLETED_ACHIEVEMENT_TITTLE = "You have completed an achievement!";
    private const string COMPLETED_ACHIEVEMENT_DESCRIPTION = "You can claim your reward!";
    private const string DAILY_VIDIO_TITTLE = "Time to earn coins";
    private const string DAILY_VIDIO_DESCRIPTION = "Don`t forget to watch a video and earn golden coins for that.";
    private const string INACTIVITY_TITTLE = "Time to Pop treasures";
    private const string INACTIVITY_DESCRIPTION = "Help Dwarf to collect his treasures!";
    private const string GATE_OPENED_TITLE = "Gates are opened";
    private const string GATE_OPENED_DESCRIPTION = "Now you can play next levels!";
    private const string SALE_12HOURS_TITLE = "SALE ENDS IN 12 HOURS!";
    /// <summary>
    /// The {0} placeholder is filled by string.Format in Sales12Notification, e.g. a discount of 40
    /// gives "Play now and get your 40% discount. ".
    /// </summary>
    private const string SALE_12HOURS_DESCRIPTION = "Play now and get your {0}% discount. ";
    private const string DISCOUNT_2DAYS_TITTKE = "SUPER SALE! 30% OFF!";
    private const string DISCOUNT_2DAYS_DESCRIPTION = "30% OFF JUST TODAY + 2H UNLIMITED LIVES";
    private const string DISCOUNT_5DAYS_TITTKE = "SUPER SALE! 40% OFF!";
    private const string DISCOUNT_5DAYS_DESCRIPTION = "40% OFF JUST TODAY + 8H UNLIMITED LIVES";
    private const string DISCOUNT_7DAYS_TITTKE = "SUPER SALE! 50% OFF!";
    private const string DISCOUNT_7DAYS_DESCRIPTION = "50% OFF JUST TODAY + 24H UNLIMITED LIVES";
    private const string ACHIEVEMENT_TITLE = "CLAIM YOUR FREE BOOSTER";
    private const string ACHIEVEMENT_DESCRIPTION = "You have unlocked an achievement";
    #endregion

    #region Constant parametres
    //Секунды для вычисления задержки нотификаций.
    private const long HOURS21 = 21 * 3600;
    /// <summary>
    /// All delays here are in seconds and the senders multiply them by 1000: DAY is 86400, DAYS2
    /// 172800, DAYS3 259200, WEEK 604800, QuartDelay 900 and HOURS21 75600.
    /// </summary>
    private const long DAY = 24 * 60 * 60;
    private const long DAYS2 = 48 * 60 * 60;
    private const long DAYS3 = 72 * 60 * 60;
    private const long WEEK = 168 * 60 * 60;
    private const long QuartDelay = 15 * 60;
    #endregion

    /// <summary>
    /// Filled only by ParseNotificationId from the second comma-separated field; a non-empty value
    /// makes StartScreen return the level screen whatever the notification type.
    /// </summary>
    public string target;
    /// <summary>
    /// Filled only by ParseNotificationId from the third field; it keeps its previous value when
    /// that field is missing or "null".
    /// </summary>
    public int unlimLivesHours;
    /// <summary>
    /// Holds the id from the most recently parsed notification string; StartFromNotification reads
    /// it right after parsing.
    /// </summary>
    private int notificationId;

    /// <summary>
    /// Both names are passed to AndroidJavaClass or to the Java side as plain strings; unityClass
    /// goes where the url overloads pass a url instead.
    /// </summary>
    static string fullClassName = "evvodor.android.UnityNotificationManager";
    static string unityClass = "evvodor.android.MainActivity";

    public static NotificationManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the same delegate instance; a new lambda there
    /// would not match and would not be removed.
    /// </summary>
    private Action onNotificationsSet;

    void Awake()
    {
        // Destroying the previous instance's object also runs its OnDestroy, which removes its
        // handler, so only this instance reacts to later settings changes.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);//уничтожаем object с предыдущего level
            Instance = null;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
	    // Assigns the handler to the field and subscribes it in one expression.
	    SettingsScript.onNotificationsSet += onNotificationsSet = () =>
	    {
	        if (SettingsScript.isNotificationsEnabled) {
	            RunNotifications();
	        } else {
	            StopAllNotifications();
	        }
	    };
        // Runs on every Awake of a new instance, so each scene that creates one reschedules the
        // full set of notifications.
        RunNotifications();
    }

    void OnDestroy()
    {
        SettingsScript.onNotificationsSet -= onNotificationsSet;
    }

    #region Restore lifes
    public void SendRestoreLifesNotification(long time)
    {
        // Cancelling first makes a new call replace any pending restore-lives alarm instead of
        // adding a second one under the same id.
        CancelNotification((int)NotificationType.RestoreLifes);
        SendNotification((int)NotificationType.RestoreLifes, time,
            RESTORE_LIVES_TITTLE,
            RESTORE_LIVES_DESCRIPTION,
            Color.white, SOUND, true, true);
    }

    public void CancelRestoreLifesNotification()
    {
        CancelNotification((int)NotificationType.RestoreLifes);
    }
    #endregion

    #region Gates opened
    public void GateOpenedNotification()
    {
        // Unlike the restore-lives path, this checks the global switch itself; it fires after a
        // day and then repeats daily.
        if (SettingsScript.isNotificationsEnabled) {
            SendRepeatingNotification((int)NotificationType.GatesOpened, DAY, DAY,
                GATE_OPENED_TITLE,
                GATE_OPENED_DESCRIPTION,
                new Color32(255, 68, 68, 255), SOUND, true, true);
        }
    }

    public void CancelGateOpenedNotification()
    {
        CancelNotification((int) NotificationType.GatesOpened);
    }
    #endregion

    #region Achievement notification
    /// <summary>
    /// Запустить нотификации для достижений
    /// </summary>
    public void RunAchievementNotifications()
    {
        if (SettingsScript.isNotificationsEnabled) {
            foreach (Achievement achievement in AchievementsPrefs.AchievementList)
            {
                // The sent flag is written before scheduling, so a completed achievement is
                // scheduled only once, however many times this runs.
                if (achievement.IsCompleted && !AchievementsPrefs.GetAchievmentNotificationSended(achievement))
                {
                    AchievementsPrefs.SetAchievmentNotificationSended(achievement);
                    // Achievement ids are offset by 1000 plus the mission value, e.g. value 5
                    // gives id 1005; StartFromNotification treats ids above 1000 as achievements
                    // and StopAllNotifications cancels the same range. The delay is 10 seconds.
                    SendNotification(1000 + achievement.MissionValue, 10,
                        ACHIEVEMENT_TITLE,
                        ACHIEVEMENT_DESCRIPTION,
                        Color.white, SOUND, true, true);
                }
            }
        }
    }
    /// <summary>
    /// Отправить нотификацию о приближающемся достижении
    /// </summary>
    public void ClosestAchievementNotification()
    {
        var previous = AchievementsPrefs.GetPreviosAchivmentValue();
        var current = AchievementsPrefs.GetClosestAchievmentValue();
        // Reschedules only when the closest target has grown past the previous one; the message
        // embeds it, e.g. "Collect 30 stars and get a reward!", and it repeats weekly.
        if (current > previous && SettingsScript.isNotificationsEnabled)
        {
            CancelNotification((int) NotificationType.StarAchievement);
            SendRepeatingNotification((int)NotificationType.StarAchievement, WEEK, WEEK,
            CLOSEST_ACHIEVEMENT_TITTLE,
            "Collect " + current + " stars and get a reward!",
            new Color32(255, 68, 68, 255), SOUND, true, true);
        }
    }
    #endregion

    #region Discounts notification
    public void Sales12Notification(NotificationType type, int seconds, int discount)
    {

        // seconds comes from the caller. StartDiscountNotifications passes 216000, 475200 and
        // 648000, which are 60, 132 and 180 hours, each 12 hours after the matching 2, 5 or 7 day
        // discount.
        SendNotification((int) type, seconds,
            SALE_12HOURS_TITLE, string.Format(SALE_12HOURS_DESCRIPTION, discount),
            Color.white, SOUND, true, true);
    }
    public void Discount2DaysNotification()
    {
        SendNotification((int)NotificationType.Sales2Days, DAYS2,
            DISCOUNT_2DAYS_TITTKE,
            DISCOUNT_2DAYS_DESCRIPTION,
            Color.white, SOUND, true, true);
    }
    public void Discount5DaysNotification()
    {
        // 5 * DAY is 432000 seconds.
        SendNotification((int)NotificationType.Sales5Days, 5 * DAY,
    DISCOUNT_5DAYS_TITTKE,
    DISCOUNT_5DAYS_DESCRIPTION,
    Color.white, SOUND, true, true);
    }
    public void Discount7DaysNotification()
    {
        SendNotification((int)NotificationType.Sales7Days, WEEK,
            DISCOUNT_7DAYS_TITTKE,
            DISCOUNT_7DAYS_DESCRIPTION,
            Color.white, SOUND, true, true);
    }
    #endregion

    public void StartFromNotification(string id)
    {
        // Sets notificationId and possibly target and unlimLivesHours before they are read below.
        ParseNotificationId(id);
        // Any id above 1000 comes from the achievement scheme, so all such launches map to the
        // single StarAchievement kind; other ids are cast straight to NotificationType.
        if (notificationId > 1000) //Запущено достижениями
        {
            activeNotification = NotificationType.StarAchievement;
        }
        else
        {
            activeNotification = (NotificationType)notificationId;
        }
        // The dialog manager is notified only while the scene with build index 2 is loaded;
        // otherwise activeNotification waits for StartScreen.
        if (Application.loadedLevel == 2)
        {
            PromptDialogManager pdm = FindObjectOfType<PromptDialogManager>();
            if (pdm != null)
                pdm.ProcesedNotification();
        }
    }

    private void ParseNotificationId(string id)
    {
        char[] delimiterChars = { ',' };
        string[] parts = id.Split(delimiterChars);
        // Int32.Parse throws on an empty or non-numeric first field. For example, "1005,null,8"
        // gives id 1005, leaves target unchanged and sets unlimLivesHours to 8.
        notificationId = Int32.Parse(parts[0]);
        if (parts.Length > 1 && !parts[1].Equals("null"))
        {
            target = parts[1];
        }
        if (parts.Length > 2 && !parts[2].Equals("null"))
        {
            unlimLivesHours = Int32.Parse(parts[2]);
        }
    }

    /// <summary>
    /// Отравка нотификации.
    /// </summary>
	public void SendNotification(int id, long delay, string title, string message, Color32 bgColor, string sound = "default", bool vibrate = true, bool lights = true)
	{
        // The color is replaced here, so the packed value sent below is 0 for every caller.
        bgColor = new Color32(0, 0, 0, 128);
        string smallIcon = "ic_launcher";
        string largeIcon = "ic_launcher";
    	AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
		if (null != notification)
		{
            // Delay goes to Java in milliseconds, e.g. DAY becomes 86400000. Message is passed
            // twice, and booleans travel as 1 or 0. The color is packed as red*65536 + green*256 +
            // blue, dropping alpha.
            notification.CallStatic("SetNotification", id, unityClass, delay * 1000, title, message, message, sound, (vibrate ? 1 : 0), (lights ? 1 : 0), smallIcon, largeIcon, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
            notification.Dispose();
        }
    }
    /// <summary>
    /// Отравка нотификации.
    /// </summary>
    public void SendNotification(int id, long delay, String url, string title, string message, Color32 bgColor, string sound = "default", bool vibrate = true, bool lights = true)
    {
        bgColor = new Color32(0, 0, 0, 128);
        string smallIcon = "ic_launcher";
        string largeIcon = "ic_launcher";
        AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
        if (null != notification)
        {
            // Same call as the other overload, except the url string takes the place of
            // unityClass.
            notification.CallStatic("SetNotification", id, url, delay * 1000, title, message, message, sound, (vibrate ? 1 : 0), (lights ? 1 : 0), smallIcon, largeIcon, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
            notification.Dispose();
        }
    }
    /// <summary>
    /// Отравка нотификации
    /// </summary>
	public void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, string sound = "default", bool vibrate = true, bool lights = true)
	{
        bgColor = new Color32(0, 0, 0, 128);
        string smallIcon = "ic_launcher";
        string largeIcon = "ic_launcher";
    	AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
		if (null != notification)
		{
			// timeout is the repeat interval and is converted to milliseconds like the first
			// delay, e.g. WEEK becomes 604800000.
			notification.CallStatic("SetRepeatingNotification", id, unityClass, delay * 1000, title, message, message, timeout * 1000, sound, (vibrate ? 1 : 0), (lights ? 1 : 0), smallIcon, largeIcon, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
			notification.Dispose();
		}
    }
    /// <summary>
    /// Отправка нотификации
    /// </summary>
    public void SendRepeatingNotification(int id, long delay, long timeout, string url, string title, string message, Color32 bgColor, string sound = "default", bool vibrate = true, bool lights = true)
    {
        bgColor = new Color32(0, 0, 0, 128);
        string smallIcon = "ic_launcher";
        string largeIcon = "ic_launcher";
        AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
        if (null != notification)
        {
            // Same as the other repeating overload but sends url in place of unityClass;
            // RateGameNotification is the caller that uses it.
            notification.CallStatic("SetRepeatingNotification", id, url, delay * 1000, title, message, message, timeout * 1000, sound, (vibrate ? 1 : 0), (lights ? 1 : 0), smallIcon, largeIcon, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
            notification.Dispose();
        }
    }
    /// <summary>
    /// Отмена нотификации.
    /// </summary>
	public void CancelNotification(int id)
	{
    	// A new Java class wrapper is created and disposed for every call, so no native handle is
    	// kept between calls.
    	AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
		if (null != notification)
		{
			notification.CallStatic("CancelNotification", id);
			notification.Dispose();
		}
    }
    private void RunInactivityNotifications()
    {
        // All three inactivity ids are cleared and rescheduled from now, so each run of
        // RunNotifications moves these reminders forward.
        CancelNotification((int)NotificationType.Inactivity3hours);
        CancelNotification((int)NotificationType.Inactivity1hour);
        CancelNotification((int)NotificationType.Inactivity1week);
        // DAY + QuartDelay is 87300 s, i.e. 24 h 15 min.
        SendNotification((int)NotificationType.Inactivity1hour, DAY + QuartDelay,
           INACTIVITY_TITTLE,
           INACTIVITY_DESCRIPTION,
           new Color32(255, 68, 68, 255), SOUND, true, true);
        // The second reminder fires at DAYS3 (72 hours) and the third at WEEK (168 hours).
        SendNotification((int)NotificationType.Inactivity3hours, DAYS3,
            INACTIVITY_TITTLE,
            INACTIVITY_DESCRIPTION,
            new Color32(255, 68, 68, 255), SOUND, true, true);
        SendNotification((int)NotificationType.Inactivity1week, WEEK,
            INACTIVITY_TITTLE,
            INACTIVITY_DESCRIPTION,
            new Color32(255, 68, 68, 255), SOUND, true, true);
    }
	private void RunActivityNotifications()
	{
        CancelNotification((int)NotificationType.Activity21hour);
        // Fires 75600 seconds (21 hours) after scheduling; cancelling just before makes a rerun
        // restart the count.
        SendNotification((int)NotificationType.Activity21hour, HOURS21,
            ACTIVITY24_TITTLE,
            ACTIVITY24_DESCRIPTION,
            new Color32(255, 68, 68, 255), SOUND, true, true);
        // The invite reminders are scheduled only when this settings flag is true; Invite30 fires
        // at 48 hours and Invite50 at DAY + 2 * QuartDelay, i.e. 88200 seconds (24 h 30 min).
        if (SettingsScript.IsInviteFriendNotificationsSended)
        {
            SendNotification((int)NotificationType.Invite30Friends, DAYS2,
                INVITE30_FRIENDS_TITTLE,
                INVITE30_FRIENDS_DESCRIPTION,
                new Color32(255, 68, 68, 255), SOUND, true, true);

            SendNotification((int)NotificationType.Invite50Friends, DAY + 2 * QuartDelay,
            INVITE50_FRIENDS_TITTLE,
            INVITE50_FRIENDS_DESCRIPTION,
            new Color32(255, 68, 68, 255), SOUND, true, true);
        }
    }

    private void CompletedAchievementNotification()
    {
    }

    private void DailyVideoNotification()
    {
        // StopAllNotifications sets this flag to false, so after notifications are switched back
        // on this stays unscheduled until something else sets the flag again.
        if (SettingsScript.IsDailyVideoNotificationEnabled)
        {
            SendRepeatingNotification((int)NotificationType.DailyVideo, DAY, DAY,
            DAILY_VIDIO_TITTLE,
            DAILY_VIDIO_DESCRIPTION,
            new Color32(255, 68, 68, 255), SOUND, true, true);
        }
    }

    private void SendNewLevelNotification()
    {
        if (SettingsScript.IsNew25LevelsNotificationEnabled)
        {
            // Below level 225 the reminder repeats weekly; from 225 on it is cancelled and its
            // flag turned off, so later runs skip it entirely.
            if (LevelPrefs.CurrentLevel().Number < 225)
            {
                SendRepeatingNotification((int)NotificationType.New25Levels, WEEK, WEEK,
                NEW_LEVEL_TITTLE,
                NEW_LEVEL_DESCRIPTION,
                new Color32(255, 68, 68, 255), SOUND, true, true);
            }
            else
            {
                CancelNotification((int)NotificationType.New25Levels);
                SettingsScript.IsNew25LevelsNotificationEnabled = false;
            }
        }
    }

    private void RateGameNotification()
    {
        if (RateUsScript.Instance.isRateUsHasKey())
        {
           // First fires after 25*3600 = 90000 seconds (25 hours), then repeats daily, using the
           // url overload.
           SendRepeatingNotification((int)NotificationType.Rateus, 25*3600, DAY,
                GOOGLEPLAY_URL, RATETHEGAME_TITTLE, RATETHEGAME_DESCRIPTION,
                new Color32(255, 68, 68, 255), SOUND, true, true);
        } else
        {
            // Without the key any pending rate reminder is cancelled, so each run keeps the
            // schedule in line with the current state.
            CancelNotification((int)NotificationType.Rateus);
        }
    }

    /// <summary>
    /// Отменить уведомления достижений 
    /// </summary>
    public void CancelAchievementNotification()
    {
        CancelNotification((int)NotificationType.CompletedAchievement);
    }

    public NaviScene StartScreen()
    {
        // Checked before the type, so a launch that carried a target always opens the level
        // screen.
        if (!string.IsNullOrEmpty(target)) {
            return Navigate.LevelScreen;
        }
        // Only the listed kinds open the level screen; every other kind, including the default
        // value of activeNotification, falls through to the main screen.
        switch (activeNotification)
        {
            case NotificationType.Sales12hours2Days:
            case NotificationType.Sales12hours5Days:
            case NotificationType.Sales12hours7Days:
            case NotificationType.Invite30Friends:
            case NotificationType.Invite50Friends:
            case NotificationType.DailyVideo:
            case NotificationType.StarAchievement:
            {
                return Navigate.LevelScreen;
            }
        }
        return Navigate.MainScreen;
    }

    private void StopAllNotifications () {
        CancelNotification((int)NotificationType.Activity21hour);
        CancelNotification((int)NotificationType.StarAchievement);
        CancelNotification((int)NotificationType.CompletedAchievement);
        CancelNotification((int)NotificationType.DailyVideo);
        // Besides cancelling, this clears the daily video and new-levels flags, so re-enabling
        // notifications does not bring those two back.
        SettingsScript.IsDailyVideoNotificationEnabled = false;
        CancelNotification((int)NotificationType.Inactivity1week);
        CancelNotification((int)NotificationType.Inactivity1hour);
        CancelNotification((int)NotificationType.Inactivity3hours);
        CancelNotification((int)NotificationType.Invite30Friends);
        CancelNotification((int)NotificationType.Invite50Friends);
        CancelNotification((int)NotificationType.GatesOpened);
        CancelNotification((int)NotificationType.New25Levels);
        SettingsScript.IsNew25LevelsNotificationEnabled = false;
        CancelNotification((int)NotificationType.Rateus);
        CancelNotification((int)NotificationType.RestoreLifes);
        CancelNotification((int)NotificationType.Sales2Days);
        CancelNotification((int)NotificationType.Sales5Days);
        CancelNotification((int)NotificationType.Sales7Days);
        CancelNotification((int)NotificationType.Sales12hours2Days);
        CancelNotification((int)NotificationType.Sales12hours5Days);
        CancelNotification((int)NotificationType.Sales12hours7Days);
        // Cancels the 1000 + mission value ids for every achievement in the list, whether or not
        // it was ever sent.
        foreach (Achievement achievement in AchievementsPrefs.AchievementList)
        {
            CancelNotification(1000 + achievement.MissionValue);
        }
    }

    /// <summary>
    /// Зарегистрировать все нотификации при загрузке первого уровня.
    /// </summary>
    private void RunNotifications()
    {
        // The global switch is checked once here; the helpers below also check their own flags.
        if (SettingsScript.isNotificationsEnabled) {
            RunActivityNotifications();
            RunInactivityNotifications();
            DailyVideoNotification();
            CompletedAchievementNotification();
            SendNewLevelNotification();
            RateGameNotification();
            StartDiscountNotifications();
            RunAchievementNotifications();
        }
    }

    /// <summary>
    /// Обработать уведомления о скидках
    /// </summary>
    public void StartDiscountNotifications()
    {
        // All six discount ids are cleared and rescheduled, so each call restarts the 2, 5 and 7
        // day discounts and their 12-hour follow-ups from now.
        if (SettingsScript.IsDiscountsNotificationEnabled) {
            CancelNotification((int)NotificationType.Sales2Days);
            CancelNotification((int)NotificationType.Sales5Days);
            CancelNotification((int)NotificationType.Sales7Days);
            CancelNotification((int)NotificationType.Sales12hours2Days);
            CancelNotification((int)NotificationType.Sales12hours5Days);
            CancelNotification((int)NotificationType.Sales12hours7Days);
            Discount2DaysNotification();
            Discount5DaysNotification();
            Discount7DaysNotification();
            Sales12Notification(NotificationType.Sales12hours2Days, 216000, 30);
            Sales12Notification(NotificationType.Sales12hours5Days, 475200, 40);
            Sales12Notification(NotificationType.Sales12hours7Days, 648000, 50);
        }
    }
}
