/*
 * Keeps one persistent instance. The first Awake claims the static slot, survives scene loads and
 * starts the Facebook SDK, while later copies destroy themselves. A Facebook session, whether
 * restored at init or made through LoginToFacebook, raises OnLoginToFacebook before any caller
 * callback. Life requests go out as app requests on the "life" object and are logged to
 * AnalyticsManager only when they neither fail nor get cancelled. The like, follow and
 * Twitter-connect rewards each check and set their own SettingsScript flag before paying
 * socialReward coins through CreditsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// Facebook sign-in, life requests and avatars, and the one-time social rewards. Twitter and
/// Google+ have no SDK here: their parts end at the settings flag and the reward.
/// </summary>
public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// The empty lambda default lets Awake and LoginToFacebook invoke this without a null check.
    /// </summary>
    public static Action OnLoginToFacebook = () => { };

    private const string LIFE_OBJECT_ID = "life";
    private static SocialManager _instance;
    /// <summary>
    /// This is the coin amount paid per social reward; a value serialized on the component replaces
    /// the 5.
    /// </summary>
    public int socialReward = 5;

    /// <summary>
    /// This is null until the first Awake. LoadProfileImage starts its coroutines on this instance,
    /// so an instance must exist before it is called.
    /// </summary>
    public static SocialManager GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // A second instance destroys its whole GameObject and returns before FB.Init, so only the
        // first instance initializes the SDK.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        // When init finds a saved session, listeners get OnLoginToFacebook without any login call.
        FB.Init(() =>
        {
            if (FB.IsLoggedIn)
            {
                OnLoginToFacebook();
            }
        });
    }

    /// <summary>
    /// Always calls back; OnLoginToFacebook is raised first when the login succeeded.
    /// </summary>
    public void LoginToFacebook(FacebookDelegate<ILoginResult> callback)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            // The test reads FB.IsLoggedIn rather than the result, so it is true whenever any
            // session exists after the call.
            if (FB.IsLoggedIn)
            {
                AnalyticsManager.Instance.LogSocial("Facebook", "Login");
                OnLoginToFacebook();
            }
            callback(result);
        });
    }

    public void AskFriendALife()
    {
        // The app_users filter limits the recipients offered to people who use the app. The
        // callback only logs, and nothing is reported back to the caller.
        FB.AppRequest("Please send me a life!", OGActionType.ASKFOR, LIFE_OBJECT_ID, new List<object> { "app_users" }, callback: result =>
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                AnalyticsManager.Instance.LogSocial("Facebook", "AskLife");
            }
        });
    }

    /// <summary>
    /// Only sends the request; the caller takes the lives when it succeeded.
    /// </summary>
    public void SendLife(string[] ids, Action<bool> callback)
    {
        FB.AppRequest("Here is a life for you!", OGActionType.SEND, LIFE_OBJECT_ID, new List<string>(ids), callback: result =>
        {
            // An empty Error and no cancellation count as sent. The analytics value is the number
            // of ids requested, ids.Length.
            bool sent = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            if (sent)
            {
                AnalyticsManager.Instance.LogSocial("Facebook", "SendLife", ids.Length);
            }
            callback(sent);
        });
    }

    /// <summary>
    /// Sends one Graph DELETE per id with no callback, so no result is checked.
    /// </summary>
    public void DeleteAllRequests(string[] requestIds)
    {
        foreach (string id in requestIds)
        {
            FB.API(id, HttpMethod.DELETE);
        }
    }

    /// <summary>
    /// Without a url the picture's address is asked from the Graph first. Calls back only on success.
    /// </summary>
    public static void LoadProfileImage(string userId, Action<string, Texture2D> onLoaded, string url)
    {
        // The method is static, but the coroutine runs on _instance, so it stops if that object is
        // destroyed.
        if (!string.IsNullOrEmpty(url))
        {
            _instance.StartCoroutine(LoadImage(userId, url, onLoaded));
            return;
        }
        // With redirect=false the Graph answers with JSON holding data.url instead of the image
        // bytes, and that url is then downloaded.
        FB.API(userId + "/picture?type=square&redirect=false", HttpMethod.GET, result =>
        {
            // On an error the request ends here, and onLoaded is never called.
            if (!string.IsNullOrEmpty(result.Error))
            {
                return;
            }
            Dictionary<string, object> answer = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            Dictionary<string, object> data = answer["data"] as Dictionary<string, object>;
            _instance.StartCoroutine(LoadImage(userId, Convert.ToString(data["url"]), onLoaded));
        });
    }

    private static IEnumerator LoadImage(string userId, string url, Action<string, Texture2D> onLoaded)
    {
        WWW www = new WWW(url, null, new Dictionary<string, string>());
        // Polls once per frame until the download finishes.
        while (!www.isDone)
        {
            yield return null;
        }
        // A failed download ends silently. On success the userId is passed along with the texture.
        if (string.IsNullOrEmpty(www.error))
        {
            onLoaded(userId, www.texture);
        }
    }

    public void LikeFacebookToGetCoin()
    {
        // The flag is set before the reward is paid, so any later call returns here. The Google
        // and Twitter-follow methods below work the same way with their own flags.
        if (SettingsScript.IsFacebookLike != 0)
        {
            return;
        }
        SettingsScript.IsFacebookLike = 1;
        GiveSocialReward("Facebook", "Like");
    }

    public void LikeGoogle()
    {
        if (SettingsScript.IsGoogleLike != 0)
        {
            return;
        }
        SettingsScript.IsGoogleLike = 1;
        GiveSocialReward("Google", "Like");
    }

    public void TwitterFollowToGetCoin()
    {
        if (SettingsScript.IsTwitterFolow != 0)
        {
            return;
        }
        SettingsScript.IsTwitterFolow = 1;
        GiveSocialReward("Twitter", "Follow");
    }

    /// <summary>
    /// No Twitter SDK is called. The first call sets the flag and pays the reward, and every call
    /// reports true.
    /// </summary>
    public void LoginToTwitter(Action<bool> callback)
    {
        if (SettingsScript.IsTwitterConnected == 0)
        {
            SettingsScript.IsTwitterConnected = 1;
            GiveSocialReward("Twitter", "Connect");
        }
        callback(true);
    }

    /// <summary>
    /// The CreditsManager item name is network + action, for example "Twitter" + "Follow" gives
    /// "TwitterFollow". The same pair is sent to analytics.
    /// </summary>
    private void GiveSocialReward(string network, string action)
    {
        CreditsManager.Instance.GiveCurrency("Gift", network + action, socialReward);
        AnalyticsManager.Instance.LogSocial(network, action);
    }

    /// <summary>
    /// Posts the opened stage to the player's feed when signed in; never throws.
    /// </summary>
    public void PublishStageCompletion()
    {
        // Without a session nothing is posted. With one, the Graph POST is sent without a
        // callback, so its outcome is not checked.
        if (!FB.IsLoggedIn)
        {
            return;
        }
        FB.API("me/feed", HttpMethod.POST, null, new Dictionary<string, string> { { "message", "I opened a new stage!" } });
    }
}
