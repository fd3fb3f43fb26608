/*
 * Drives the Facebook invite flow and the rewards tied to how many distinct friends were invited.
 * Invited ids are stored in PlayerPrefs as one comma-joined string. LoadInvitedFriends reads it,
 * sets invitesCount and refreshes each reward item, removing items already claimed. When an app
 * request returns recipients, CheckInvitedFriendsAndSave merges them with the stored ids, saves
 * the result, and CheckWinning grants every reward whose target is met. The invitable-friends
 * listing fetches Graph pages into InviteFriendsView and loads an avatar for each friend.
 */
using Facebook.Unity;
using Facebook.MiniJSON;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsScript : MonoBehaviour
{
    public InviteFriendsView view;
    public Button sendInvitesButton;
    /// <summary>
    /// The stored value is ids separated by commas with no trailing comma, so Split(',').Length
    /// gives the invite count.
    /// </summary>
    public static string INVITED_FRIENDS_KEY = "INVITED_FRIENDS_KEY";
    /// <summary>
    /// Once invitesCount reaches this value, removing claimed reward items also closes the dialog.
    /// </summary>
    public static int countInvitesForDisableButton = 5;

    private List<Node> usersList;
    private List<Node> newElementsList;
    private FadeMenuScript fadeMenu;

    /// <summary>
    /// Holds the Graph next-page link from the last reply; ContinueLoadingFriends clears it after
    /// issuing the request.
    /// </summary>
    private string nextUrl = string.Empty;

    /// <summary>
    /// Number of distinct invited ids as last read or saved; reward progress is measured against
    /// it.
    /// </summary>
    public int invitesCount;

    public List<InviteFriendPowerupItemView> invitePowerupsItems;
    public FBInviteFriendsButtonSetActive inviteButton;

    public virtual void OnEnable()
    {
        fadeMenu = GetComponent<FadeMenuScript>();

        LoadInvitedFriends();
    }

    public string[] LoadInvitedFriends()
    {
        invitesCount = 0;
        if (PlayerPrefs.HasKey(INVITED_FRIENDS_KEY))
        {
            // E.g. a stored "a,b,c" gives 3.
            invitesCount = PlayerPrefs.GetString(INVITED_FRIENDS_KEY).Split(',').Length;
            UpdateUIText();
            return PlayerPrefs.GetString(INVITED_FRIENDS_KEY).Split(',');        
        }
        else
        {
            UpdateUIText();
            return new string[0];
        }
    }

    public void UpdateUIText()
    {
        // Items are collected first and removed afterwards, because removing from
        // invitePowerupsItems while iterating it would throw.
        List<InviteFriendPowerupItemView> itemsToDestroy = new List<InviteFriendPowerupItemView>();

        foreach (InviteFriendPowerupItemView item in invitePowerupsItems)
        {
            item.UpdateValues(invitesCount);
            if (item.IsSurpriseGeted())
            {
                {
                    itemsToDestroy.Add(item);
                }
            }
        }

        if (itemsToDestroy.Count != 0)
            DestroyAllItemsInArray(itemsToDestroy);
    }

    public void DestroyAllItemsInArray(List<InviteFriendPowerupItemView> list)
    {
        foreach (InviteFriendPowerupItemView item in list)
        {
            invitePowerupsItems.Remove(item);
            Destroy(item.gameObject);
        }
        // Runs only after a removal batch, so the dialog closes only when something was removed
        // and the threshold is met.
        CheckDisaled();
    }

    public void CheckDisaled()
    {
        // E.g. with the threshold 5 and 5 invites, the invite button is rechecked and the dialog
        // closes.
        if (countInvitesForDisableButton <= invitesCount)
        {
            inviteButton.CheckDisabled();
            fadeMenu.CloseDialog();
        }
    }

    public void SaveInvitedFriends(string invitedFriends)
    {
        PlayerPrefs.SetString(INVITED_FRIENDS_KEY, invitedFriends);
        // Recounts from the string just saved, so invitesCount matches what PlayerPrefs holds.
        invitesCount = invitedFriends.Split(',').Length;
        CheckWinning();
    }

    public void CheckWinning()
    {

        List<InviteFriendPowerupItemView> itemsToDestroy = new List<InviteFriendPowerupItemView>();

        foreach (InviteFriendPowerupItemView item in invitePowerupsItems)
        {
            // Destroyed components compare equal to null in Unity and are skipped here.
            if (item != null)
            {
                item.UpdateValues(invitesCount);
                // Claimed items are only queued for removal. Unclaimed ones are granted once the
                // count reaches their target: a target of 3 with 4 invites grants the reward,
                // marks it in PlayerPrefs and removes the item.
                if (!item.IsSurpriseGeted())
                {
                    if (item.countToGet <= invitesCount)
                    {
                        item.GiveSurprise();
                        itemsToDestroy.Add(item);
                    }
                }
                else
                {
                    itemsToDestroy.Add(item);
                }
            }
        }

        if (itemsToDestroy.Count != 0)
            DestroyAllItemsInArray(itemsToDestroy);
    }

    public virtual void CheckInvitedFriendsAndSave(string invitedFriendsNow)
    {
        if (PlayerPrefs.HasKey(INVITED_FRIENDS_KEY))
        {
            List<string> saveList = new List<string>();
            saveList.AddRange(invitedFriendsNow.Split(','));
            // LoadInvitedFriends also refreshes the reward texts with the old count before the
            // merge.
            saveList.AddRange(LoadInvitedFriends());

            // Distinct drops friends invited twice: stored "a,b" plus new "b,c" gives a, b, c and
            // a count of 3.
            List<string> distinctList = saveList.Distinct().ToList();

            string saveString = string.Empty;

            invitesCount = distinctList.Count;

            // Joins with commas and no trailing comma, keeping the stored format that the Split
            // counts rely on.
            int j = 0;
            foreach (string friend in distinctList)
            {
                if (j == distinctList.Count - 1)
                    saveString += string.Format("{0}", friend);
                else
                    saveString += string.Format("{0},", friend);
                j++;
            }
            SaveInvitedFriends(saveString);

           
        }
        else
        {
            invitesCount = invitedFriendsNow.Split(',').Length;
            SaveInvitedFriends(invitedFriendsNow);
        }
        // SaveInvitedFriends has already run CheckWinning; this pass sees only the items left
        // over, and a granted item is flagged in PlayerPrefs, so it is never granted twice.
        CheckWinning();

    }

    public void StartLoadingFriends()
    {
        usersList = new List<Node>();

        // Each reply is handled by OnAppScoresComplete, which appends that page's friends to
        // usersList and the view.
        FB.API("me/invitable_friends", HttpMethod.GET, OnAppScoresComplete);
    }

    public void ContinueLoadingFriends(string nextLink)
    {
        // The next link is a full URL; everything from "invitable_friends" on is kept and prefixed
        // with "me/", so FB.API receives a relative path that still carries the paging query.
        int index = nextLink.IndexOf("invitable_friends");
        string link = "me/" + nextLink.Substring(index);
        FB.API(link, HttpMethod.GET, OnAppScoresComplete);
        nextUrl = string.Empty;
    }

    private void OnAppScoresComplete(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))  // isue during loading
        {
            Debug.LogWarning("Failed to load invitable freinds with error " + result.Error);
            return;
        }

        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var friendsList = dict["data"] as List<object>;

        newElementsList = new List<Node>();
        foreach (object friendEntry in friendsList)
        {
            var entry = (Dictionary<string, object>)friendEntry;
            // Each entry is read as id, name and picture.data.url, so all of those keys must be
            // present in the reply.
            var picture = (Dictionary<string, object>)entry["picture"];
            var data = (Dictionary<string, object>)picture["data"];

            string id = Convert.ToString(entry["id"]);
            string name = Convert.ToString(entry["name"]);
            string avatarUrl = Convert.ToString(data["url"]);

            newElementsList.Add(new Node(id, 0, name, 0, avatarUrl));
        }

        // Every branch shows the current page; the next link is only stored in nextUrl, and the
        // next page is fetched only if ContinueLoadingFriends is called with it.
        if (dict.ContainsKey("paging") && friendsList.Count > 0)    // has something to load on new page
        {
            var paging = (Dictionary<string, object>)dict["paging"];

            if (paging.ContainsKey("next"))
            {
                nextUrl = Convert.ToString(paging["next"]);
                ShowFriendsOnView();
            }
            else
            {
                ShowFriendsOnView();
            }
        }
        else    // downloaded all pages
        {
            ShowFriendsOnView();
        }
    }

    private void ShowFriendsOnView()
    {
        foreach (var user in newElementsList)
        {
            // Avatar requests start before AddFriends creates the rows; view.SetAvatar finds the
            // matching row by id when an image arrives.
            SocialManager.LoadProfileImage(user.id, view.SetAvatar, user.avatarUrl);
            usersList.Add(user);
        }

        view.AddFriends(newElementsList);
        // Cleared only after AddFriends has read it, ready for the next page.
        newElementsList.Clear();
    }

    //Invite friends
    public void _InviteFriends()
    {
        // The app_non_users filter limits the request picker to friends who do not use the app
        // yet.
        List<object> filters = new List<object>() { "app_non_users" };

        FB.AppRequest("Come play with me", null, filters, null, null, string.Empty, string.Empty, delegate(IAppRequestResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))  // isue during loading
            {
                Debug.LogWarning("fail to invite friends because " + result.Error);
            }
            else
            {
                Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                if (resultDict.ContainsKey("to"))
                {
                    // "to" is read as a comma-separated id string; a non-string value becomes null
                    // and the batch is ignored.
                    string outputInvitedFriends = resultDict["to"] as string;

                    if (!string.IsNullOrEmpty(outputInvitedFriends))
                    {
                        CheckInvitedFriendsAndSave(outputInvitedFriends);
                    }
                }
            }
        }
        );
    }
}
