/*
 * Logs in to Facebook on request. After the login attempt returns, it grants login rewards, opens
 * the invite-friends dialog when an invite notification is active, runs the caller's OnLogin
 * callback and closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;

public class FacebookConnectDialog : MonoBehaviour 
{
	public Text coinText;
	public Text aimText;
	public Text rainbowText;
	public Text swapText;
	[SerializeField]
	private InviteFriendsScript inviteFriends;

	public Action OnLogin;

	public void _LoginToFacebook()
	{
		SocialManager.GetInstance().LoginToFacebook((ILoginResult result) => 
		{
			if (FB.IsLoggedIn) {
				if (NotificationManager.activeNotification == NotificationType.Invite30Friends || NotificationManager.activeNotification == NotificationType.Invite50Friends) {
					inviteFriends.GetComponent<FadeMenuScript> ().ShowDialog ();
				}
				
				this.AddStuffForLogin ();
			}

			// Runs whether or not the login succeeded, so callers must check FB.IsLoggedIn
			// themselves.
			if (OnLogin != null) {
				OnLogin ();
			}

			this.GetComponent<FadeMenuScript> ()._CloseDialog ();
		});
	}

    public void AddStuffForLogin()
    {
       //reward for login
        CreditsManager.Instance.GetFaceBookRewards();       
    }

	void OnDisable()
	{
		// Cleared on disable so a callback set for one opening cannot fire during a later one.
		OnLogin = null;
	}
}
