/*
 * Loads the logged-in user's Facebook app requests page by page and turns the well-formed ones
 * into RequestNode entries. It shows their count in a label and sends requests that lack an action
 * type for deletion. StartLoadingRequests begins a load. OnRequestsRecieved either follows the
 * paging link through ContinueLoadingFriends or finishes through OnLoadingMessagesEnd, which
 * clears the busy flag. Loads start on enable and again whenever SocialManager reports a Facebook
 * login. The canvas also opens the messages dialog (asking for a login first) and the achievements
 * dialog, and keeps the achievements count label current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class BottomLeftCanvas : MonoBehaviour 
{
    /// <summary>
    /// Appended to the query so the response carries action_type and from, which the parsing below
    /// depends on.
    /// </summary>
    private string fieldsToReceive = "?fields=id,to,from,data,message,action_type,object,created_time";
    /// <summary>
    /// Holds a paging link only until ContinueLoadingFriends has issued the request for it.
    /// </summary>
    private string nextUrl = string.Empty;

    public Text messagesCountText, achievementsText;
    public MessagesDialogScript messages;
    public TPDialog achievements;

    public TPDialog FaceBookConnect;

    /// <summary>
    /// Stays true from the first request until OnLoadingMessagesEnd, so a second
    /// StartLoadingRequests call cannot reset the lists in the middle of a paged load.
    /// </summary>
    bool isProcessing = false;
    List<RequestNode> requestsList;
    List<string> requestsToDel;

    void OnEnable()
    {
        StartLoadingRequests();

        // Subscribing here means a later login reloads the requests; OnDisable removes the handler
        // so a disabled canvas gets no login events.
        SocialManager.OnLoginToFacebook += StartLoadingRequests;
    }

    void OnDisable()
    {
        SocialManager.OnLoginToFacebook -= StartLoadingRequests;
    }

    public void StartLoadingRequests()
    {
        if (!FB.IsLoggedIn || isProcessing)
            return;

        isProcessing = true;

        string queryString = "me/apprequests";

        if(!string.IsNullOrEmpty(fieldsToReceive))
        {
            queryString += fieldsToReceive;
        }

        // Both lists are recreated per load; pages of one load accumulate in them, and results of
        // earlier loads are dropped.
        requestsToDel = new List<string>();
        requestsList = new List<RequestNode>();

        FB.API(queryString, HttpMethod.GET, OnRequestsRecieved, null);
    }

    void ContinueLoadingFriends(string nextLink)
    {
        // Turns the absolute next link into a relative Graph path by keeping everything from
        // "apprequests" on, e.g. a link ending in apprequests?after=abc becomes
        // me/apprequests?after=abc.
        int index = nextLink.IndexOf("apprequests");
        string queryString = "me/" + nextLink.Substring(index);
        FB.API(queryString, HttpMethod.GET, OnRequestsRecieved, null);
        nextUrl = string.Empty;
    }

    void OnRequestsRecieved(IGraphResult result)
    {
        // Any Graph error ends the load with an empty list, discarding pages already gathered,
        // though ids already queued for deletion are still sent.
        if(!string.IsNullOrEmpty(result.Error))
        {
            OnLoadingFail(); 
        }
        else
        {

            Dictionary<string, object> dict = (Json.Deserialize(result.RawResult) as Dictionary<string, object>);

            List<object> data = dict["data"] as List<object>;

            foreach (var dataItem in data)
            {
                Dictionary<string, object> dataInfo = dataItem as Dictionary<string, object>;

                string requestId = System.Convert.ToString(dataInfo["id"]);

                //remove bad requests
                if (!dataInfo.ContainsKey("action_type")) 
                {
                    // Requests without an action type are queued for deletion and never listed.
                    requestsToDel.Add(requestId);
                    continue;
                }

                string actionType = System.Convert.ToString(dataInfo["action_type"]);

                // Requests without a sender are neither listed nor deleted.
                if (dataInfo.ContainsKey("from"))
                {
                    Dictionary<string, object> fromInfo = dataInfo["from"] as Dictionary<string, object>;
                    string fromId = System.Convert.ToString(fromInfo["id"]);
                    string name = System.Convert.ToString(fromInfo["name"]);

                    RequestNode node = new RequestNode(
                        requestId: requestId,
                        userId: fromId, 
                        userName: name, 
                        type: ConvertActionType(actionType)
                        );
                    requestsList.Add(node);
                }

            }

            // The next page is only fetched when this page had items; an empty page ends loading
            // even if a next link is present.
            if (dict.ContainsKey("paging") && data.Count > 0)
            {
                var paging = (Dictionary<string, object>)dict["paging"];
                if (paging.ContainsKey("next"))
                {
                    nextUrl = System.Convert.ToString(paging["next"]);
                    ContinueLoadingFriends(nextUrl);
                }
                else
                {
                    OnLoadingMessagesEnd();
                }
            }
            else
            {
                OnLoadingMessagesEnd();
            }

        }
    }

    /// <summary>
    /// Maps the three known action strings to OGActionType; any other string throws
    /// InvalidEnumArgumentException.
    /// </summary>
    OGActionType ConvertActionType(string type)
    {
        switch (type)
        {
            case "askfor":
                return OGActionType.ASKFOR;
            case "send":
                return OGActionType.SEND;
            case "turn":
                return OGActionType.TURN;
        }

        throw new System.ComponentModel.InvalidEnumArgumentException("there is no " + type + " in OGActionType");
    }

    void OnLoadingFail()
    {
        requestsList = new List<RequestNode>();
        OnLoadingMessagesEnd();
    }

    /// <summary>
    /// Clears the busy flag, shows the count and sends the collected ids for deletion, which may be
    /// an empty array.
    /// </summary>
    void OnLoadingMessagesEnd()
    {
        isProcessing = false;
        if (messagesCountText != null)
        {
            messagesCountText.text = requestsList.Count.ToString();
        }

        SocialManager.GetInstance().DeleteAllRequests(requestsToDel.ToArray());
    }

	/// <summary>
	/// When logged in, shows the current list, creating an empty one if no load has run yet.
	/// Otherwise it gives the connect dialog a callback that reruns this method after the login
	/// attempt.
	/// </summary>
	public void _OpenMessages()
	{
        if (FB.IsLoggedIn)
        {
            if (requestsList == null)
                requestsList = new List<RequestNode>();

            messages.Show(requestsList);
        }
        else
        {
			var connect = FaceBookConnect.GetComponent<FacebookConnectDialog> ();
			// FacebookConnectDialog clears OnLogin when it is disabled, so this callback only
			// serves the current opening.
			connect.OnLogin = () =>{
				this._OpenMessages ();
			};
			FaceBookConnect.ShowDialog ();
        }
	}

    public void _OpenAchievements()
    {
        achievements.ShowDialog();
    }

    void Awake()
    {
        // The callback is static, so only the most recently awakened canvas receives achievement
        // count updates.
        AchievementsItemScript.OnUpdateCountAchievement = () =>
        {
            UpdateAchievementsCount();
        };
            
    }

    /// <summary>
    /// Writes the completed achievements count into the label; when the count is zero, the pending
    /// achievement notification is cancelled.
    /// </summary>
    void UpdateAchievementsCount()
    {
        if (achievementsText.text != null)
        {
            achievementsText.text = AchievementsPrefs.CompletedCount().ToString();
        }
        int currentAchievementsCount = AchievementsPrefs.CompletedCount();
        achievementsText.text = currentAchievementsCount.ToString();
        if (currentAchievementsCount == 0)
        {
            NotificationManager.Instance.CancelAchievementNotification();
        }
    }
}
