/*
 * Lists the player's Facebook friends and lets the player pick who receives lives, limited by the
 * lives they currently hold. On enable it clears the selection, destroys old rows and requests
 * me/friends. When the Graph reply arrives, it spawns one FBSendLivesItem row per friend. Rows
 * call TrySelect and Deselect, which keep selectedIds and the remaining-lives text in step.
 * SendLives hands the ids to SocialManager, and on success the callback takes that many lives
 * before the dialog closes.
 */
using Facebook.Unity;
using Facebook.MiniJSON;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

public class FBSendLivesDialog : MonoBehaviour
{
    public InviteFriendsView view;

    private List<Node> usersList;
    private FadeMenuScript fadeMenu;

    public GameObject prefab;
    public Transform panel;
    public Text livesCountText;
    public Button sendButton;

    /// <summary>
    /// Distinct ids of the chosen friends; its count is subtracted from the current lives for the
    /// counter and the selection limit.
    /// </summary>
    public List<string> selectedIds = new List<string>();

    private void OnEnable()
    {
        // Clearing before loading means a reopened dialog starts with no recipients, so the
        // counter shows the full life count.
        selectedIds.Clear();

        fadeMenu = GetComponent<FadeMenuScript>();

        StartLoadingFriends();

        UpdateUI();
    }
    
    public void StartLoadingFriends()
    {
        usersList = new List<Node>();
        // Rows from an earlier opening are destroyed so friends are not listed twice; Destroy
        // takes effect at the end of the frame.
        foreach (Transform row in panel)
        {
            Destroy(row.gameObject);
        }

        FB.API("me/friends", HttpMethod.GET, OnAppScoresComplete);
    }
    
    private void OnAppScoresComplete(IGraphResult result)
    {
        // On a failed request nothing is built and the list stays empty; nothing here retries.
        if (!string.IsNullOrEmpty(result.Error))  // isue during loading
        {
            return;
        }

        Dictionary<string, object> dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        List<object> friendsList = dict["data"] as List<object>;

        // An empty data array leaves the panel without rows.
        if (friendsList.Count == 0)
        {
            return;
        }
        
        foreach (object friendEntry in friendsList)
        {
            var entry = (Dictionary<string, object>)friendEntry;

            string id = Convert.ToString(entry["id"]);
            string name = Convert.ToString(entry["name"]);

            usersList.Add(new Node(id, name, string.Empty));
        }

        ShowFriendsOnView();
    }
    
    private void ShowFriendsOnView()
    {
        foreach (var user in usersList)
        {
            GameObject row = Instantiate(prefab);

            row.transform.SetParent(panel);
            row.transform.localScale = Vector3.one;

            FBSendLivesItem item = row.GetComponent<FBSendLivesItem>();
            item.Set(user.id, user.name);
            item.sendLivesDialog = this;
        }
    }

    public void UpdateUI()
    {
        // Shows the lives left after sending, e.g. 5 lives with 2 friends selected shows 3.
        livesCountText.text = (LifeManager.instance.getCurrentLife() - selectedIds.Count).ToString();
        CheckEnabledButtonSend();
    }

    public bool TrySelect(string id)
    {
        // Refuses a selection that would push the remainder below zero: with 3 lives and 3 already
        // selected, 3 - 3 - 1 = -1, so it returns false and the row unticks itself.
        if (LifeManager.instance.getCurrentLife() - selectedIds.Count - 1 < 0)
        {
            return false;
        }

        Select(id);
        return true;
    }

    public void Select(string id)
    {
        // Duplicate ids are ignored so the count always equals the number of distinct recipients.
        if (!selectedIds.Contains(id))
        {
            selectedIds.Add(id);
        }

        UpdateUI();
    }

    void CheckEnabledButtonSend()
    {
        sendButton.interactable = selectedIds.Count > 0;
    }

    public void Deselect(string id)
    {
        if (selectedIds.Contains(id))
        {
            selectedIds.Remove(id);
        }

        UpdateUI();
    }

    public void SendLives()
    {
        SocialManager.GetInstance().SendLife(selectedIds.ToArray(), SendLivesCallBack);
    }

    public void SendLivesCallBack(bool val)
    {
        if (val)
        {
            // Lives are taken only after SocialManager reports success, one per selected id at
            // callback time; the dialog closes whether or not the send worked.
            LifeManager.instance.TakeLife(selectedIds.Count, "Facebook", "SendLives");
        }
        fadeMenu.CloseDialog();
    }
}
