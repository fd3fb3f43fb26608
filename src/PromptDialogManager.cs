/*
 * Decides which prompt dialog to show at startup, after a notification and every fifth played
 * level. Start records the first-launch day and handles any pending notification. It then either
 * shows rate-us or builds the startup, discount and soft lists, shows one startup dialog unless a
 * notification already opened one, and may show a soft dialog. Rotation indices kept in
 * SettingsScript make the choices alternate across sessions, while static fields hold per-run
 * state. Discounts unlock by days since first launch (30 after 2 days, 40 after 5, 50 after 7); a
 * value of 2 marks a discount as disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;


public class PromptDialogManager : MonoBehaviour
{
	[SerializeField]
	private TPDialog watchVideoDialog, gPlusDialog, fBLikeDialog, tWFollowDialog, loginReminderPanel;
	[SerializeField]
	public TPDialog discount30Dialog, discount40Dialog, discount50Dialog;
	[SerializeField]
	private TPDialog promoDialog, rateUs;
	[SerializeField]
	private UnityAdsManager adsManager;
	[SerializeField]
	private InviteFriendsScript inviteFriends;

	/// <summary>
	/// Filled by AddAllDialogsToArray, which Start calls, and read by the rotation getters below.
	/// </summary>
	private List<TPDialog> startupDialogs = new List<TPDialog>();
	private List<TPDialog> discountDialogs = new List<TPDialog>();
	private List<TPDialog> softDialogs = new List<TPDialog>();

	/// <summary>
	/// Shown once when a soft dialog closes, then cleared.
	/// </summary>
	public static TPDialog DialogAfterPromo = null;
	/// <summary>
	/// Statics outlive this component; Awake resets these two flags but not _startupDialogShowed,
	/// so the startup dialog appears at most once per app run.
	/// </summary>
	private static bool _softDialogShown = false;
	private static bool _startupDialogShowed = false;

	/// <summary>
	/// IsNeedOpenSoftDialog reads this count; every nonzero multiple of 5 calls for a soft dialog.
	/// </summary>
	public static int playedPerSession = 0;
	/// <summary>
	/// Rotation index into the list that GetSoftSessionDialog builds; it is reset only when it runs
	/// past that list.
	/// </summary>
	public static int latestSessionDialog = 0;
	public TPDialog monetizationDialog, achievmentDialog;
	public MonetisationDialogScript monetizationDialogScript;

	/// <summary>
	/// Set by the RateUsScript callback in Start and consumed by CanShowLevelDialogs.
	/// </summary>
	private static bool _canShowRateUs = false;

	/// <summary>
	/// Set whenever a notification opens a dialog; Start then skips the startup dialog.
	/// </summary>
	public bool notificationReady = false;
	void Awake()
	{
		DialogAfterPromo = null;
		_softDialogShown = false;
		_canShowRateUs = false;
	}

	/// <summary>
	/// Discount settings use 0 for locked, 1 for available and 2 for disabled. The status updates
	/// run before the checks, so a discount that just became due is already listed.
	/// </summary>
	public void AddAllDialogsToArray()
	{
		Debug.Log("  GetDays " + PromptDialogPrefs.GetDays());
		if (!FB.IsLoggedIn)
		{//if you not logged in add loginDialog
			startupDialogs.Add(loginReminderPanel);
		}
		if (SettingsScript.ShowPromo == 1)  //add promoCode string
		{
			startupDialogs.Add(promoDialog);
		}
		//add Discounts
		Discount30UpdateStatus();
		Discount40UpdateStatus();
		Discount50UpdateStatus();
		if (SettingsScript.Discount30 == 1) 
		{
			discountDialogs.Add(discount30Dialog);
		}
		if (SettingsScript.Discount40 == 1)
		{
			discountDialogs.Add(discount40Dialog);
		}
		if (SettingsScript.Discount50 == 1)
		{
			discountDialogs.Add(discount50Dialog);
		}

        // Add soft dialogs
        if (UnityAdsManager.AdsIsReady())
        {
            softDialogs.Add(watchVideoDialog);
        }
        if (SettingsScript.IsGoogleLike == 0)
        {
            softDialogs.Add(gPlusDialog);
        }
        if (SettingsScript.IsFacebookLike == 0)
        {
            softDialogs.Add(fBLikeDialog);
        }
        if (SettingsScript.IsTwitterFolow == 0)
        {
            softDialogs.Add(tWFollowDialog);
        }
    }

    /// <summary>
    /// Example: with GetDays at 3, Discount30 moves from 0 to 1 while Discount40 stays 0; a value
    /// of 2 is never changed back.
    /// </summary>
    public void Discount30UpdateStatus()
    {
        if (SettingsScript.Discount30 == 0 && PromptDialogPrefs.GetDays() >= 2)
        {
            SettingsScript.Discount30 = 1;
        }
    }

    public void Discount40UpdateStatus()
    {
        if (SettingsScript.Discount40 == 0 && PromptDialogPrefs.GetDays() >= 5)
        {
            SettingsScript.Discount40 = 1;
        }
    }

    public void Discount50UpdateStatus()
    {
        if (SettingsScript.Discount50 == 0 && PromptDialogPrefs.GetDays() >= 7)
        {
            SettingsScript.Discount50 = 1;
        }
    }

    /// <summary>
    /// Resuming from pause handles a notification that arrived while the app was in the background.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            ProcesedNotification();
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Stores the first-launch time once; GetDays, and through it the discount unlocking,
        // depends on it.
        PromptDialogPrefs.CheckDay();
        ProcesedNotification();
        // Assigned before Show, which fires it synchronously.
        RateUsScript.OnTimeRateUs = () =>
        {
            _canShowRateUs = true;
        };
        RateUsScript.Instance.Show();
        // When rate-us is due, it replaces every other startup prompt this time.
        if (_canShowRateUs)
        {
            if (rateUs)
            {
                rateUs.ShowDialog();
            }
        }
        else
        {
            // Exceptions while building the lists or showing dialogs are discarded, leaving no
            // startup or soft dialog for this start.
            try
            {
                AddAllDialogsToArray();
                // A notification that already opened a dialog suppresses the startup dialog.
                if (!notificationReady)
                {
                    ShowStartupDialog();
                }
                TryOpenSoftDialog();
            }
            catch (System.Exception)
            {

            }
        }
    }

    /// <summary>
    /// Shows a soft dialog only on every fifth level; when it closes, DialogAfterPromo is shown
    /// once.
    /// </summary>
    public void TryOpenSoftDialog()
    {
        Debug.Log(" Played Per Session: " + playedPerSession);
        if (IsNeedOpenSoftDialog())
        {
            TPDialog dialog = GetSoftSessionDialog();
            if (dialog != null)
            {
                dialog.ShowDialog(() =>
                {
                    if (DialogAfterPromo != null)
                    {
                        DialogAfterPromo.ShowDialog();
                        DialogAfterPromo = null;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Unlimited lives from a notification are started first and the hours reset so they apply
    /// once. A notification target is handled next and returns early, skipping the
    /// activeNotification switch. An unknown target that matches no child stays set.
    /// </summary>
    public void ProcesedNotification()
    {
        if (NotificationManager.Instance.unlimLivesHours != 0)
        {
            ImmortalLives.Instance.StartFromNotification(NotificationManager.Instance.unlimLivesHours);
            NotificationManager.Instance.unlimLivesHours = 0;
        }
		string target = NotificationManager.Instance.target;
        if(!string.IsNullOrEmpty(target)) {
            Debug.Log(target);
                if (target.Equals("StorePanel"))
                {
                    monetizationDialog.ShowDialog();
                    monetizationDialogScript.ShowMonetisationDialogStore();
                    NotificationManager.Instance.target = null;
                    notificationReady = true;
                    return;
                }
                else if (target.Equals("EarnPanel"))
                {
                    monetizationDialog.ShowDialog();
                    monetizationDialogScript.ShowMonetisationDialogEarn();
                    NotificationManager.Instance.target = null;
                    notificationReady = true;
                    return;
                }
                else
                {
                    // Any other target is the name of a child of this transform, and that child
                    // must carry a FadeMenuScript.
                    Transform t = transform.Find(target);
                    GameObject o = t != null ? t.gameObject : null;
                    if (o != null)
                    {
                        FadeMenuScript f = o.GetComponent<FadeMenuScript>();
                        f.ShowDialog();
                        NotificationManager.Instance.target = null;
                        notificationReady = true;
                        return;
                    }
                }
                return;
        }


        // Each handled case opens its dialog, resets activeNotification to None so it is not
        // handled again on the next resume, and sets notificationReady; unlisted values are left
        // as they are.
        switch(NotificationManager.activeNotification)
        {
            case NotificationType.Discount2Days:
                discount30Dialog.ShowDialog();
                notificationReady = true;
                NotificationManager.activeNotification = NotificationType.None;
                break;
                
            case NotificationType.Discount5Days:
                discount40Dialog.ShowDialog();
                notificationReady = true;
                NotificationManager.activeNotification = NotificationType.None;
                break;

            case NotificationType.Discount7Days:
                discount50Dialog.ShowDialog();
                NotificationManager.activeNotification = NotificationType.None;
                notificationReady = true;
                break; 

            case NotificationType.Sales12hours2Days:
            case NotificationType.Sales12hours5Days:
            case NotificationType.Sales12hours7Days:
                monetizationDialog.ShowDialog();
                monetizationDialogScript.ShowMonetisationDialogStore();
                NotificationManager.activeNotification = NotificationType.None;
                notificationReady = true;
                break;

            case NotificationType.CompletedAchievement:
            case NotificationType.ClosestAchievement:
            case NotificationType.StarAchievement:
                achievmentDialog.ShowDialog();
                NotificationManager.activeNotification = NotificationType.None;
                notificationReady = true;
                break;

            case NotificationType.DailyVideo:
                {
                    // A daily-video notification both starts a rewarded ad and opens the earn
                    // panel.
                    adsManager.ShowRewardedAd();
                    monetizationDialog.ShowDialog();
                    monetizationDialogScript.ShowMonetisationDialogEarn();
                    NotificationManager.activeNotification = NotificationType.None;
                    notificationReady = true;

                }
                break;

            case NotificationType.Invite30Friends:
            case NotificationType.Invite50Friends:
                    // Invite notifications show the invite dialog when logged in and the login
                    // reminder otherwise.
                    if (FB.IsLoggedIn)
                    {
                        FadeMenuScript f;
                        f = inviteFriends.GetComponent<FadeMenuScript>();
                        if (f != null)
                        {
                            f.ShowDialog();
                        }
                    }
                    else
                    {
                        loginReminderPanel.ShowDialog();
                    }
                    notificationReady = true;
                    NotificationManager.activeNotification = NotificationType.None;      
                break;
        }
	}

    /// <summary>
    /// Any call sets _softDialogShown, so only the first call in a session can return true through
    /// the soft condition. For example, a call at playedPerSession 10 returns true, and a later
    /// call at 15 returns false unless rate-us has become due again.
    /// </summary>
    public static bool CanShowLevelDialogs()
    {
        var result = (IsNeedOpenSoftDialog() && !_softDialogShown) || _canShowRateUs;
        _softDialogShown = true;
        _canShowRateUs = false;
        return result;
    }

    /// <summary>
    /// Example: 5 and 10 give true; 0 and 7 give false.
    /// </summary>
    public static bool IsNeedOpenSoftDialog()
    {
        return playedPerSession != 0 && playedPerSession % 5 == 0;
    }

    /// <summary>
    /// Round-robin over the available discounts with a persisted index that wraps when the list
    /// shrank. Example: with 2 entries and a stored index of 2, the index resets to 0, the first
    /// dialog is returned and 1 is stored.
    /// </summary>
    TPDialog GetDiscountDialog()
    {
        TPDialog dialog = null;
        if (discountDialogs.Count > 0)
        {
            if (SettingsScript.LastDicountDialog >= discountDialogs.Count)
                SettingsScript.LastDicountDialog = 0;
            dialog = discountDialogs[SettingsScript.LastDicountDialog];
            SettingsScript.LastDicountDialog++;
        }
        return dialog;
    }

	/// <summary>
	/// Same persisted round-robin as GetDiscountDialog, over the soft list.
	/// </summary>
	TPDialog GetSoftDialog() 
	{
		TPDialog dialog = null;
		if (softDialogs.Count > 0) //first - soft offer
		{
			if (SettingsScript.LastSoftDialog >= softDialogs.Count)
				SettingsScript.LastSoftDialog = 0;
			dialog = softDialogs[SettingsScript.LastSoftDialog];
			SettingsScript.LastSoftDialog++;
		}
		return dialog;
	}

    /// <summary>
    /// Builds a fresh list on each call. The video dialog is added three times to weight it: with
    /// ads ready and only Google+ not yet liked, the list is video, video, video, gPlus, so three
    /// of every four picks show the video. Login and promo prompts are only used when no soft
    /// dialog qualifies.
    /// </summary>
    TPDialog GetSoftSessionDialog()
    {
		List<TPDialog> dialogs = new List<TPDialog> ();

		if (UnityAdsManager.AdsIsReady())
        {
			dialogs.Add(watchVideoDialog);
			dialogs.Add(watchVideoDialog);
			dialogs.Add(watchVideoDialog);
        }
        if (SettingsScript.IsGoogleLike == 0)
        {
			dialogs.Add(gPlusDialog);
        }
        if (SettingsScript.IsFacebookLike == 0)
        {
			dialogs.Add(fBLikeDialog);
        }
        if (SettingsScript.IsTwitterFolow == 0)
        {
			dialogs.Add(tWFollowDialog);
        }

		TPDialog dialog = null;
        if (dialogs.Count == 0)
        {
            if (!FB.IsLoggedIn)
            {//if you not logged in add loginDialog
                dialogs.Add(loginReminderPanel);
            }
            if (SettingsScript.ShowPromo == 1)  //add promoCode string
            {
                dialogs.Add(promoDialog);
            }
        }

        if(dialogs.Count > 0)
        {
			if (latestSessionDialog >= dialogs.Count)
				latestSessionDialog = 0;
			dialog = dialogs[latestSessionDialog];
			latestSessionDialog++;
		}
        return dialog;
    }

    TPDialog GetStartDialog()
    {
        TPDialog dialog = null;
        if (startupDialogs.Count > 0)
        {
            if (SettingsScript.LastStartDialog >= startupDialogs.Count)
                SettingsScript.LastStartDialog = 0;
            dialog = startupDialogs[SettingsScript.LastStartDialog];
            SettingsScript.LastStartDialog++;
        }
        return dialog;
    }

    /// <summary>
    /// Alternates across sessions between soft-first and discount-first, each falling back to the
    /// other when it has nothing; a stored value other than 0 or 1 yields null.
    /// </summary>
    TPDialog GetStartSecondDialog()
    {
        TPDialog dialog = null;
        if (SettingsScript.LastSecondDialog == 0)
        {
            dialog = GetSoftDialog();
            if(dialog == null)
            {
                dialog = GetDiscountDialog();
            }
            SettingsScript.LastSecondDialog = 1;
        }
        else if (SettingsScript.LastSecondDialog == 1)
        {
            dialog = GetDiscountDialog();
            if (dialog == null)
            {
                dialog = GetSoftDialog();
            }
            SettingsScript.LastSecondDialog = 0;
        }

        return dialog;
    }

    /// <summary>
    /// With exactly one startup dialog, it alternates across sessions between that dialog and
    /// GetStartSecondDialog. With none, it alternates between soft-first and discount-first. With
    /// several, it rotates through the startup list.
    /// </summary>
    void ShowStartupDialog()
	{
		// Show show only once per session.
		if (_startupDialogShowed) {
			return;
		}
		_startupDialogShowed = true;

		TPDialog dialog = null;
		if (startupDialogs.Count == 1)
		{
			if (SettingsScript.LastStartDialog == 0)
			{
				dialog = startupDialogs[0];
				SettingsScript.LastStartDialog = 1;
			}
			else
			{
				dialog = GetStartSecondDialog();
				SettingsScript.LastStartDialog = 0;
			}
		}
		else if (startupDialogs.Count == 0)
		{
			if (SettingsScript.LastStartDialog == 0)
			{
                dialog = GetSoftDialog();
                if (dialog == null)
                {
                    dialog = GetDiscountDialog();
                }
                SettingsScript.LastStartDialog = 1;

            }
			else
			{
                dialog = GetDiscountDialog();
                if (dialog == null)
                {
                    dialog = GetSoftDialog();
                }
                SettingsScript.LastStartDialog = 0;
			}
		}
		else 
		{
            dialog = GetStartDialog(); 
        }
        if (dialog != null)
        {
			dialog.ShowDialog();
        }
    }

	/// <summary>
	/// Shows the startup dialog at the given index, which must be in range, and stores the
	/// following index in LatestStartDialog, a setting separate from LastStartDialog.
	/// </summary>
	public void ShowDialog(int currentDialogNumber)
	{
		SettingsScript.LatestStartDialog = currentDialogNumber;
		Debug.Log("Show dialog : #" + currentDialogNumber);
		startupDialogs[currentDialogNumber].ShowDialog();
		SettingsScript.LatestStartDialog++;
	}

	/// <summary>
	/// Value 2 keeps the discount out of the lists for good, since the update methods only act on
	/// 0.
	/// </summary>
	public void Discount30Disable()
	{
		SettingsScript.Discount30 = 2;
	}

	public void Discount40Disable()
	{
		SettingsScript.Discount40 = 2;
	}

	public void Discount50Disable()
	{
		SettingsScript.Discount50 = 2;
	}
}
