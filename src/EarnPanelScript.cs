/*
 * Runs the panel of free-coin offers, showing each offer only while it still applies. OnEnable
 * refreshes the offer panels and installs a callback on the ads manager. After an ad ends, that
 * callback checks ad readiness again and retries once after half a second if no ad is ready. The
 * social buttons tell SocialManager to record the action, open the matching page and hide their
 * panel. The Google flow calls into the Android activity and finishes when LikeGoogleDone is
 * called back.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class EarnPanelScript : MonoBehaviour {
    [SerializeField] private UnityAdsManager adsManager;
    public GameObject adsPanel, fbPanel, twitterConnectPanel, youtubePanel, googlePanel, twitterFollowPanel;

    public void OnEnable() {
        UpdatePanelsAvaibility();
        // Assigning replaces any earlier callback, so re-enabling the panel does not stack
        // handlers.
        adsManager.onFinishAds = () => {
            var avaible = UnityAdsManager.AdsIsReady();
            if (avaible) {
                UpdateAdsAvaibility(avaible);
            }
            else {
                StartCoroutine(UpdateAdsWithDelay());
            }
        };
    }

    private IEnumerator UpdateAdsWithDelay() {
        // This is the only retry; if no ad is ready after the delay, the panel stays hidden until
        // the next enable or ad finish.
        yield return new WaitForSeconds(0.5f);
        UpdateAdsAvaibility(isServiceAvialable((Service.Ads)));
    }

    private void UpdateAdsAvaibility(bool state) {
        adsPanel.SetActive(state);
    }

    // Обновить активность панелек
    private void UpdatePanelsAvaibility() {
        adsPanel.SetActive(isServiceAvialable(Service.Ads));
        fbPanel.SetActive(isServiceAvialable(Service.Facebook));
        twitterConnectPanel.SetActive(isServiceAvialable(Service.TwitterConnect));
        googlePanel.SetActive(isServiceAvialable(Service.Google));
        twitterFollowPanel.SetActive(isServiceAvialable(Service.TwitterFollow));
    }

    public enum Service {
        Ads,
        Facebook,
        TwitterConnect,
        Youtube,
        Google,
        TwitterFollow
    }

    public void _AdsWatch() {
        adsManager.ShowRewardedAd();
    }

    public void _FbLike() {
        SocialManager.GetInstance().LikeFacebookToGetCoin();
        Application.OpenURL("https://www.facebook.com/examplestudio");
        fbPanel.gameObject.SetActive(false);
    }

    public void _GoogleLike() {
        // Works only on Android, where the current Unity player activity must provide
        // plusOneClick; the using block disposes the Java reference.
        using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
            activity.Call("plusOneClick");
        }
    }

    /// <summary>
    /// The string argument is unused.
    /// </summary>
    public void LikeGoogleDone(string dummy) {
        SocialManager.GetInstance().LikeGoogle();
        googlePanel.gameObject.SetActive(false);
    }

    public void _TwitterFollow() {
        SocialManager.GetInstance().TwitterFollowToGetCoin();
        Application.OpenURL("https://twitter.com/examplestudio");
        twitterFollowPanel.gameObject.SetActive(false);
    }

    public void _TwitterConnect() {
        // After the login attempt, the panel's visibility is read again from the stored flag, not
        // from the connected argument.
        SocialManager.GetInstance().LoginToTwitter(connected => {
            twitterConnectPanel.SetActive(isServiceAvialable(Service.TwitterConnect));
        });
    }

    public void _YoutubeFollow() {
        if (ReplaceMeWithYourMethod())
            UpdatePanelsAvaibility();
    }
    
    /// <summary>
    /// Social offers count as available while their flag equals 0. Youtube is never available, and
    /// any value outside the switch throws.
    /// </summary>
    private bool isServiceAvialable(Service service) {
        switch (service) {
            case Service.Ads:
                return UnityAdsManager.AdsIsReady();
            case Service.Facebook:
                return SettingsScript.IsFacebookLike == 0;
            case Service.TwitterConnect:
                return SettingsScript.IsTwitterConnected == 0;
            case Service.Youtube:
                return false;
            case Service.Google:
                return SettingsScript.IsGoogleLike == 0;
            case Service.TwitterFollow:
                return SettingsScript.IsTwitterFolow == 0;
            default:
                throw new MissingReferenceException("there is no " + service + " in Services. Check IT!!!");
        }
    }

    private bool ReplaceMeWithYourMethod() {
        return true;
    }
}
