/*
 * Stores each setting as a PlayerPrefs int under a key spelled exactly like its property name, and
 * SetInt saves to disk after every write. The static properties are read and written from anywhere
 * without an instance. The MonoBehaviour part only mirrors the notifications flag into a Toggle:
 * OnEnable copies the stored flag into the toggle, and _SetNotifications writes it back. Writing
 * isNotificationsEnabled also raises onNotificationsSet, so listeners hear of changes made through
 * either path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player settings and one-time flags, kept in PlayerPrefs; the settings panel toggles notifications.
/// </summary>
public class SettingsScript : MonoBehaviour
{
    /// <summary>
    /// It starts as an empty lambda so the setter can invoke it without a null check, and
    /// subscribers add to it with +=. If it is set to null, the next write of
    /// isNotificationsEnabled throws.
    /// </summary>
    public static Action onNotificationsSet = () => { };

    public Toggle notificationsToggle;

    /// <summary>
    /// This runs each time the panel is enabled, so the toggle shows the stored value even if the
    /// value changed while the panel was hidden.
    /// </summary>
    void OnEnable()
    {
        notificationsToggle.isOn = isNotificationsEnabled;
    }

    /// <summary>
    /// The value is written only when it really changes. If the toggle's onValueChanged calls this
    /// method, then setting isOn in OnEnable neither rewrites the pref nor raises
    /// onNotificationsSet again.
    /// </summary>
    public void _SetNotifications(bool isOn)
    {
        if (isOn != isNotificationsEnabled)
        {
            isNotificationsEnabled = isOn;
        }
    }

    /// <summary>
    /// PlayerPrefs.Save flushes to disk after every write, so each property assignment costs one
    /// disk write but survives an immediate quit.
    /// </summary>
    static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 0 locked, 1 offered, 2 declined, 3 bought.
    /// </summary>
    public static int Discount30
    {
        get {
            return PlayerPrefs.GetInt("Discount30", 0);
        }

        set {
            SetInt("Discount30", value);
        }
    }

    /// <summary>
    /// A missing key reads as 0, as it does for Discount30.
    /// </summary>
    public static int Discount40
    {
        get {
            return PlayerPrefs.GetInt("Discount40", 0);
        }

        set {
            SetInt("Discount40", value);
        }
    }

    public static int Discount50
    {
        get {
            return PlayerPrefs.GetInt("Discount50", 0);
        }

        set {
            SetInt("Discount50", value);
        }
    }

    /// <summary>
    /// 1 puts the promo dialog in the start-up rotation.
    /// </summary>
    public static int ShowPromo
    {
        // The default is 1, so the promo stays in the rotation until something writes a different
        // value.
        get {
            return PlayerPrefs.GetInt("ShowPromo", 1);
        }

        set {
            SetInt("ShowPromo", value);
        }
    }

    /// <summary>
    /// Social rewards: 0 not claimed yet, 1 claimed.
    /// </summary>
    public static int IsFacebookLike
    {
        get {
            return PlayerPrefs.GetInt("IsFacebookLike", 0);
        }

        set {
            SetInt("IsFacebookLike", value);
        }
    }

    /// <summary>
    /// SocialManager.LikeGoogle sets this to 1 before it pays the reward, so the reward is paid at
    /// most once while the key holds 1.
    /// </summary>
    public static int IsGoogleLike
    {
        get {
            return PlayerPrefs.GetInt("IsGoogleLike", 0);
        }

        set {
            SetInt("IsGoogleLike", value);
        }
    }

    public static int IsTwitterFolow
    {
        get {
            return PlayerPrefs.GetInt("IsTwitterFolow", 0);
        }

        set {
            SetInt("IsTwitterFolow", value);
        }
    }

    /// <summary>
    /// SocialManager.LoginToTwitter sets this to 1 on its first call, together with the reward.
    /// </summary>
    public static int IsTwitterConnected
    {
        get {
            return PlayerPrefs.GetInt("IsTwitterConnected", 0);
        }

        set {
            SetInt("IsTwitterConnected", value);
        }
    }

    /// <summary>
    /// Rotation cursors of PromptDialogManager.
    /// </summary>
    public static int LastStartDialog
    {
        get {
            return PlayerPrefs.GetInt("LastStartDialog", 0);
        }

        set {
            SetInt("LastStartDialog", value);
        }
    }

    public static int LastSoftDialog
    {
        get {
            return PlayerPrefs.GetInt("LastSoftDialog", 0);
        }

        set {
            SetInt("LastSoftDialog", value);
        }
    }

    public static int LastDicountDialog
    {
        get {
            return PlayerPrefs.GetInt("LastDicountDialog", 0);
        }

        set {
            SetInt("LastDicountDialog", value);
        }
    }

    public static int LastSecondDialog
    {
        get {
            return PlayerPrefs.GetInt("LastSecondDialog", 0);
        }

        set {
            SetInt("LastSecondDialog", value);
        }
    }

    public static int LatestStartDialog
    {
        get {
            return PlayerPrefs.GetInt("LatestStartDialog", 0);
        }

        set {
            SetInt("LatestStartDialog", value);
        }
    }

    /// <summary>
    /// The flag is stored as 1 or 0 and read with a default of 1, so notifications are on for a
    /// fresh install. Any stored value other than 1 reads as false. The setter raises
    /// onNotificationsSet even when the value is unchanged.
    /// </summary>
    public static bool isNotificationsEnabled
    {
        get {
            return PlayerPrefs.GetInt("isNotificationsEnabled", 1) == 1;
        }

        set {
            SetInt("isNotificationsEnabled", value ? 1 : 0);
            onNotificationsSet();
        }
    }

    /// <summary>
    /// True on the first read ever, false from then on.
    /// </summary>
    public static bool IsFirstRun
    {
        // Reading this property has a side effect. The first read writes the key, so every later
        // read, even after a restart, finds HasKey true and returns false. The stored 0 itself is
        // never read, and only the very first caller ever gets true.
        get {
            if (PlayerPrefs.HasKey("IsFirstRun"))
            {
                return false;
            }
            SetInt("IsFirstRun", 0);
            return true;
        }
    }

    public static bool IsInviteFriendNotificationsSended
    {
        get {
            // A missing key reads as true, so a fresh install counts as having already sent these
            // notifications until false is written.
            return PlayerPrefs.GetInt("IsInviteFriendNotificationsSended", 1) == 1;
        }

        set {
            SetInt("IsInviteFriendNotificationsSended", value ? 1 : 0);
        }
    }

    /// <summary>
    /// This and the two flags below also default to true, and only reading back a written false
    /// turns them off.
    /// </summary>
    public static bool IsDailyVideoNotificationEnabled
    {
        get {
            return PlayerPrefs.GetInt("IsDailyVideoNotificationEnabled", 1) == 1;
        }

        set {
            SetInt("IsDailyVideoNotificationEnabled", value ? 1 : 0);
        }
    }

    public static bool IsNew25LevelsNotificationEnabled
    {
        get {
            return PlayerPrefs.GetInt("IsNew25LevelsNotificationEnabled", 1) == 1;
        }

        set {
            SetInt("IsNew25LevelsNotificationEnabled", value ? 1 : 0);
        }
    }

    public static bool IsDiscountsNotificationEnabled
    {
        get {
            return PlayerPrefs.GetInt("IsDiscountsNotificationEnabled", 1) == 1;
        }

        set {
            SetInt("IsDiscountsNotificationEnabled", value ? 1 : 0);
        }
    }
}
