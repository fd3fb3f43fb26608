/*
 * Shows the ask label or the connect label depending on Facebook login state; a click either asks
 * friends for a life or logs in and then refreshes the labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class AskFriendsDialog : MonoBehaviour
{
	public Text buttonTextAsk;
	public Text buttonTextConnect;

	public void OnEnable()
	{
		UpdateButtonText();
	}

	void UpdateButtonText()
	{
		buttonTextAsk.gameObject.SetActive(FB.IsLoggedIn);
		buttonTextConnect.gameObject.SetActive(!FB.IsLoggedIn);
	}
	
	public void _AskFriendsALife()
	{
		if (FB.IsLoggedIn)
		{
			SocialManager.GetInstance().AskFriendALife();
		}
		else
		{
			SocialManager.GetInstance().LoginToFacebook((ILoginResult result) => 
			{
				UpdateButtonText();
			});
		}
	}
}
