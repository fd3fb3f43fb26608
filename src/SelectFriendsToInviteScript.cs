/*
 * Tracks which invite rows under this object are ticked. Awake collects the existing children, and
 * AddNewFriends picks up rows added later and applies the select-all toggle to them. Each row
 * reports its toggle changes through OnSelectedItem, which keeps selectedList current.
 * GetSelectedFriends reads the toggles directly rather than selectedList.
 */
using Facebook.Unity;
using Facebook.MiniJSON;

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SelectFriendsToInviteScript : MonoBehaviour
{
    public Toggle selectAllToggle;

    List<InviteFriendItemScript> friendItems = new List<InviteFriendItemScript>();
    List<InviteFriendItemScript> selectedList = new List<InviteFriendItemScript>();

    public void Awake()
    {
        friendItems = new List<InviteFriendItemScript>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only children present at Awake are collected here; later rows need AddNewFriends.
            friendItems.Add(transform.GetChild(i).GetComponent<InviteFriendItemScript>());
        }
        selectedList = new List<InviteFriendItemScript>();
    }

    public void AddNewFriends()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            InviteFriendItemScript item = transform.GetChild(i).GetComponent<InviteFriendItemScript>();
            if (!friendItems.Contains(item))
            {
                friendItems.Add(item);
                // New rows follow the select-all toggle, so "select all" still holds after more
                // friends load.
                item._SetChecked(selectAllToggle.isOn);
            }
        }
    }

    public void _SelectAll(bool didSelect)
    {
        foreach (var item in friendItems)
        {
            item._SetChecked(didSelect);
        }
    }

    public void OnSelectedItem(InviteFriendItemScript item)
    {
        if (item.selectToggle.isOn)
        {
            // Both branches guard against duplicates and missing entries, so each row appears at
            // most once.
            if (!selectedList.Contains(item))
            {
                selectedList.Add(item);
            }
        }
        else
        {
            if (selectedList.Contains(item))
            {
                selectedList.Remove(item);
            }
        }
    }

    public bool CanSendRequest()
    {
        // Reads selectedList while GetSelectedFriends reads the toggles; the two agree as long as
        // toggles are changed through _SetChecked.
        return selectedList.Count > 0;
    }

    public List<string> GetSelectedFriends()
    {
        List<string> outputFriends = new List<string>();
        foreach (var item in friendItems)
        {
            if (item.selectToggle.isOn)
            {
                outputFriends.Add(item.userId);
            }
        }

        return outputFriends;
    }
}
